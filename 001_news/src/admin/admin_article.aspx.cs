/*
 * Serves an admin page that lists news articles twenty to a page, filtered by category or by title
 * keywords, and lets a permitted user delete the checked articles or move them to another
 * category. Every request first passes CheckLogin, which builds the shared connection and reads
 * the group's Article flag. Only a first load then runs DataLoad, and the postback button handlers
 * rely on myconn having been set there. DataLoad fills a DataSet with articles and categories and
 * copies each category name onto its articles. It then builds the indented category dropdown
 * through ShowList and ShowTree and binds one page of the grid with hand-built page links.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Configuration;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;
	
	using HtmlTextFormat;
	using FreeTextBoxControls;
	using System.Web.Security;
	
	public class admin_article : System.Web.UI.Page
	{
		private string strconn;
		private string strsql;
		/// <summary>
		/// Created in CheckLogin on every request and reused by DataLoad and both button handlers,
		/// which assume it is already set.
		/// </summary>
		private OleDbConnection myconn;
		private DataSet ds;
		private OleDbDataAdapter da;
		private OleDbCommand cmd;
		private OleDbDataReader dr;
		/// <summary>
		/// Recursion depth of ShowList; root categories are drawn at depth 1 because ShowList
		/// increments before adding items.
		/// </summary>
		private int depth=0;
		private ListItem Class;
		/// <summary>
		/// Prefix of the previously added dropdown item; ShowTree reads it to decide which columns
		/// stay blank, so items must be drawn in ShowList's depth-first order.
		/// </summary>
		private string Tree;
		private TextFormat TxtFormat=new TextFormat();
		private string strtree;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;
		protected System.Web.UI.WebControls.DataGrid ArticleTable;
		protected System.Web.UI.WebControls.DropDownList aClassddl;
		protected System.Web.UI.WebControls.Button ChangeClassBtn;
		protected System.Web.UI.WebControls.Button DeleteBtn;		
		protected System.Web.UI.WebControls.HyperLink lnkFirst;
		protected System.Web.UI.WebControls.HyperLink lnkPrev;
		protected System.Web.UI.WebControls.HyperLink lnkNext;
		protected System.Web.UI.WebControls.HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 进行权限验证
			CheckLogin();
		}	
		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 Web Form 设计器所必需的。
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
			this.DeleteBtn.Click += new System.EventHandler(this.DeleteBtn_Click);
			this.ChangeClassBtn.Click += new System.EventHandler(this.ChangeClassBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		
		private void CheckLogin()
		{
			// 进行权限验证
			if(Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../" + ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection( strconn );
				
				bool blnArticle=false;
				strsql="Select Article From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]) + "";
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
					blnArticle=Convert.ToBoolean(dr.GetValue(0));

				myconn.Close();

				// Data is loaded only on the first request; on postback the grid keeps its state
				// and the button handlers run after this.
				if(blnArticle==true)
				{
					if(!this.Page.IsPostBack)
						DataLoad();
				}
				else
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>" );
					// On a postback without permission the response stops here, so the delete and
					// move handlers never execute; on a first load the alert script is written and
					// the page still renders, empty.
					if(this.Page.IsPostBack)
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
			string cidquery="",keywordquery="";
			string keyword=null;
			// A positive cid takes precedence over keyword; a missing cid converts to 0 and falls
			// through to the keyword or unfiltered query.
			if(Convert.ToInt32(Request.QueryString["cid"])>0)
			{
				strsql="Select Articleid,Classid,Title,DateTime,ImgNews From Article Where Classid=" + Convert.ToInt32(Request.QueryString["cid"]) + " Order By Articleid Desc";
				cidquery="&cid="+Request.QueryString["cid"];
			}
			else if(Request.QueryString["keyword"]!=null && Request.QueryString["keyword"]!="")
			{
				strsql="Select Articleid,Classid,Title,DateTime,ImgNews From Article Where Title Like ? Order By Articleid Desc";
				// Spaces become wildcards, so after InSingleLine the words 'a b' give the pattern
				// %a%b%, matching titles with a followed later by b.
				keyword="%" + TxtFormat.InSingleLine(Request.QueryString["keyword"]).Replace(" ","%") + "%";
				// cidquery and keywordquery are appended to every page link so the filter survives
				// paging.
				keywordquery="&keyword=" + Server.UrlEncode(Request.QueryString["keyword"]);
			}
			else
			{
				strsql="Select Articleid,Classid,Title,DateTime,ImgNews From Article Order By Articleid Desc";
			}

			ds = new DataSet();
			
			da = new OleDbDataAdapter(strsql,myconn);
			if(keyword!=null)
			{
				// The ? placeholder is positional, so this single parameter fills it regardless of
				// its name.
				da.SelectCommand.Parameters.Add("@Title",OleDbType.VarWChar).Value=keyword;
			}
			// Fill opens and closes the connection itself, which is why no Open call precedes it.
			da.Fill(ds, "Article");

			strsql="Select Classid,ClassName,Parentid,LastNode From aClass Order By Orderid";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds, "aClass");

			// 用Article表和aClass表Classid连接，添加表Article的栏目名称字段
			ds.Tables["Article"].Columns.Add("ClassName",typeof(string));

			// 取得表Article的Classid，并替换表Article的ClassName字段
			for(int i=0;i<ds.Tables["Article"].Rows.Count;i++)
			{
				// Nested scan matches each article to its category; an article whose Classid has
				// no aClass row keeps a null ClassName.
				for(int j=0;j<ds.Tables["aClass"].Rows.Count;j++)
				{
					if((int)ds.Tables["Article"].Rows[i]["Classid"]==((int)ds.Tables["aClass"].Rows[j]["Classid"]))
					{
						ds.Tables["Article"].Rows[i]["ClassName"]=ds.Tables["aClass"].Rows[j]["ClassName"];
					}
				}
			}
			 			
			// Fills aClassddl starting from the categories whose Parentid is 0, before the grid is
			// bound.
			ShowList(0);			

			// 绑定数据网格ArticleTab
			PagedDataSource objPDS = new PagedDataSource();
			objPDS.DataSource = ds.Tables["Article"].DefaultView;
			objPDS.AllowPaging = true;
			objPDS.PageSize = 20;
			int CurPage,pg;
			// 设置上一页和下一页的链接
			if(Convert.ToInt32(Request.QueryString["page"])<=1)
			{
				// On page 1 the first and previous links are left without a URL.
				CurPage=1;
			}
			else
			{
				CurPage=Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl="admin_article.aspx?page=1" + cidquery + keywordquery;
				lnkPrev.NavigateUrl="admin_article.aspx?page=" + (CurPage-1) + cidquery + keywordquery;
			}
			// Requests past the end are clamped to the last page, and the next and last links are
			// left without a URL.
			if(CurPage>=objPDS.PageCount)
			{
				objPDS.CurrentPageIndex=objPDS.PageCount-1;
				CurPage=objPDS.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl="admin_article.aspx?page=" + (CurPage+1) + cidquery + keywordquery;
				lnkLast.NavigateUrl="admin_article.aspx?page=" + objPDS.PageCount + cidquery + keywordquery;
			}
			objPDS.CurrentPageIndex=CurPage-1;


			if(objPDS.PageCount>1)
			{
				// 如果当前页大于9,则需要加第1页的链接
				if(CurPage>9)
				{
					// From page 10 on, the ten-page window no longer contains page 1, so a
					// separate link to it is added.
					Pagination.Text=Pagination.Text + "<a href='admin_article.aspx?page=" + 1 + cidquery + keywordquery + "'>[1...]</a>&nbsp;";
				}
				// 每10页设置页码begin
				for(pg=(CurPage/10)*10;pg<(CurPage/10)*10+10;pg++)
				{
					// The window covers ten numbers from (CurPage/10)*10: page 23 shows 20 to 29,
					// page 7 shows 0 to 9 with 0 skipped, and numbers beyond PageCount are
					// dropped; the current page is grey, not linked.
					if(pg==CurPage)
					{
						Pagination.Text=Pagination.Text + "<font color=gray>["+pg+"]</font>&nbsp;";
					}
					else if(pg>=1 && pg<=objPDS.PageCount)
					{
						Pagination.Text=Pagination.Text + "<a href='admin_article.aspx?page=" + pg + cidquery + keywordquery + "'>["+pg+"]</a>&nbsp;";
					}
				}
				// 每10页设置页码end
				// 如果显示的页码小于总页码-10,则需要加后面的总页码
				if(CurPage<objPDS.PageCount-objPDS.PageCount%10)
				{
					// Shown while the current page lies before the last block of ten: with 35
					// pages the cut-off is 30, so page 23 gets a [...35] link and page 31 does
					// not.
					Pagination.Text=Pagination.Text + "<a href='admin_article.aspx?page=" + objPDS.PageCount + cidquery + keywordquery + "'>[..." + objPDS.PageCount + "]</a>&nbsp;";
				}
				Pagination.Text=Pagination.Text + "&nbsp;共" + objPDS.PageCount + "页";
			}

			ArticleTable.DataSource = objPDS;
			ArticleTable.DataBind();
			ds.Dispose();
		}

		// 树
		// 下一级栏目
		private void ShowList(int pid) 
		{
			// Adds every category whose Parentid equals pid, each followed at once by its own
			// descendants, so the list reads as a depth-first tree; depth is restored on return.
			depth++;
			for (int i=0;i<ds.Tables["aClass"].Rows.Count;i++) 
			{
				if (Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"])==pid)
				{
					// The connector shape comes from the stored LastNode flag, not from the row's
					// position in the loop.
					strtree=ShowTree(depth,Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["LastNode"])) + ds.Tables["aClass"].Rows[i]["ClassName"].ToString();
					Class=new ListItem(strtree,ds.Tables["aClass"].Rows[i]["Classid"].ToString());
					aClassddl.Items.Add(Class);
					ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]));
				}
			}
			depth--;
		}

		// 填充空格
		private string ShowTree(int Treedepth,bool LastNode) 
		{
			// Depth 1 gives a single connector; deeper levels build one character per level, all
			// but the last derived from the previous item's prefix in Tree.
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
				char[] tmpchar=new char[Treedepth];
				if(Tree=="└")
				{
					tmpchar[0]='　';
				}
				else
				{
					// Columns where the previous prefix had a blank or an end corner stay blank
					// and the rest become │ below; after root '├', a last child at depth 2 gets
					// '│└'.
					for(int i=0;i<tmpchar.Length-1;i++)
					{
						if(Tree.Substring(i,1)=="　" || Tree.Substring(i,1)=="└")
						{
							tmpchar[i]='　';
						}
					}
					if(tmpchar[0]!='　')
					{
						tmpchar[0]='│';
					}
				}
				Tree=Convert.ToString(tmpchar[0]);
				for(int i=1;i<tmpchar.Length-1;i++) 
				{
					if(tmpchar[i]!='　')
					{
						tmpchar[i]='│';
					}
					Tree=Tree + tmpchar[i];
				}
				if (!LastNode) 
				{
					tmpchar[tmpchar.Length-1]='├';
					Tree=Tree+tmpchar[tmpchar.Length-1];
				}
				else 
				{
					tmpchar[tmpchar.Length-1]='└';
					Tree=Tree+tmpchar[tmpchar.Length-1];
				}
			}
			return Tree;
		}
		
		protected string Format(string instr,int x)
		{
			// Returns whatever TxtFormat.OutString yields for the text, x and true; being
			// protected, it is reachable from the page's data-binding expressions.
			instr=TxtFormat.OutString(instr,x,true);
			return instr;
		}

		private void DeleteBtn_Click(object sender, System.EventArgs e)
		{
			// Starting the id list with 0 keeps the IN clause valid when no box is checked, giving
			// '0' alone or, for example, '0,15,42'.
			string aid="0";
			foreach(DataGridItem i in ArticleTable.Items)
			{
				CheckBox cb=(CheckBox)i.FindControl("ArticleChk");
				if(cb.Checked==true)
				{
					// DataKeys is indexed by the row's position on the current page and yields
					// that article's key.
					aid=aid + "," + ArticleTable.DataKeys[i.ItemIndex].ToString();
				}
			}

			strsql="Delete * From Article Where Articleid in (" + aid + ")";

			cmd=new OleDbCommand(strsql,myconn);
			// ExecuteNonQuery needs an open connection, so it is opened here and closed only after
			// the log insert.
			myconn.Open();
			cmd.ExecuteNonQuery();
			// 增加日志记录
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql=strsql + "(?,'删除新闻')";
			cmd=new OleDbCommand(strsql,myconn);
			// The acting user comes from the MemberName cookie that CheckLogin required.
			cmd.Parameters.Add("@MemberName",OleDbType.VarWChar).Value=Request.Cookies["MemberName"].Value;
			cmd.ExecuteNonQuery();
			myconn.Close();

			// Redirecting to the bare URL reloads the first page without the cid or keyword
			// filter.
			Response.Redirect("admin_article.aspx");
		}

		private void ChangeClassBtn_Click(object sender, System.EventArgs e)
		{
			// Index 0 is treated as no target category, and nothing is updated or logged.
			if(aClassddl.SelectedIndex!=0)
			{
				string aid="0";
				foreach(DataGridItem i in ArticleTable.Items)
				{
					CheckBox cb=(CheckBox)i.FindControl("ArticleChk");
					if(cb.Checked==true)
					{
						aid=aid + "," + ArticleTable.DataKeys[i.ItemIndex].ToString();
					}
				}

				strsql="Update Article Set Classid=" + Convert.ToInt32(aClassddl.SelectedValue) + " Where Articleid in (" + aid + ")";

				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				cmd.ExecuteNonQuery();
				// 增加日志记录
				strsql="Insert Into Logs (MemberName,LogContent) Values";
				strsql=strsql + "(?,'转移新闻')";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.Add("@MemberName",OleDbType.VarWChar).Value=Request.Cookies["MemberName"].Value;
				cmd.ExecuteNonQuery();
				myconn.Close();
			}

			Response.Redirect("admin_article.aspx");
		}
	}
}
