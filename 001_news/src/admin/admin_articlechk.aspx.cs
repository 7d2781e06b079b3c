using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace news.admin
{
	/// <summary>
	/// admin_articlechk 的摘要说明。
	/// </summary>
	public class admin_articlechk : System.Web.UI.Page
	{
		string strconn;
		string strsql;
		OleDbConnection myconn;
		DataSet ds;
		OleDbDataAdapter da;
		OleDbCommand cmd;
		OleDbDataReader dr;
		int page;

		private ListItem Class;
		private int depth = 0;
		string Tree;//树状结构符
		string strtree;//树状结构符号和栏目名
		private HtmlTextFormat.TextFormat TxtFormat = new HtmlTextFormat.TextFormat();

		protected System.Web.UI.HtmlControls.HtmlForm TableForm;
		protected System.Web.UI.WebControls.DataGrid ArticleTable;
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.WebControls.Button DeleteBtn;
		protected System.Web.UI.WebControls.DropDownList aClassddl;
		protected System.Web.UI.WebControls.Button ChangeClassBtn;
		protected System.Web.UI.WebControls.Button ChkBtn;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			this.CheckLogin();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.ChkBtn.Click += new System.EventHandler(this.ChkBtn_Click);
			this.DeleteBtn.Click +=new System.EventHandler(this.DeleteBtn_Click);
			this.ChangeClassBtn.Click +=new System.EventHandler(this.ChangeClassBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void CheckLogin()
		{
			// 检查是否有管理员权限，没有登录则重定向到default页面
			if(Session["Admin"] != null && Request.Cookies["MemberName"] != null && Request.Cookies["MemberName"] != null)
			{
				this.strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath("../" + ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn = new OleDbConnection(this.strconn);
				Boolean aPopedom = false;
				// Session["Admin"] holds the group id; the Article column decides the right, and a
				// missing group row leaves it false.
				strsql = "Select Article From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
				cmd = new OleDbCommand(strsql, myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					aPopedom = Convert.ToBoolean(dr.GetValue(0));
				}
				dr.Close();
				myconn.Close();
				if (aPopedom)
				{
					// Only the first request binds the grid; postbacks keep it from view state so
					// the button handlers can read the checkboxes and DataKeys.
					if (!IsPostBack)
					{
						DataLoad();
					}
				}
				else
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					// Ends the response so nothing else of the page is rendered.
					Response.End();
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}
		
		private void DataLoad()
		{
			string cidquery="";
			string keywordquery="";
			string keyword=null;
			// 根据条件选择新闻
			if (Convert.ToInt32(Request.QueryString["cid"])>0)
			{
				strsql = "Select Articleid,Classid,Title,DateTime,ImgNews From Article_nc"
					+ " Where Classid=" + Convert.ToInt32(Request.QueryString["cid"])
					+ " Order By Articleid Desc";
				cidquery = "&cid=" + Request.QueryString["cid"];
			}
			else if (Request.QueryString["keyword"]!=null && Request.QueryString["keyword"]!="")
			{
				// 以空格为分割，模糊查询
				keyword = "%" + TxtFormat.InSingleLine(Request.QueryString["keyword"]).Replace(" ","%") + "%";
				strsql = "Select Articleid,Classid,Title,DateTime,ImgNews From Article_nc"
					+ " Where Title Like ?"
					+ " Order By Articleid Desc";
				keywordquery = "&keyword=" + Server.UrlEncode(Request.QueryString["keyword"]);;
			}
			else
			{
				strsql = "Select Articleid,Classid,Title,DateTime,ImgNews From Article_nc"
					+ " Order By Articleid Desc";
			}
			ds = new DataSet();
			da = new OleDbDataAdapter(strsql, myconn);
			if (keyword != null)
			{
				da.SelectCommand.Parameters.Add(new OleDbParameter("?", keyword));
			}
			da.Fill(ds, "Article");
			// 根据取出新闻的ClassID，与类别表中的ID匹配取出类别名称
			strsql = "Select Classid,ClassName,Parentid,LastNode From aClass Order By Orderid";
			da = new OleDbDataAdapter(strsql, myconn);
			da.Fill(ds, "aClass");
			//先给数据集添加必要的字段
			ds.Tables["Article"].Columns.Add("ClassName", typeof(string));

			// Articles whose Classid matches no category keep a null ClassName.
			for (int i=0; i<ds.Tables["Article"].Rows.Count;i++)
			{
				for (int k=0; k<ds.Tables["aClass"].Rows.Count;k++)
				{
					if ((Int32)ds.Tables["Article"].Rows[i]["Classid"]==(Int32)ds.Tables["aClass"].Rows[k]["Classid"])
					{
						ds.Tables["Article"].Rows[i]["ClassName"] = ds.Tables["aClass"].Rows[k]["ClassName"];
					}
				}
			}

			ShowList(0);

			// 配置新闻分页
			PagedDataSource objPage = new PagedDataSource();
			objPage.DataSource = ds.Tables["Article"].DefaultView;
			objPage.AllowPaging = true;
			objPage.PageSize = 20;
			
			// 分页逻辑
			// A missing page value converts to 0 and shows the first page; First and Prev links
			// are set only beyond page 1.
			if(Convert.ToInt32(Request.QueryString["page"]) <= 1)
			{
				page = 1;
			}
			else
			{
				page = Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl = "admin_articlechk.aspx?page=1" + cidquery + keywordquery;
				lnkPrev.NavigateUrl = "admin_articlechk.aspx?page=" + (page - 1) + cidquery + keywordquery;
			}
			// Clamps a page past the end to the last page; Next and Last links are left unset
			// there.
			if(page >= objPage.PageCount)
			{
				objPage.CurrentPageIndex = objPage.PageCount - 1;
				page = objPage.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl = "admin_articlechk.aspx?page=" + (page + 1) + cidquery + keywordquery;
				lnkLast.NavigateUrl = "admin_articlechk.aspx?page=" + objPage.PageCount + cidquery + keywordquery;
			}
			// CurrentPageIndex is zero-based, so page 3 is index 2.
			objPage.CurrentPageIndex = page - 1;

			// 分页显示
			if(objPage.PageCount>1)
			{
				if(page>9)
				{
					Pagination.Text+="<a href='admin_articlechk.aspx?page=1"+cidquery+keywordquery+"'>[1...]</a>&nbsp;";
				}
				// Shows a block of ten numbers around the current page; page 23 gives 20 to 29.
				// Page 0 is skipped by the range check below.
				for(int i=page/10*10;i<page/10*10+10;i++)
				{
					if(i==page)
					{
						Pagination.Text+="<font color=gray>["+i+"]</font>&nbsp;";  
					}
					else if(i>=1 && i <= objPage.PageCount)
					{
						Pagination.Text+="<a href='admin_articlechk.aspx?page="+i+cidquery+keywordquery+"'>["+i+"]</a>&nbsp;"; 
					}
				}
				// The "last" link appears unless the page is in the final partial block; with 37
				// pages it shows for pages below 30.
				if(page<objPage.PageCount-objPage.PageCount%10)
				{
					Pagination.Text+="<a href='admin_articlechk.aspx?page="+objPage.PageCount+cidquery+keywordquery+"'>[..."+objPage.PageCount+"]</a>&nbsp;";
				}
				Pagination.Text+="&nbsp;共"+objPage.PageCount+"页";
			}
				
			ArticleTable.DataSource = objPage;
			ArticleTable.DataBind();
			ds.Dispose();
		}

		/// <summary>
		/// Adds the children of pid to the dropdown depth-first, each followed by its own subtree;
		/// depth is 1 for rows whose Parentid is 0.
		/// </summary>
		private void ShowList(int pid)
		{
			depth++;
		
			for(int i = 0;i<ds.Tables["aClass"].Rows.Count;i++)
			{
				if(Convert.ToInt32(ds.Tables["aClass"].Rows[i][2])==pid)
				{
					strtree = ShowTree(depth,Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["LastNode"])) + ds.Tables["aClass"].Rows[i][1].ToString();

					Class = new ListItem(strtree ,ds.Tables["aClass"].Rows[i][0].ToString());
					aClassddl.Items.Add(Class);
					ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[i][0]));
				}
			}
			depth--;
			
		}

		private string ShowTree(int Treedepth,bool LastNode)//深度
		{
			if(Treedepth==1)
			{
				if(!LastNode)
				{
					Tree = "├";
				}
				else
				{
					Tree = "└";
				}
			}
			else
			{
				char[] chartree = new char[Treedepth];
				if (Tree=="└")
				{
					chartree[0] = '　';
				}
				else
				{
					for(int t=0;t<chartree.Length-1;t++)
					{
						if(Tree.Substring(t,1)=="　" || Tree.Substring(t,1)=="└")
						{
							chartree[t] = '　';
						}
					}
					if(chartree[0]!='　')
					{
						chartree[0] = '│';
					}
				}
				Tree = Convert.ToString(chartree[0]);
				for(int j=1;j<chartree.Length-1;j++)
				{
					if(chartree[j]!='　')
					{
						chartree[j] = '│';
					}
					Tree += chartree[j];
				}
				if(!LastNode)
				{
					chartree[chartree.Length-1] = '├';
					Tree += chartree[chartree.Length-1];
				}
				else
				{
					chartree[chartree.Length-1] = '└';
					Tree += chartree[chartree.Length-1];
				}
			}
			return Tree;
		}

		private void ChkBtn_Click(object sender, System.EventArgs e)
		{
			// Starting the list with 0 keeps the In clause from being empty when nothing is
			// checked; checking ids 12 and 15 gives "0,12,15".
			string strid="0";
			CheckBox cb;
			foreach (DataGridItem aItem in ArticleTable.Items)
			{
				// 检查新闻列表内是否有选中的新闻
				cb=(CheckBox)aItem.FindControl("ArticleChk");
				if (cb.Checked)
				{
					strid+=","+ArticleTable.DataKeys[aItem.ItemIndex];
				}
			}
			// The Select list fills Article by column position, so its order must match Article's
			// columns; 0 is a fixed value and ? takes the reviewer's name.
			strsql = "Insert Into Article Select Classid,Title,Content,Summary,Nkey,IndexTop,HeadLine,HighLight,SortTop,DateTime,0,ImgNews,TitleImg,Topicid,AddUserName,?,Source,SourceUrl,Author,AuthorEmail,ReMark From Article_nc Where Articleid in (" + strid + ")";
			cmd = new OleDbCommand(strsql, myconn);
			cmd.Parameters.Add(new OleDbParameter("?", Request.Cookies["MemberName"].Value + " "));
			myconn.Open();
			cmd.ExecuteNonQuery();
			// Removal runs only after the copy above, so a row leaves Article_nc once it has been
			// inserted into Article.
			strsql = "Delete * From Article_nc Where Articleid in (" + strid + ")";
			cmd = new OleDbCommand(strsql, myconn);
			cmd.ExecuteNonQuery();
			//写操作日志
			strsql = "Insert Into Logs (MemberName,LogContent) Values";
			strsql = strsql + "(?,'审核新闻')";
			cmd = new OleDbCommand(strsql, myconn);
			cmd.Parameters.Add(new OleDbParameter("?", Request.Cookies["MemberName"].Value));
			cmd.ExecuteNonQuery();
			myconn.Close();
			Response.Redirect("admin_articlechk.aspx");
		}

		private void DeleteBtn_Click(object sender, System.EventArgs e)
		{
			// The leading 0 keeps the In list non-empty, as in the approve handler.
			string strid="0";
			CheckBox cb;
			foreach (DataGridItem aItem in ArticleTable.Items)
			{
				// 检查新闻列表内是否有选中的新闻
				cb=(CheckBox)aItem.FindControl("ArticleChk");
				if (cb.Checked)
				{
					strid+=","+ArticleTable.DataKeys[aItem.ItemIndex];
				}
			}
			strsql = "Delete * From Article_nc Where Articleid in (" + strid + ")";
			cmd = new OleDbCommand(strsql, myconn);
			myconn.Open();
			cmd.ExecuteNonQuery();
			//写操作日志
			strsql = "Insert Into Logs (MemberName,LogContent) Values";
			strsql = strsql + "(?,'删除未通过审核新闻')";
			cmd = new OleDbCommand(strsql, myconn);
			cmd.Parameters.Add(new OleDbParameter("?", Request.Cookies["MemberName"].Value));
			cmd.ExecuteNonQuery();
			myconn.Close();
			Response.Redirect("admin_articlechk.aspx");
		}

		private void ChangeClassBtn_Click(object sender, System.EventArgs e)
		{
			// Only an entry other than the first is used as a move target.
			if (aClassddl.SelectedIndex!=0)
			{
				// The leading 0 keeps the In list non-empty, as in the approve handler.
				string strid="0";
				CheckBox cb;
				foreach (DataGridItem aItem in ArticleTable.Items)
				{
					// 检查新闻列表内是否有选中的新闻
					cb=(CheckBox)aItem.FindControl("ArticleChk");
					if (cb.Checked)
					{
						strid+=","+ArticleTable.DataKeys[aItem.ItemIndex];
					}
				}
				strsql = "Update Article_nc Set Classid=" + Convert.ToInt32(aClassddl.SelectedValue) + " Where Articleid in (" + strid + ")";
				cmd = new OleDbCommand(strsql, myconn);
				myconn.Open();
				cmd.ExecuteNonQuery();
				//写操作日志
				strsql = "Insert Into Logs (MemberName,LogContent) Values";
				strsql = strsql + "(?,'转移未审核新闻')";
				cmd = new OleDbCommand(strsql, myconn);
				cmd.Parameters.Add(new OleDbParameter("?", Request.Cookies["MemberName"].Value));
				cmd.ExecuteNonQuery();
				myconn.Close();
			}
			Response.Redirect("admin_articlechk.aspx");
		}

		protected string Format(string instr, int x)
		{
			instr = TxtFormat.OutString(instr, x, true);
			return instr;
		}

	}
}
