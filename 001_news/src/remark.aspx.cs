/*
 * Lists the comments on one article twenty per page and accepts new comments from members.
 * CheckLoad sends a posted form carrying id to DataWrite, which checks the member cookies against
 * the Member table, inserts the comment, bumps the article's RemarkNum and then redirects back to
 * the comment list; a query string id goes to DataLoad. DataLoad reads the article title and its
 * comments flag, pages the Remark rows newest first, and shows the entry panel only to visitors
 * holding both member cookies on articles whose flag is set. BasicInfo and MenuLoad fill the
 * site-wide header, footer and navigation fields exposed to the page.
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
	public class remark : System.Web.UI.Page
	{
		string strconn;
		string strsql;
		System.Data.OleDb.OleDbConnection myconn;
		System.Data.OleDb.OleDbDataAdapter da;
		System.Data.DataSet ds;
		System.Data.OleDb.OleDbCommand cmd;
		System.Data.OleDb.OleDbDataReader dr;
		HtmlTextFormat.TextFormat TxtFormat = new HtmlTextFormat.TextFormat();

		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		protected string Title;
		protected string jsSortNav;
		protected int Articleid;
		protected int Layer;

		protected System.Web.UI.WebControls.DataList RemarkList;
		protected HyperLink lnkFirst;
		protected HyperLink lnkPrev;
		protected HyperLink lnkNext;
		protected HyperLink lnkLast;
		protected System.Web.UI.WebControls.Literal Pagination;
		protected System.Web.UI.WebControls.Panel CanRemarkPan;
		protected System.Web.UI.WebControls.DataList NavMenuList;
		protected System.Web.UI.WebControls.Literal CopyRight;

		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLoad();
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void CheckLoad()
		{
			BasicInfo();
			
			strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn = new System.Data.OleDb.OleDbConnection(strconn);
			
			if(!this.Page.IsPostBack)
			{
				// DataWrite always ends with a redirect, so a post never reaches DataLoad in the
				// same request.
				if(Request.Form["id"] != null)
				{
					DataWrite();
				}
				if(Request.QueryString["id"] != null)
				{
					DataLoad();
				}
			}
		}

		private void DataLoad()
		{
			MenuLoad();
			// Hidden by default; only the cookie and article-flag check further down turns it back
			// on.
			this.CanRemarkPan.Visible = false;

			ds = new DataSet();
			// A missing or zero id leaves the title, the list and the panel empty.
			if(Convert.ToInt32(Request.QueryString["id"]) > 0)
			{
				Articleid = Convert.ToInt32(Request.QueryString["id"]);
				bool Remark = false;
				strsql = "Select Title,Remark From Article Where Articleid=" + Articleid;
				cmd = new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if(dr.Read())
				{
					// The title passed through OutString with 32 is also put in front of the page
					// title set by BasicInfo.
					Title = TxtFormat.OutString(dr.GetString(0),32,true);
					htmlTitle = Title + " 的评论 - " + this.htmlTitle;
					// The article's Remark column decides whether comments may be added.
					Remark = Convert.ToBoolean(dr.GetValue(1));
				}
				myconn.Close();

				// Newest comments come first, by descending Remarkid.
				strsql = "Select * From Remark Where Articleid=" + Articleid + " Order By Remarkid Desc";
				da = new OleDbDataAdapter(strsql,myconn);
				da.Fill(ds,"Remark");
				PagedDataSource objPage = new PagedDataSource();
				objPage.DataSource = ds.Tables["Remark"].DefaultView;
				objPage.AllowPaging = true;
				objPage.PageSize = 20;
				int i,j;
				// A missing, zero or negative page number means page 1; only later pages get First
				// and Previous links.
				if(Convert.ToInt32(Request.QueryString["page"]) <= 1)
				{
					i = 1;
				}
				else
				{
					i = Convert.ToInt32(Request.QueryString["page"]);
					this.lnkFirst.NavigateUrl = "remark.aspx?id=" + Articleid + "&page=1";
					this.lnkPrev.NavigateUrl = "remark.aspx?id=" + Articleid + "&page=" + (i-1);
				}

				// A page past the end is clamped to the last page, and Next and Last links are set
				// only when a later page exists; page=9 with 3 pages shows page 3.
				if(i >= objPage.PageCount)
				{
					objPage.CurrentPageIndex = objPage.PageCount - 1;
					i = objPage.PageCount;
				}
				else
				{
					this.lnkNext.NavigateUrl = "remark.aspx?id=" + Articleid + "&page=" + (i+1);
					this.lnkLast.NavigateUrl = "remark.aspx?id=" + Articleid + "&page=" + objPage.PageCount;
				}
				// CurrentPageIndex is zero-based while i is one-based.
				objPage.CurrentPageIndex = i - 1;

				if(objPage.PageCount > 1)
				{
					if(i > 9)
					{	
						this.Pagination.Text = "<a href='remark.aspx?id=" + Articleid + "&page=1'>[1...]</a>&nbsp;";
					}

					// Shows a ten-wide window of page numbers: for i=23 the loop runs 20 to 29,
					// linking only numbers from 1 to PageCount and greying the current one; for i
					// below 10 it runs 0 to 9 and 0 is skipped.
					for(j=(i/10)*10;j<((i/10)*10+10);j++)
					{
						if(j == i)
						{
							this.Pagination.Text = this.Pagination.Text + "<font color=gray>[" + j + "]</font>&nbsp;";
						}
						else if (j>=1 && j<=objPage.PageCount)
						{
							this.Pagination.Text = this.Pagination.Text + "<a href='remark.aspx?id=" + Articleid + "&page=" + j + "'>[" + j + "]</a>&nbsp;";
						}
					}

					// The jump-to-last link appears while i is below the start of the final
					// partial ten: with 37 pages it shows up to page 29 and is gone from page 30
					// on.
					if(i<objPage.PageCount-(objPage.PageCount%10))
					{
						this.Pagination.Text = this.Pagination.Text + "<a href='remark.aspx?id=" + Articleid + "&page=" + objPage.PageCount + "'>[..." + objPage.PageCount + "]</a>&nbsp;";
					}
					this.Pagination.Text = this.Pagination.Text + "&nbsp;共" + objPage.PageCount + "页";
				}

				// Comments from this page's first row to the end of the list: with 45 comments on
				// page 2, 45 - 1*20 = 25.
				Layer = (((objPage.DataSourceCount)-(objPage.CurrentPageIndex)*(objPage.PageSize)));

				RemarkList.DataSource = objPage;
				RemarkList.DataBind();
				
				// The entry panel needs both member cookies and an article whose Remark flag is
				// set.
				if(Request.Cookies["MemberName"] != null && Request.Cookies["MemberPass"] != null)
				{
					if(Remark == true)
					{
						this.CanRemarkPan.Visible = true;
					}
				}

				ds.Dispose();
				this.Dispose();
			}
		}

		private void BasicInfo()
		{
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"];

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

		private void DataWrite()
		{
			// Without both cookies nothing is written, but the visitor is still redirected.
			if(Request.Cookies["MemberName"] != null && Request.Cookies["MemberPass"] != null)
			{
				// OLE DB binds '?' placeholders by position, so parameters must be added in
				// placeholder order; the @ names are not matched.
				cmd = new OleDbCommand("Select Memberid From Member Where MemberName=? And MemberPass=?",myconn);
				cmd.Parameters.AddWithValue("@MemberName", TxtFormat.InSingleLine(Request.Cookies["MemberName"].Value));
				cmd.Parameters.AddWithValue("@MemberPass", TxtFormat.InSingleLine(Request.Cookies["MemberPass"].Value));
				myconn.Open();
				dr = cmd.ExecuteReader();
				// The comment is stored only when the cookie name and password match a Member row.
				if(dr.Read())
				{
					strsql = "Insert Into Remark (Articleid,MemberName,RemarkBody,Face,IP) Values";
					strsql = strsql + "(?,?,?";
					strsql = strsql + ",?,?)";			
					cmd = new OleDbCommand(strsql,myconn);
					cmd.Parameters.AddWithValue("@Articleid", Convert.ToInt32(Request.Form["id"]));
					cmd.Parameters.AddWithValue("@MemberName", TxtFormat.InSingleLine(Request.Cookies["MemberName"].Value) ?? "");
					cmd.Parameters.AddWithValue("@RemarkBody", TxtFormat.InSingleLine(Request.Form["body"]) ?? "");
					cmd.Parameters.AddWithValue("@Face", Request.Form["face"] ?? "");
					cmd.Parameters.AddWithValue("@IP", Request.ServerVariables["REMOTE_ADDR"] ?? "");
					cmd.ExecuteNonQuery();
					// Keeps the article's stored comment count in step with the inserted row,
					// using the same open connection.
					cmd = new OleDbCommand("Update Article Set RemarkNum=RemarkNum+1 Where Articleid=?",myconn);
					cmd.Parameters.AddWithValue("@Articleid", Convert.ToInt32(Request.Form["id"]));
					cmd.ExecuteNonQuery();
				}
				myconn.Close();
			}
			Response.Redirect("remark.aspx?id=" + Request.Form["id"]);
		}
		
		private void MenuLoad()
		{
			NavMenu menu;
			// The menu table and popup string are cached application-wide; if either entry is
			// missing, both are rebuilt together from one NavMenu run.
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

	}
}
