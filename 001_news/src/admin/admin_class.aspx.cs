/*
 * Shows the news class hierarchy as an indented tree in a DataGrid and handles the grid's move up,
 * move down and delete commands for each row. Page_Load runs CheckLogin, which checks the session
 * and cookie, builds the shared connection myconn and checks the group's Class permission; the
 * list is built only on a first request that passes these checks. DataLoad reads aClass, ShowList
 * walks it depth-first, and ShowTree turns each row's depth and LastNode flag into connector
 * images. ClassTable_ItemCommand rewrites Orderid, LastNode and Child in aClass, drops the cached
 * Map and redirects back so the list is rebuilt from the database.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class admin_class : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;
		protected System.Web.UI.WebControls.DataGrid ClassTable;
		string strconn,strsql;
		OleDbConnection myconn;
		DataSet ds;
		OleDbDataAdapter da;
		OleDbCommand cmd;
		OleDbDataReader dr;
		/// <summary>
		/// Current recursion level in ShowList; it is 0 between calls and 1 for top-level rows.
		/// </summary>
		int depth=0;
		int Classid=0;
		int Parentid=0;
		/// <summary>
		/// Text prefix of the row ShowTree drew last, built from ├ └ │ and full-width spaces; the
		/// next call reads it to decide which ancestor columns still need a vertical line.
		/// </summary>
		string Tree;
		/// <summary>
		/// Image markup built in step with Tree; this is what ShowTree returns.
		/// </summary>
		string ImgTree;
		string strtree;

		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLogin();			
		}

		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.ClassTable.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.ClassTable_ItemCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void CheckLogin()
		{
			// A missing Admin session value or a missing MemberName cookie sends the user to the
			// login page.
			if(Session["Admin"]==null || Request.Cookies["MemberName"]==null || Request.Cookies["MemberName"]==null)
				Response.Redirect("admin_login.aspx");
			else
			{
				// The Jet database path comes from the ConnectionString app setting, resolved one
				// folder above this page. ClassTable_ItemCommand later opens the myconn built
				// here, which works because Page_Load runs before postback events.
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+
					Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);

				bool Modify=false;
				// The group's Class column is read as a boolean; with no matching row Modify stays
				// false.
				strsql="Select Class From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					Modify=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if(!Modify)
				{
					// Without permission the page writes a script that alerts and moves the
					// browser to admin_main.aspx; on a postback Response.End stops processing, so
					// no grid command runs.
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					if(this.Page.IsPostBack)
						Response.End();
				}
				else if(!this.Page.IsPostBack)
					DataLoad();
			}
		}

		private void DataLoad()
		{
			ds=new DataSet();
			// Rows come in Orderid order, so ShowList, which scans the whole table for each
			// parent, emits siblings in their stored order.
			strsql="Select Classid,ClassName,Parentid,LastNode From aClass Order By Orderid";
			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"aClass");

			// Class is the table bound to the grid: one row per class, with the HTML tree prefix
			// and edit link stored as ClassName.
			ds.Tables.Add("Class");
			ds.Tables["Class"].Columns.Add("Classid",typeof(System.Int32));
			ds.Tables["Class"].Columns.Add("ClassName",typeof(System.String));

			ShowList(0);
			ClassTable.DataSource=ds.Tables["Class"].DefaultView;
			ClassTable.DataBind();

			ds.Dispose();
		}

		/// <summary>
		/// Depth-first walk: for each row whose Parentid equals pid it adds a Class row, then
		/// recurses into that row's children before going on, so every child appears right under
		/// its parent. The top level is pid 0. Assumes Parentid links form a tree.
		/// </summary>
		private void ShowList(int pid)
		{
			depth++;
			for(int i=0;i<ds.Tables["aClass"].Rows.Count;i++)
			{
				if(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"])==pid)
				{
					// ShowTree must be called in exactly this output order, because it reads the
					// previous row's prefix from Tree.
					strtree=ShowTree(depth,Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["LastNode"]))+
						"<img src='../images/tree_folder.gif' border='0' align='absmiddle'><a href='admin_classedit.aspx?id="+
						ds.Tables["aClass"].Rows[i]["Classid"]+"'>"+
						ds.Tables["aClass"].Rows[i]["ClassName"]+"</a>";

					DataRow row=ds.Tables["Class"].NewRow();
					row["Classid"]=ds.Tables["aClass"].Rows[i]["Classid"];
					row["ClassName"]=strtree;					
					ds.Tables["Class"].Rows.Add(row);

					ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]));
				}
			}
			depth--;
		}

		private string ShowTree(int Treedepth,bool LastNode)
		{
			if(Treedepth==1)
			{
				if(LastNode==false)
				{
					Tree="├";
					ImgTree="<img src='../images/tree_minusmiddle.gif' border='0' align='absmiddle'>";
				}
				else
				{
					Tree="└";
					ImgTree="<img src='../images/tree_minusbottom.gif' border='0' align='absmiddle'>";
				}		
			}
			else
			{
				// Chars left unset stay '\0' and are turned into │ below; imgstr is filled at the
				// same positions.
				char[] Tress=new char[Treedepth];
				string[] imgstr=new string[Treedepth];

				// A previous prefix of just └ means the parent was the last top-level row, so the
				// first column is blank. Only a depth-2 row can follow such a prefix, so column 0
				// is the only one to set.
				if(Tree=="└")
				{
					Tress[0]='　';
					imgstr[0]="<img src='../images/tree_empty.gif' border='0' align='absmiddle'>";
				}
				else
				{
					// The previous row is this row's parent or the last descendant of an earlier
					// sibling, so its prefix is at least Treedepth-1 long and Substring stays in
					// range.
					for(int i=0;i<Tress.Length-1;i++)
					{
						if(Tree.Substring(i,1)=="　" || Tree.Substring(i,1)=="└")
						{
							Tress[i]='　';			
							imgstr[i]="<img src='../images/tree_empty.gif' border='0' align='absmiddle'>";
						}
					}
					if(Tress[0]!='　')
					{
						Tress[0]='│';			
						imgstr[0]="<img src='../images/tree_line.gif' border='0' align='absmiddle'>";
					}
				}

				Tree=Convert.ToString(Tress[0]);
				ImgTree=imgstr[0];

				// Middle columns: every column not blanked above gets a vertical line.
				for(int i=1;i<Tress.Length-1;i++)
				{
					if(Tress[i]!='　')
					{
						Tress[i]='│';
						imgstr[i]="<img src='../images/tree_line.gif' border='0' align='absmiddle'>";
					}
					Tree=Tree+Tress[i];
					ImgTree=ImgTree+imgstr[i];
				}

				if(LastNode==false)
				{
					Tress[Tress.Length-1]='├';
					imgstr[imgstr.Length-1]="<img src='../images/tree_minusmiddle.gif' border='0' align='absmiddle'>";
					Tree=Tree+Tress[Tress.Length-1];					
					ImgTree=ImgTree+imgstr[imgstr.Length-1];
				}
				else
				{
					Tress[Tress.Length-1]='└';
					imgstr[imgstr.Length-1]="<img src='../images/tree_minusbottom.gif' border='0' align='absmiddle'>";
					Tree=Tree+Tress[Tress.Length-1];
					ImgTree=ImgTree+imgstr[imgstr.Length-1];
				}
			}

			// Tree keeps the text form for the next call; only the image markup is returned and
			// shown.
			return ImgTree;
		}

		/// <summary>
		/// Handles OrderUp, OrderDown and Delete for the clicked row. Reader columns from Select *
		/// are used by position: 0 Classid, 2 Parentid, 3 Orderid, 6 LastNode. Whatever the
		/// outcome, including a command that matches no branch, it closes the connection, drops the
		/// cached Map and redirects here.
		/// </summary>
		private void ClassTable_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			Classid=Convert.ToInt32(ClassTable.DataKeys[e.Item.ItemIndex]);

			strsql="Select * From aClass Where Classid="+Classid;
			cmd=new OleDbCommand(strsql,myconn);
			myconn.Open();
			dr=cmd.ExecuteReader();

			if(dr.Read())
			{
				// Orderid 1 is the first sibling and cannot move up.
				if(e.CommandName=="OrderUp" && Convert.ToInt32(dr.GetValue(3))!=1)
				{
					if(Convert.ToBoolean(dr.GetValue(6)))
					{
						// Swaps with the previous sibling (Orderid-1). The sibling is updated
						// first, while it is the only row at Orderid-1 under this parent; updating
						// this row first would make both rows match. If this row was last, the
						// flag moves to the sibling. Example: rows at 2 and 3 (last): the row at 2
						// becomes 3 and last, and this row becomes 2 and not last.
						strsql="Update aClass Set LastNode=true,Orderid="+
							Convert.ToInt32(dr.GetValue(3))+" Where Parentid="+Convert.ToInt32(dr.GetValue(2))+
							" And Orderid="+(Convert.ToInt32(dr.GetValue(3))-1);
						cmd=new OleDbCommand(strsql,myconn);
						strsql="Update aClass Set LastNode=false,Orderid="+
							(Convert.ToInt32(dr.GetValue(3))-1)+" Where Classid="+Convert.ToInt32(dr.GetValue(0));

						// Both statements are built while the reader is open because they need its
						// values; the reader is closed before the updates run on the same
						// connection.
						dr.Close();
						cmd.ExecuteNonQuery();
						cmd=new OleDbCommand(strsql,myconn);
						cmd.ExecuteNonQuery();
					}
					else
					{
						strsql="Update aClass Set Orderid="+Convert.ToInt32(dr.GetValue(3))+" Where Parentid="+
							Convert.ToInt32(dr.GetValue(2))+" And Orderid="+(Convert.ToInt32(dr.GetValue(3))-1);
						cmd=new OleDbCommand(strsql,myconn);
						strsql="Update aClass Set Orderid="+(Convert.ToInt32(dr.GetValue(3))-1)+
							" Where Classid="+Convert.ToInt32(dr.GetValue(0));
						
						dr.Close();
						cmd.ExecuteNonQuery();
						cmd=new OleDbCommand(strsql,myconn);
						cmd.ExecuteNonQuery();
					}
				}
				else if(e.CommandName=="OrderDown" && !Convert.ToBoolean(dr.GetValue(6)))
				{
					// A move down is done as a move up of the next sibling: that sibling
					// (Orderid+1) is read and the OrderUp swap is applied from its side, so if it
					// was last this row becomes last. The last row cannot move down.
					strsql="Select * From aClass Where Parentid="+Convert.ToInt32(dr.GetValue(2))+
						" And Orderid="+(Convert.ToInt32(dr.GetValue(3))+1);
					cmd=new OleDbCommand(strsql,myconn);
					dr.Close();
					dr=cmd.ExecuteReader();
					if(dr.Read())
					{
						if(Convert.ToBoolean(dr.GetValue(6)))
						{
							strsql="Update aClass Set LastNode=true,Orderid="+
								Convert.ToInt32(dr.GetValue(3))+" Where Parentid="+Convert.ToInt32(dr.GetValue(2))+
								" And Orderid="+(Convert.ToInt32(dr.GetValue(3))-1);
							cmd=new OleDbCommand(strsql,myconn);
							strsql="Update aClass Set LastNode=false,Orderid="+
								(Convert.ToInt32(dr.GetValue(3))-1)+" Where Classid="+Convert.ToInt32(dr.GetValue(0));

							dr.Close();
							cmd.ExecuteNonQuery();
							cmd=new OleDbCommand(strsql,myconn);
							cmd.ExecuteNonQuery();
						}
						else
						{
							strsql="Update aClass Set Orderid="+Convert.ToInt32(dr.GetValue(3))+" Where Parentid="+
								Convert.ToInt32(dr.GetValue(2))+" And Orderid="+(Convert.ToInt32(dr.GetValue(3))-1);
							cmd=new OleDbCommand(strsql,myconn);
							strsql="Update aClass Set Orderid="+(Convert.ToInt32(dr.GetValue(3))-1)+
								" Where Classid="+Convert.ToInt32(dr.GetValue(0));
					
							dr.Close();
							cmd.ExecuteNonQuery();
							cmd=new OleDbCommand(strsql,myconn);
							cmd.ExecuteNonQuery();
						}
					}
				}
				else if(e.CommandName=="Delete")
				{
					ds=new DataSet();

					// Parentid is kept in the field because the reader closes before it is needed
					// again.
					Parentid=Convert.ToInt32(dr.GetValue(2));
					
					// When the last sibling is deleted, the one before it becomes last and no
					// Orderid needs shifting; if the deleted class is also the only child, this
					// update matches no row.
					if(Convert.ToBoolean(dr.GetValue(6)))
					{
						strsql="Update aClass Set LastNode=true Where Parentid="+Parentid+" And Orderid="+
							(Convert.ToInt32(dr.GetValue(3))-1);
						
						dr.Close();
						cmd=new OleDbCommand(strsql,myconn);
						cmd.ExecuteNonQuery();
					}
					else
					{
						// Otherwise later siblings close the gap. Example: siblings at 1, 2, 3,
						// delete 2: the one at 3 becomes 2.
						strsql="Update aClass Set Orderid=Orderid-1 Where Parentid="+
							Parentid+" And Orderid>"+Convert.ToInt32(dr.GetValue(3));
						
						dr.Close();
						cmd=new OleDbCommand(strsql,myconn);
						cmd.ExecuteNonQuery();
					}

					// The parent's Child count drops by one; for a top-level class Parentid is 0.
					strsql="Update aClass Set Child=Child-1 Where Classid="+Parentid;
					cmd=new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();

					// All rows are reloaded so that every descendant of the deleted class can be
					// found in memory.
					strsql="Select * From aClass Order By Orderid";
					da=new OleDbDataAdapter(strsql,myconn);
					da.Fill(ds,"aClass");

					ds.Tables.Add("WorkClass");
					ds.Tables["WorkClass"].Columns.Add("Classid",typeof(System.Int32));
					ds.Tables["WorkClass"].Columns.Add("Parentid",typeof(System.Int32));
					
					// Fills WorkClass with all descendants at any depth.
					DeleteClass(Classid);

					// Comma list of the class and its descendants, e.g. "5,8,9", for the IN
					// clauses below.
					string strchild=Classid.ToString();
                
					for(int i=0;i<ds.Tables["WorkClass"].Rows.Count;i++)
					{
						strchild=strchild+","+ds.Tables["WorkClass"].Rows[i]["Classid"];
					}

					// Articles in these classes are removed from both Article and Article_nc
					// before the classes themselves.
					strsql="Delete * From Article Where Classid in("+strchild+")";
					cmd=new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();

					strsql="Delete * From Article_nc Where Classid in("+strchild+")";
					cmd=new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();
					
					strsql="Delete * From aClass Where Classid in ("+strchild+")";
					cmd=new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();

					// The log entry records the MemberName cookie value through a positional
					// parameter.
					strsql="Insert Into Logs (MemberName,LogContent) Values";
					strsql=strsql+"(?,'删除新闻分类')";
					cmd=new OleDbCommand(strsql,myconn);
					cmd.Parameters.AddWithValue("@MemberName",(object)Request.Cookies["MemberName"].Value ?? DBNull.Value);
					cmd.ExecuteNonQuery();
				}
			}

			myconn.Close();

			// The cached Map is dropped so it is rebuilt from the changed classes.
			if(Cache["Map"]!=null)
				Cache.Remove("Map");

			// Redirecting turns the postback into a fresh GET, which rebuilds the tree through
			// DataLoad.
			Response.Redirect("admin_class.aspx");
		}

		/// <summary>
		/// Recursively adds every row below pid to WorkClass, depth-first; the class passed in is
		/// not itself added.
		/// </summary>
		private void DeleteClass(int pid)
		{
			for(int i=0;i<ds.Tables["aClass"].Rows.Count;i++)
			{
				if(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"])==pid)
				{
					DataRow row=ds.Tables["WorkClass"].NewRow();
					row["Classid"]=ds.Tables["aClass"].Rows[i]["Classid"];
					row["Parentid"]=ds.Tables["aClass"].Rows[i]["Parentid"];					
					ds.Tables["WorkClass"].Rows.Add(row);

					DeleteClass(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]));
				}
			}
		}
	}
}
