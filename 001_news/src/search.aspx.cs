/*
 * Searches articles by keyword in the title, content or author column, optionally within one
 * category, and pages the hits twenty at a time. DataLoad runs on first load only: it fills the
 * header fields, runs a LIKE query, builds a category drop-down from aClass, and builds the
 * numbered page strip whose links carry the keyword, column and category forward. ShowList walks
 * the category table depth first, and ShowTree draws the box-drawing prefix for each option,
 * passing the previous row's prefix through the shared Tree field, so the two must run in that
 * order. Format, which calls HeighLight, prepares a text for display by shortening it, marking
 * keywords in red and adding a freshness image.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace news
{
	public class search : System.Web.UI.Page
	{
		string strconn;
		string strsql;
		System.Data.OleDb.OleDbConnection myconn;
		System.Data.OleDb.OleDbDataAdapter da;
		System.Data.DataSet ds;
		/// <summary>
		/// Index of the keyword whose placeholder HeighLight is writing; reset before each pass.
		/// </summary>
		int ReplaceNum;
		HtmlTextFormat.TextFormat TxtFormat = new HtmlTextFormat.TextFormat();
		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		protected string SelectClass;
		protected string ArticleSearch;
		protected string jsSortNav;
		/// <summary>
		/// Current nesting level in ShowList, 1 for top-level categories.
		/// </summary>
		int depth = 0;
		/// <summary>
		/// Tree holds the prefix drawn for the previous option; ShowTree reads it to decide which
		/// columns continue a vertical line.
		/// </summary>
		string Tree, strtree;
		protected System.Web.UI.WebControls.DataList NewsList;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.WebControls.DataList NavMenuList;
		protected System.Web.UI.WebControls.Literal CopyRight;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				DataLoad();
			}
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void DataLoad()
		{
			BasicInfo();
			MenuLoad();
			
			strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn = new System.Data.OleDb.OleDbConnection(strconn);
			ds = new DataSet();
			ArticleSearch = "请输入搜索内容";
			// Without a keyword, the result list, drop-down and page strip stay empty and only the
			// prompt text shows.
			if(Request.QueryString["keyword"] != null && Request.QueryString["keyword"] != "")
			{
				// The where value goes into the SQL as a column name, so only these three names
				// are accepted.
				if(Request.QueryString["where"] == "title" || Request.QueryString["where"] == "content" || Request.QueryString["where"] == "author")
				{
					string classid = "";
					string classidaddr = "";
					// A positive cid narrows the search to that category and is kept in the page
					// links through classidaddr.
					if(Convert.ToInt32(Request.QueryString["cid"]) > 0)
					{
						classid = " And Classid=" + Convert.ToInt32(Request.QueryString["cid"]);
						classidaddr = "&cid=" + Convert.ToInt32(Request.QueryString["cid"]);
					}
					// This query part is repeated in every page link so later pages rerun the same
					// search.
					string queryaddr = "keyword=" + Server.UrlEncode(Request.QueryString["keyword"]) + "&where=" + Request.QueryString["where"];
					strsql = "Select Articleid,Title,Summary,DateTime,Hits From Article Where";
					strsql = strsql + " " + Request.QueryString["where"] + " Like ?";
					strsql = strsql + classid + " Order By Articleid Desc";
					da = new OleDbDataAdapter(strsql,myconn);
					// Spaces become % wildcards, so "red car" matches text with "red" followed
					// later by "car"; the outer % allows a match anywhere.
					da.SelectCommand.Parameters.AddWithValue("@keyword", "%" + TxtFormat.InSingleLine(Request.QueryString["keyword"]).Replace(" ","%") + "%");
					da.Fill(ds,"Article");
					if(ds.Tables["Article"].Rows.Count > 0)
					{
						ArticleSearch = "共搜索到新闻&nbsp;<font color='black'>" + ds.Tables["Article"].Rows.Count + "</font>&nbsp;条";
					}
					else
					{
						ArticleSearch = "没有符合搜索条件的新闻";
					}

					strsql = "Select Classid,ClassName,Parentid,LastNode From aClass Order By Orderid";
					da = new OleDbDataAdapter(strsql,myconn);
					da.Fill(ds,"aClass");
					SelectClass="";
					// Starts the category tree at Parentid 0, the top-level categories.
					ShowList(0);

					PagedDataSource objPage = new PagedDataSource();
					objPage.DataSource = ds.Tables["Article"].DefaultView;
					objPage.AllowPaging = true;
					objPage.PageSize = 20;
					int i,j;
					if(Convert.ToInt32(Request.QueryString["page"]) <= 1)
					{
						i = 1;
					}
					else
					{
						i = Convert.ToInt32(Request.QueryString["page"]);
					}

					// Requests past the last page are clamped to it; page=8 with 2 pages shows
					// page 2.
					if(i >= objPage.PageCount)
					{
						objPage.CurrentPageIndex = objPage.PageCount - 1;
						i = objPage.PageCount;
					}
					objPage.CurrentPageIndex = i - 1;

					if(objPage.PageCount > 1)
					{
						// Same ten-wide window and jump links as the comment list: for i=15 a
						// [1...] link is followed by numbers 10 to 19.
						if(i > 9)
						{	
							this.Pagination.Text = this.Pagination.Text + "<a href='search.aspx?" + queryaddr + classidaddr + "&page=1'>[1...]</a>&nbsp;";
						}

						for(j=(i/10)*10;j<((i/10)*10+10);j++)
						{
							if(j == i)
							{
								this.Pagination.Text = this.Pagination.Text + "<font color=gray>[" + j + "]</font>&nbsp;";
							}
							else if (j>=1 && j<=objPage.PageCount)
							{
								this.Pagination.Text = this.Pagination.Text + "<a href='search.aspx?" + queryaddr + classidaddr + "&page=" + j + "'>[" + j + "]</a>&nbsp;";
							}
						}

						if(i<objPage.PageCount-(objPage.PageCount%10))
						{
							this.Pagination.Text = this.Pagination.Text + "<a href='search.aspx?" + queryaddr + classidaddr + "&page=" + objPage.PageCount + "'>[..." + objPage.PageCount + "]</a>&nbsp;";
						}

						this.Pagination.Text = this.Pagination.Text + "&nbsp;共" + objPage.PageCount + "页";
					}

					NewsList.DataSource = objPage;
					NewsList.DataBind();
				}
			}
			ds.Dispose();

			this.Dispose();
		}

		private void ShowList(int pid)
		{
			depth ++;
			// Scans the whole table for each parent and recurses on every match, so each
			// category's children follow it directly, in Orderid order.
			for(int i=0; i<ds.Tables["aClass"].Rows.Count; i++)
			{
				if(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"]) == pid)
				{
					strtree = ShowTree(depth, Convert.ToBoolean(ds.Tables["aClass"].Rows[i]["LastNode"])) + ds.Tables["aClass"].Rows[i]["ClassName"].ToString();
					this.SelectClass = this.SelectClass + "<OPTION value='" + ds.Tables["aClass"].Rows[i]["Classid"].ToString() + "'>" + strtree + "</OPTION>";
					ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]));
				}
			}
			depth --;
		}

		private string ShowTree(int Treedepth,bool LastNode)
		{
			// Top level: ├ for a category with later siblings, └ for the last one.
			if(Treedepth == 1)
			{
				if(LastNode == false)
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
				char[] ch = new char[Treedepth];
				if(Tree == "└")
				{
					ch[0] = '　';
				}
				else
				{
					for(int i=0;i<ch.Length-1;i++)
					{
						if(Tree.Substring(i,1) == "　" || Tree.Substring(i,1) == "└")
						{
							ch[i] = '　';
						}
					}
					if(ch[0] != '　')
					{
						ch[0] = '│';
					}
				}
				Tree = Convert.ToString(ch[0]);
				for(int j=1;j<ch.Length-1;j++)
				{
					// Middle positions still holding the default '\0' become │.
					if(ch[j] != '　')
					{
						ch[j] = '│';
					}
					Tree = Tree + ch[j];
				}
				if(LastNode == false)
				{
					ch[ch.Length-1] = '├';
					Tree = Tree + ch[ch.Length-1];
				}
				else
				{
					ch[ch.Length-1] = '└';
					Tree = Tree + ch[ch.Length-1];
				}
			}
			return Tree;
		}
		
		private void BasicInfo()
		{
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 新闻搜索";

			ConfInfo newinfo = new ConfInfo();
			newinfo.Info();
			if(newinfo.SysState == "close")
			{
				newinfo.Dispose();
				Response.Redirect("error.aspx?error=close");
			}
			Url = newinfo.Url;
			Email = newinfo.Email;
			Logo = newinfo.Logo;
			Banner = newinfo.Banner;
			Style = newinfo.StyleFilePath;
			newinfo.Dispose();

			CopyRight.Visible = true;
			CopyRightInfo CR = new CopyRightInfo();
			CopyRight.Text = CR.CopyRight();
		}

		private void MenuLoad()
		{
			NavMenu menu;
			if(Cache["MainMenu"] == null || Cache["PopMenu"] == null)
			{
				menu = new NavMenu();
				menu.PopMenu();
				Cache["MainMenu"] = menu.ds.Tables["MainMenu"];
				Cache["PopMenu"] = menu.ChildMenu;
				menu.ds.Dispose();
			}
			DataTable dt = (DataTable)Cache["MainMenu"];
			this.jsSortNav = Cache["PopMenu"].ToString();
			this.NavMenuList.DataSource = dt.DefaultView;
			this.NavMenuList.DataBind();
			dt.Dispose();
		}

		protected string Format(string instr,int x,DateTime dt)
		{
			TimeSpan ts = DateTime.Now - dt;
			instr = TxtFormat.OutString(instr,x,true);
			instr = HeighLight(instr);
			// Items under one day old get a marker by age: under one hour new1, one to eleven
			// hours new2, twelve to twenty-three hours new3; older items get none.
			if(ts.Days < 1)
			{
				if(ts.Hours == 0)
				{
					instr = instr + "<img src='images/new1.gif' align='absmiddle' border='0'>";
				}
				else if(ts.Hours<12)
				{
					instr = instr + "<img src='images/new2.gif' align='absmiddle' border='0'>";
				}
				else
				{
					instr = instr + "<img src='images/new3.gif' align='absmiddle' border='0'>";
				}
			}
			return instr;
		}

		/// <summary>
		/// Highlights each space-separated keyword in two passes: first every match becomes a
		/// placeholder "&lt;&amp;n&gt;", then each placeholder becomes a red font tag. This keeps
		/// later keywords from matching inside tags already inserted, such as the keyword "red"
		/// inside color='red'.
		/// </summary>
		protected string HeighLight(string instr)
		{
			string[] restr = Request.QueryString["keyword"].Split(' ');
			ReplaceNum = 0;
			foreach(string indx in restr)
			{
				// Empty tokens from doubled spaces are skipped but still use up an index, keeping
				// n in line with restr positions in the second pass.
				if(indx != "")
				{
					instr = instr.Replace(indx,"<&" + ReplaceNum + ">");
				}
				ReplaceNum++;
			}
			ReplaceNum = 0;
			foreach(string outdx in restr)
			{
				// The keyword is HTML-encoded when put back, so the marked text shows it as typed.
				instr = instr.Replace("<&" + ReplaceNum + ">","<FONT color='red'>" + Server.HtmlEncode(outdx) + "</FONT>");
				ReplaceNum++;
			}

			return instr;
		}
	}
}
