/*
 * Lists the two-level navigation menu stored in PopMenu as a grid and lets an administrator move
 * an entry up or down among its siblings or delete it. Every request first goes through
 * CheckLogin, which needs an admin session and a MemberName cookie, reads the group's Class right,
 * and builds the list only on the first request. DataLoad flattens PopMenu into an in-memory
 * NavMenu table through the recursive ShowList and binds it to the grid. Grid commands reuse the
 * connection that CheckLogin opened and closed, rewrite Orderid values, drop the MainMenu and
 * PopMenu cache entries and redirect back here.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	/// <summary>
	///		admin_navmenu 的摘要说明。
	/// </summary>
	public class admin_navmenu : System.Web.UI.Page
	{
		string strconn;
		string strsql;
		OleDbConnection myconn;
		DataSet ds;
		OleDbDataAdapter da;
		OleDbDataReader dr;
		OleDbCommand cmd;
		/// <summary>
		/// HTML link text for the row being added, rebuilt for every row by ShowList.
		/// </summary>
		string strtree;
		/// <summary>
		/// Nesting level of ShowList: 0 outside it, 1 while listing entries with Parentid 0, 2
		/// while listing their children.
		/// </summary>
		int depth=0;

		protected System.Web.UI.WebControls.DataGrid NavMenuTable;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			CheckLogin();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.NavMenuTable.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.NavMenuTable_ItemCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		/// <summary>
		/// 检查登录情况
		/// </summary>
		private void CheckLogin()
		{
			// Both an admin group id in the session and a MemberName cookie are required; the
			// cookie value is later written to Logs, and missing either sends the user to the
			// login page.
			if(Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				// The connection is kept in myconn because NavMenuTable_ItemCommand runs after
				// Page_Load in the same postback and uses it without creating its own.
				myconn=new OleDbConnection(strconn);
				bool rights=false;
				strsql="Select Class From Groups Where Groupid="+System.Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					// Class is read as a boolean; if no group row matches, rights stays false.
					rights=System.Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if(rights)
				{
					// The grid is built only on the first request; on postback it comes back from
					// view state, which is what supplies DataKeys to the command handler.
					if(!this.IsPostBack)
					{
						DataLoad();
					}
				}
				else
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");					
					// On a postback Response.End stops the request before the grid command can
					// change any data.
					if(this.IsPostBack)
					{
						Response.End();
					}
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}
		/// <summary>
		/// 加载菜单结构
		/// </summary>
		private void DataLoad()
		{
			ds=new DataSet();
			strsql="Select * From PopMenu Order By Orderid";
			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"PopMenu");
			// NavMenu exists only in memory and holds just the three columns the grid binds.
			ds.Tables.Add("NavMenu");
			ds.Tables["NavMenu"].Columns.Add("Menuid",typeof(int));
			ds.Tables["NavMenu"].Columns.Add("MenuName",typeof(string));
			ds.Tables["NavMenu"].Columns.Add("MenuAlt",typeof(string));
			// Parent id 0 selects the top-level entries.
			ShowList(0);
			NavMenuTable.DataSource=ds.Tables["NavMenu"].DefaultView;
			NavMenuTable.DataBind();
			ds.Dispose();
		}
		/// <summary>
		/// 递归生成菜单结构
		/// </summary>
		/// <param name="pid">父级ID</param>
		private void ShowList(int pid)
		{
			// Incremented on entry and decremented on exit, so depth always equals the current
			// nesting level.
			depth++;
			for(int i=0;i<ds.Tables["PopMenu"].Rows.Count;i++)
			{
				// Every call scans all rows; because they were loaded ordered by Orderid, siblings
				// come out in order. For example, top-level A with children B and C gives rows A,
				// ├B, ├C, then the next top-level entry.
				if(System.Convert.ToInt32(ds.Tables["PopMenu"].Rows[i]["Parentid"])==pid)
				{
					DataRow dr=ds.Tables["NavMenu"].NewRow();
					if(depth==1)
						strtree="<a href='admin_navmenuedit.aspx?id="+ds.Tables["PopMenu"].Rows[i]["Menuid"]+"'>"+ds.Tables["PopMenu"].Rows[i]["MenuName"]+"</a>";
					else
						strtree="├<a href='admin_navmenuedit.aspx?id="+ds.Tables["PopMenu"].Rows[i]["Menuid"]+"'>"+ds.Tables["PopMenu"].Rows[i]["MenuName"]+"</a>";
					dr["Menuid"]=ds.Tables["PopMenu"].Rows[i]["Menuid"];
					dr["MenuName"]=strtree;
					dr["MenuAlt"]=ds.Tables["PopMenu"].Rows[i]["MenuAlt"];
					ds.Tables["NavMenu"].Rows.Add(dr);
					// Only top-level entries recurse, so the list shows two levels and deeper
					// entries never appear.
					if(depth==1)
					{
						ShowList(System.Convert.ToInt32(ds.Tables["PopMenu"].Rows[i]["Menuid"]));
					}
				}
			}
			depth--;
		}

		private void NavMenuTable_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The key of the clicked row is taken as its Menuid.
			int Menuid=System.Convert.ToInt32(NavMenuTable.DataKeys[e.Item.ItemIndex]);
			strsql="Select * From PopMenu Where Menuid="+Menuid;
			cmd=new OleDbCommand(strsql,myconn);
			myconn.Open();
			dr=cmd.ExecuteReader();
			if(dr.Read())
			{
				// Columns are read by position: index 2 is used as Parentid and index 3 as
				// Orderid.
				if(e.CommandName=="OrderUp")
				{
					// An entry already at Orderid 1 stays put; otherwise the two entries swap
					// places. For example, with the entry at 3, the sibling at 2 becomes 3 and the
					// entry becomes 2.
					if(System.Convert.ToInt32(dr.GetValue(3))!=1)
					{
						strsql="Update PopMenu Set Orderid=Orderid+1 Where Parentid="+System.Convert.ToInt32(dr.GetValue(2))+" And Orderid="+(System.Convert.ToInt32(dr.GetValue(3))-1);
						cmd=new OleDbCommand(strsql,myconn);
						strsql="Update PopMenu Set Orderid=Orderid-1 Where Menuid="+Menuid;
						// The reader has to be closed before any other command runs on the same
						// connection; the first update command was built before the close and runs
						// right after it.
						dr.Close();
						cmd.ExecuteNonQuery();
						cmd=new OleDbCommand(strsql,myconn);
						cmd.ExecuteNonQuery();
					}
				}
				else if(e.CommandName=="OrderDown")
				{
					// Looks for the sibling at Orderid+1; if there is none, the entry is already
					// last and nothing changes.
					strsql="Select * From PopMenu Where Parentid="+System.Convert.ToInt32(dr.GetValue(2))+" And Orderid="+(System.Convert.ToInt32(dr.GetValue(3))+1);
					cmd=new OleDbCommand(strsql,myconn);
					dr.Close();
					dr=cmd.ExecuteReader();
					if(dr.Read())
					{
						strsql="Update PopMenu Set Orderid=Orderid+1 Where Menuid="+Menuid;
						cmd=new OleDbCommand(strsql,myconn);
						// Column 0 of the sibling row is its Menuid.
						strsql="Update PopMenu Set Orderid=Orderid-1 Where Menuid="+System.Convert.ToInt32(dr.GetValue(0));
						dr.Close();
						cmd.ExecuteNonQuery();
						cmd=new OleDbCommand(strsql,myconn);
						cmd.ExecuteNonQuery();
					}
				}
				else if(e.CommandName=="Delete")
				{
					int pid=System.Convert.ToInt32(dr.GetValue(2));
					int oid=System.Convert.ToInt32(dr.GetValue(3));
					dr.Close();
					// Later siblings move up by one so the order stays gapless: deleting Orderid 2
					// of 1 to 4 renumbers 3 and 4 to 2 and 3.
					strsql="Update PopMenu Set Orderid=Orderid-1 Where Parentid="+pid+" And Orderid>"+oid;
					cmd=new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();
					// Deletes the entry together with its direct children in one statement.
					strsql="Delete * From PopMenu Where Parentid="+Menuid+" Or Menuid="+Menuid;
					cmd=new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();
					//系统日志
					strsql="Insert Into Logs (MemberName,LogContent) Values";
					strsql=strsql+"(?,'删除导航菜单')";
					cmd=new OleDbCommand(strsql,myconn);
					cmd.Parameters.AddWithValue("@MemberName",Request.Cookies["MemberName"].Value);
					cmd.ExecuteNonQuery();
				}
			}
			myconn.Close();
			//清除缓存
			if(Cache["MainMenu"]!=null || Cache["PopMenu"]!=null)
			{
				// Both keys are dropped whenever either one exists.
				Cache.Remove("MainMenu");
				Cache.Remove("PopMenu");
			}

			// Redirecting turns the next request into a first request, so DataLoad rebuilds the
			// grid in the new order.
			Response.Redirect("admin_navmenu.aspx");
		}
	}
}
