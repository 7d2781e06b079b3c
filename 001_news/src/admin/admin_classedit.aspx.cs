/*
 * Edits one news category, chosen by the id query value, and can move it under a different parent.
 * On the first request it checks the group's Class right, fills the parent dropdown with the whole
 * tree in display order through ShowList and ShowTree, and stores in view state where the current
 * parent and the category itself sit in that list. On submit it updates the category's fields. If
 * another parent outside the category's own subtree was picked, it also closes the gap among the
 * old siblings, appends the category as the new parent's last child and rewrites Depth for every
 * descendant.
 */
using System;
using System.Data.OleDb;
using System.Configuration;
using HtmlTextFormat;

namespace news.admin
{
	public class admin_classedit : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm classeditform;
		protected System.Web.UI.WebControls.DropDownList aClassddl;
		protected System.Web.UI.WebControls.TextBox ClassNameTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator ClassNameValidator;
		protected System.Web.UI.WebControls.CheckBox AddNews;
		protected System.Web.UI.WebControls.CheckBox PicClass;
		protected System.Web.UI.WebControls.TextBox BannerTxt;
		protected FreeTextBoxControls.FreeTextBox HeadCodeTxt;
		protected FreeTextBoxControls.FreeTextBox FootCodeTxt;
		protected System.Web.UI.WebControls.Button ClassEditBtn;
		private string strconn;
		private string strsql;
		/// <summary>
		/// Created in CheckLogin during Load and then reused by DataLoad and the click handler,
		/// which both run later in the same request, so CheckLogin must set it first.
		/// </summary>
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private System.Data.DataSet ds;
		private OleDbCommand cmd;
		private OleDbDataReader dr;
		/// <summary>
		/// Recursion depth shared by ShowList and UpdateClass: each call raises it on entry and
		/// lowers it on exit, so it ends at its starting value; the click handler overwrites it
		/// with the moved category's new depth before calling UpdateClass.
		/// </summary>
		private int depth=0;
		/// <summary>
		/// Prefix of the row last built by ShowTree, kept between calls because each deeper row
		/// derives its column marks from the row above it.
		/// </summary>
		private string Tree;
		private string strtree;
		private System.Web.UI.WebControls.ListItem Class;
		private TextFormat TxtFormat=new TextFormat();

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.CheckLogin();
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的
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
			this.ClassEditBtn.Click += new System.EventHandler(this.ClassEditBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		//检查登陆
		private void CheckLogin()
		{
			// Needs both a session group id and the MemberName cookie; the cookie value is later
			// written to Logs.
			if (Session["Admin"]!=null &&Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				//Access
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+ Server.MapPath("../"+ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);

				#region 检查权限
				bool rights=false;
				
				// The Class column of the caller's group decides access; if no group row matches,
				// rights stays false.
				strsql="Select Class From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read())
				{
					rights=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				
				if (rights)
				{
					if (!this.Page.IsPostBack)
						this.DataLoad();
				}
				else
				{
					//没有权限，跳转到主页
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					// On a postback the response ends here, so the click handler never runs; on a
					// first request the alert script is written and the page renders without
					// loaded data.
					if (this.Page.IsPostBack)
						Response.End();
				}

				#endregion
			}
			else
			{
				//未登录
				Response.Redirect("admin_login.aspx");
			}
		}

		//数据载入
		private void DataLoad()
		{
			// A missing id converts to 0, and the form is left empty.
			if (Convert.ToInt32(Request.QueryString["id"])>0)
			{
				ds=new System.Data.DataSet();
							
				strsql="Select Classid,ClassName,Parentid,LastNode From aClass Order By Orderid";
						
				da=new OleDbDataAdapter(strsql,myconn);

				da.Fill(ds,"aClass");

				// Must fill the dropdown before the loop below searches it for the parent and for
				// the category itself.
				this.ShowList(0);
				
				strsql="Select * From aClass Where Classid="+Convert.ToInt32(Request.QueryString["id"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();

				#region 数据导出表格
				if (dr.Read())
				{
					for (int i=0;i<aClassddl.Items.Count;i++)
					{
						// Column positions follow the aClass column order: 0 Classid, 1 ClassName,
						// 2 Parentid, 7 to 9 the banner and code fields, 10 CanAdd, 11 ImgClass.
						// SelectP keeps the dropdown index of the current parent and Select the
						// index of the category; a key that never matches stays unset and reads
						// back as 0 on postback.
						if (Convert.ToInt32(aClassddl.Items[i].Value)==Convert.ToInt32(dr.GetValue(2)))
						{
							aClassddl.SelectedIndex=i;
							ViewState["SelectP"]=i;
						}

						if (Convert.ToInt32(aClassddl.Items[i].Value)==Convert.ToInt32(dr.GetValue(0)))
						{
							ViewState["Select"]=i;
						}
					}

					ClassNameTxt.Text=TxtFormat.OutString(dr.GetString(1));
					// CanAdd is stored as the opposite of the checkbox, matching the negation in
					// the update.
					AddNews.Checked=!Convert.ToBoolean(dr.GetValue(10));
					PicClass.Checked=Convert.ToBoolean(dr.GetValue(11));
					BannerTxt.Text=dr.GetValue(7).ToString();
					HeadCodeTxt.Text=dr.GetValue(8).ToString();
					FootCodeTxt.Text=dr.GetValue(9).ToString();

					// Keeps the old parent id for closing the gap among the old siblings if the
					// category is moved.
					ViewState["Pid"]=Convert.ToInt32(dr.GetValue(2));
				}
						
				myconn.Close();

				ds.Dispose();
				#endregion
			}
		}

		//显示全部分类
		private void ShowList(int pid)
		{
			// Scans rows in Orderid order and, for each child of pid, adds it and then its whole
			// subtree before the next sibling, so the list comes out in tree order and top-level
			// rows get depth 1.
			depth++;

			for (int i=0;i<ds.Tables["aClass"].Rows.Count;i++)
			{
				if (Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"])==pid)
				{
					strtree=this.ShowTree(depth,Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["LastNode"]))+ds.Tables["aClass"].Rows[i]["ClassName"].ToString();

					Class=new System.Web.UI.WebControls.ListItem(strtree,ds.Tables["aClass"].Rows[i]["Classid"].ToString());
					aClassddl.Items.Add(Class);

					this.ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]));
				}
			}

			depth--;
		}

		//显示树系
		private string ShowTree(int Treedepth,bool LastNode)
		{
			if (Treedepth==1)
			{
				if (!LastNode)
				{
					Tree="├";
				}
				else
				{
					Tree="└";
				}
			}
			else
			{
				char[] t=new char[Treedepth];

				// A lone corner means the row above was the last top-level node, so column 0 is
				// blank.
				if (Tree=="└")
				{
					t[0]='　';
				}
				else
				{
					// Relies on depth-first order: the row above is the parent or a deeper row, so
					// its prefix has at least Treedepth-1 characters.
					for (int i=0;i<(t.Length-1);i++)
					{
						if (Tree.Substring(i,1)=="　" || Tree.Substring(i,1)=="└")
						{
							t[i]='　';
						}
					}

					// Columns left unset still hold '\0' and become vertical bars, here for column
					// 0 and in the loop below for the rest.
					if (t[0]!='　')
					{
						t[0]='│';
					}
				}

				Tree=char.ToString(t[0]);

				for (int i=1;i<(t.Length-1);i++)
				{
					if (t[i]!='　')
					{
						t[i]='│';
					}

					Tree+=t[i];
				}
				
				if(!LastNode)
				{
					t[t.Length-1]='├';
					Tree+=t[t.Length-1];
				}
				else
				{
					t[t.Length-1]='└';
					Tree+=t[t.Length-1];
				}
			}
            
			return Tree;
		}

		//修改分类信息
		private void ClassEditBtn_Click(object sender, System.EventArgs e)
		{
			#region 读取文本框数据
			string classname;
			// Empty banner or code fields are stored as database nulls, not empty strings.
			object banner=DBNull.Value;
			object headcode=DBNull.Value;
			object footcode=DBNull.Value;

			//过滤取得的文本
			classname=TxtFormat.InSingleLine(ClassNameTxt.Text);

			if (BannerTxt.Text!="")
			{
				banner=TxtFormat.InSingleLine(BannerTxt.Text);
			}

			if (HeadCodeTxt.Text!="")
			{
				headcode=HeadCodeTxt.Text;
			}

			if (FootCodeTxt.Text!="")
			{
				footcode=FootCodeTxt.Text;
			}
			#endregion

			// OleDb binds ? placeholders by position, not by name, so the Add calls below must
			// stay in placeholder order.
			strsql="Update aClass Set ClassName=?";
			strsql+=",BannerUrl=?,HeadCode=?,FootCode=?";
			strsql+=",CanAdd="+!AddNews.Checked+",ImgClass="+PicClass.Checked;
			strsql+=" Where Classid="+Convert.ToInt32(Request.QueryString["id"]);
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add("@ClassName",OleDbType.VarWChar).Value=classname;
			cmd.Parameters.Add("@BannerUrl",OleDbType.VarWChar).Value=banner;
			cmd.Parameters.Add("@HeadCode",OleDbType.LongVarWChar).Value=headcode;
			cmd.Parameters.Add("@FootCode",OleDbType.LongVarWChar).Value=footcode;
			myconn.Open();
			// If the chosen dropdown index still equals the stored parent index, this update and
			// the log row are the only changes.
			cmd.ExecuteNonQuery();

			//移动位置，包括分类号改变了
			if (aClassddl.SelectedIndex!=Convert.ToInt32(ViewState["SelectP"]))
			{
				//取得现在的完整目录
				strsql="Select Classid,Parentid From aClass Order By Orderid";

				// Reloads the tree from the database, because the dataset from the first request
				// is not kept across the postback.
				ds=new System.Data.DataSet();
						
				da=new OleDbDataAdapter(strsql,myconn);

				da.Fill(ds,"aClass");

				//WorkClass存放分类目录的临时表
				ds.Tables.Add("WorkClass");
				ds.Tables["WorkClass"].Columns.Add("Classid",System.Type.GetType("System.Int32"));
				ds.Tables["WorkClass"].Columns.Add("Parentid",System.Type.GetType("System.Int32"));

				// Collects every descendant into WorkClass. In the dropdown these rows directly
				// follow the category, so its subtree spans Select to Select plus the descendant
				// count, and the test below moves only to an index before the category or past
				// that span. Example: a category at index 5 with 3 descendants takes 5 to 8, so
				// choosing 2 or 9 moves it and choosing 5 to 8 does not.
				this.MoveClass(Convert.ToInt32(Request.QueryString["id"]));

				//只有当选择当下拉菜单项目没停在编辑分类在提交，排除以下情况，才真正移动分类
				//1、选择比分类靠前的节点
				//2、选择自身的下属节点
				//如果上面的情了不成立，则不进行移动，只作修改操作
				if ((aClassddl.SelectedIndex<Convert.ToInt32(ViewState["Select"]) && aClassddl.SelectedIndex!=Convert.ToInt32(ViewState["SelectP"])) || aClassddl.SelectedIndex>(Convert.ToInt32(ViewState["Select"])+ds.Tables["WorkClass"].Rows.Count))
				{
					strsql="Select * From aClass Where Classid="+Convert.ToInt32(Request.QueryString["id"]);
					cmd=new OleDbCommand(strsql,myconn);
					dr=cmd.ExecuteReader();

					// Column 6 is the category's LastNode flag and column 3 its Orderid. A last
					// child hands the last flag to the sibling just before it; otherwise later
					// siblings shift down one Orderid to fill the gap. Each reader is closed
					// before the next command runs on the same connection.
					if (dr.Read())
					{
						//调整编辑分类的下一个分类，即补齐编辑分类空缺的位置
						if (Convert.ToBoolean(dr.GetValue(6)))
						{
							strsql="Update aClass Set LastNode=true Where Parentid="+Convert.ToInt32(ViewState["Pid"])+" And Orderid="+(Convert.ToInt32(dr.GetValue(3))-1);
							dr.Close();
							cmd=new OleDbCommand(strsql,myconn);
							cmd.ExecuteNonQuery();
						}
						else
						{
							strsql="Update aClass Set Orderid=Orderid-1 Where Parentid="+Convert.ToInt32(ViewState["Pid"])+" And Orderid>"+Convert.ToInt32(dr.GetValue(3));
							dr.Close();
							cmd=new OleDbCommand(strsql,myconn);
							cmd.ExecuteNonQuery();
						}

						// The old parent, read into Pid on the first request, loses one child.
						strsql="Update aClass Set Child=Child-1 Where Classid="+Convert.ToInt32(ViewState["Pid"]);
						cmd=new OleDbCommand(strsql,myconn);
						cmd.ExecuteNonQuery();

						//下拉菜单为空，因此指定为一级分类
						int CPid=0;
						//如果菜单选择其他项，将其父级目录及其子级数目修改掉
						int AftercCount=0;
						
						// Index 0 stands for top level. Otherwise the chosen parent's Child plus
						// one becomes both its new child count and the moved category's Orderid,
						// and its Depth plus one the new depth; for example, a parent at Depth 2
						// with Child 3 gets Child 4, and the category gets Orderid 4 and Depth 3.
						if (aClassddl.SelectedIndex!=0)
						{
							strsql="Select Classid,Depth,Child From aClass Where Classid="+Convert.ToInt32(aClassddl.SelectedValue);
							cmd=new OleDbCommand(strsql,myconn);
							dr=cmd.ExecuteReader();
							if (dr.Read())
							{
								CPid=Convert.ToInt32(dr.GetValue(0));
								//被移分类位子的子级数目，+1是原先已被移走，没有计算进去
								AftercCount=Convert.ToInt32(dr.GetValue(2))+1;
								depth=Convert.ToInt32(dr.GetValue(1))+1;
							
								//更新父级，使子级目录增加
								strsql="Update aClass Set Child="+AftercCount+" Where Classid=" + CPid;
							}
							dr.Close();
							cmd=new OleDbCommand(strsql,myconn);
							cmd.ExecuteNonQuery();

							//被移分类位子的父级目录如果有叶子，则摘除，即将原先是叶子的分类叶子特性去掉
							strsql="Update aClass Set LastNode=false Where Parentid="+CPid+" And LastNode=true";
							// Clears the old last-child flag among the new siblings, because the
							// moved category is appended as the last one.
							cmd=new OleDbCommand(strsql,myconn);
							cmd.ExecuteNonQuery();
						}
						else
						{
							strsql="Update aClass Set LastNode=false Where Parentid=0 And LastNode=true";
							cmd=new OleDbCommand(strsql,myconn);
							cmd.ExecuteNonQuery();

							// Top-level Orderid is the current top-level count plus one. The depth
							// field is still at its initial 0 on this path, so a top-level
							// category gets Depth 0.
							strsql="Select Count(*) From aClass Where Parentid=0";
							cmd=new OleDbCommand(strsql,myconn);
							AftercCount=Convert.ToInt32(cmd.ExecuteScalar())+1;
						}

						//更新被移分类信息
						strsql="Update aClass Set Parentid="+CPid+",Orderid="+AftercCount+",Depth="+depth+",LastNode=true Where Classid="+Convert.ToInt32(Request.QueryString["id"]);

						// Must come before UpdateClass, which starts from the depth value written
						// here and gives each deeper level one more.
						cmd=new OleDbCommand(strsql,myconn);
						cmd.ExecuteNonQuery();
							
						// WorkClass still holds valid parent links, because only the category's
						// own parent changed, not the links inside its subtree.
						this.UpdateClass(Convert.ToInt32(Request.QueryString["id"]));
					}
				}
			}


			// 记录日志
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="(?,'修改新闻分类')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add("@MemberName",OleDbType.VarWChar).Value=Request.Cookies["MemberName"].Value;
			cmd.ExecuteNonQuery();

			myconn.Close();
			
			// 清除Cache，修改了分类信息，则清除
			if (Cache["Map"]!=null)
			{
				Cache.Remove("Map");
			}

			Response.Redirect("admin_class.aspx");
		}

		//移动分类
		private void MoveClass(int pid)
		{
			// Depth-first walk that adds each descendant of pid to WorkClass in tree order; the
			// row count is the subtree size used by the move test.
			for (int i=0;i<ds.Tables["aClass"].Rows.Count;i++)
			{
				if (Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"])==pid)
				{
					System.Data.DataRow NewClass=ds.Tables["WorkClass"].NewRow();

					NewClass["Classid"]=ds.Tables["aClass"].Rows[i]["Classid"];
					NewClass["Parentid"]=ds.Tables["aClass"].Rows[i]["Parentid"];

					ds.Tables["WorkClass"].Rows.Add(NewClass);

					this.MoveClass(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]));
				}
			}
		}

		//更新被移分类下属子级的分类深度信息
		private void UpdateClass(int pid)
		{
			// Each level is one deeper than its parent: with depth 3 for the moved category, its
			// children get 4 and their children 5, and depth returns to 3 when the walk finishes.
			depth++;

			for (int i=0;i<ds.Tables["WorkClass"].Rows.Count;i++)
			{
				if (Convert.ToInt32(ds.Tables["WorkClass"].Rows[i]["Parentid"])==pid)
				{
					//更新分类深度
					strsql="Update aClass Set Depth="+depth+" Where Classid=" + Convert.ToInt32(ds.Tables["WorkClass"].Rows[i]["Classid"]);

					cmd=new OleDbCommand(strsql,myconn);
					cmd.ExecuteNonQuery();

					this.UpdateClass(Convert.ToInt32(ds.Tables["WorkClass"].Rows[i]["Classid"]));
				}
			}

			depth--;
		}
	}
}
