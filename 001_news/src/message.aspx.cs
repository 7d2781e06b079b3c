/*
 * Serves the feedback page: it lists guest-book entries twenty per page and lets visitors add new
 * ones. Every request loads site settings and creates the connection in CheckLoad. Only the first,
 * non-postback request fills the menu and the paged list in DataLoad. A postback from the submit
 * button inserts a row and then redirects, so the list is rebuilt by a fresh request. The menu's
 * table and script are cached application-wide under the MainMenu and PopMenu keys.
 */
namespace news
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Configuration;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class message : System.Web.UI.Page
	{
		private string strconn;
		private string strsql;
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private DataSet ds;
		private OleDbCommand cmd;
		
		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		protected string jsSortNav;
		protected int Layer;
		protected DataList MessageList;
		protected HyperLink lnkFirst,lnkPrev,lnkNext,lnkLast;
		protected Literal Pagination;
		protected HtmlForm MessageForm;
		protected TextBox UserNameTxt,ContentTxt,TitleTxt,EmailTxt;
		protected RegularExpressionValidator EmailRegularExpressionValidator;
		protected Button MessageAddBtn;
		protected DataList NavMenuList;		
		protected Literal CopyRight;
		
		private void Page_Load(object sender, System.EventArgs e)
		{	
			CheckLoad();		
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			MessageAddBtn.Click += new System.EventHandler(this.MessageAddBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void CheckLoad()
		{
		    BasicInfo();
			// The database path comes from the ConnectionString app setting, mapped to a physical
			// file under the site.
			strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn = new OleDbConnection(strconn);

			// On postback the list and menu are not rebuilt; the click handler redirects instead.
			if (!this.Page.IsPostBack)
			{
				DataLoad();
			}
		}

		private void DataLoad()
		{
			MenuLoad();

			ds = new DataSet();
			strsql = "Select * From GuestBook Order By id Desc";
			da = new OleDbDataAdapter(strsql, myconn);
			da.Fill(ds, "GuestBook");

			PagedDataSource objPds = new PagedDataSource();
			objPds.DataSource = ds.Tables["GuestBook"].DefaultView;
			objPds.AllowPaging = true; 
			objPds.PageSize = 20;

			int curPage;
			// A missing page parameter converts to 0 and so falls to page 1. A non-numeric value
			// makes Convert.ToInt32 throw.
			if (Convert.ToInt32(Request.QueryString["page"]) <= 1)
				curPage = 1;
			else
			{
				curPage = Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl="message.aspx?page=1";
				lnkPrev.NavigateUrl="message.aspx?page=" + (curPage - 1);
			}

			// Requests past the end are clamped to the last page, and the Next and Last links are
			// left without a URL.
			if (curPage >= objPds.PageCount)
			{
				objPds.CurrentPageIndex = objPds.PageCount - 1;
				curPage = objPds.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl="message.aspx?page=" + (curPage + 1);
				lnkLast.NavigateUrl="message.aspx?page=" + objPds.PageCount;
			}
			objPds.CurrentPageIndex = curPage - 1;

			if (objPds.PageCount > 1)
			{
				if (curPage > 9)
				{
					Pagination.Text = "<a href='message.aspx?page=1'>[1...]</a>&nbsp;";
				}

				// Page links are shown in blocks of ten by integer division. For example, page 23
				// shows 20 to 29, page 9 shows 1 to 9 (0 is skipped by the i >= 1 test), and
				// numbers past PageCount are dropped.
				for (int i=(curPage / 10) * 10;i<((curPage / 10) * 10 + 10);i++)
				{
					if (i == curPage)
					{
						Pagination.Text += "<font color=gray>[" + i + "]</font>&nbsp;";
					}
					else if (i >= 1 && i <= objPds.PageCount)
					{
						Pagination.Text += "<a href='message.aspx?page=" + i + "'>[" + i + "]</a>&nbsp;";
					} 
				}

				// The jump-to-last link appears only below the final block. With 37 pages the
				// limit is 30, so page 23 shows [...37] and page 31 does not.
				if (curPage < (objPds.PageCount - objPds.PageCount % 10))
				{
					Pagination.Text += "<a href='message.aspx?page=" + objPds.PageCount + "'>[..." + objPds.PageCount + "]</a>&nbsp;";
				}
				Pagination.Text += "&nbsp;共" + objPds.PageCount + "页";
			}

			// Counts the rows from the first row of this page to the end. For example, 45 entries
			// on page 2 give 45 - 20 = 25.
			Layer = objPds.DataSourceCount - objPds.CurrentPageIndex * objPds.PageSize;

			MessageList.DataSource = objPds;
			MessageList.DataBind();
		}
		
		private void BasicInfo()
		{
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 意见反馈";
			ConfInfo objConfInfo = new ConfInfo();
			objConfInfo.Info();
			// Response.Redirect ends the request here, so the settings object is disposed before
			// the redirect rather than after.
			if (objConfInfo.SysState == "close")
			{
				objConfInfo.Dispose();
				Response.Redirect("error.aspx?error=close");
			}
			Url = objConfInfo.Url;
			Email = objConfInfo.Email;
			Logo = objConfInfo.Logo;
			Banner = objConfInfo.Banner;
			Style = objConfInfo.StyleFilePath;
			objConfInfo.Dispose();

			CopyRight.Visible = true;			
			CopyRightInfo objCopyRightInfo = new CopyRightInfo();
			CopyRight.Text = objCopyRightInfo.CopyRight();
		}
		
		private void MenuLoad()
		{
			NavMenu MyNavMenu;
			// The cache is rebuilt if either entry is missing, because the table and the script
			// are produced together and must stay in step.
			if (Cache["MainMenu"] == null || Cache["PopMenu"] == null)
			{
				MyNavMenu = new NavMenu();
				MyNavMenu.PopMenu();
				Cache["MainMenu"] = MyNavMenu.ds.Tables["MainMenu"];
				Cache["PopMenu"] = MyNavMenu.ChildMenu;
				MyNavMenu.ds.Dispose();
			}
			DataTable dt = (DataTable)Cache["MainMenu"];
			jsSortNav = Cache["PopMenu"].ToString();
			NavMenuList.DataSource = dt.DefaultView;
			NavMenuList.DataBind();
			dt.Dispose();
		}

		private void MessageAddBtn_Click(object sender, System.EventArgs e)
		{
			if (!Page.IsValid) return;
			HtmlTextFormat.TextFormat tf = new HtmlTextFormat.TextFormat();
			// OLE DB binds ? placeholders by position, so the parameters must be added in the same
			// order as the column list.
			strsql = "Insert Into GuestBook (Title,UserName,Content,Email,UserIP) Values";
			strsql = strsql + " (?,?,?,?,?)";
			cmd = new OleDbCommand(strsql, myconn);
			// An empty string is stored whenever the formatter or the server variable yields null.
			cmd.Parameters.Add(new OleDbParameter("Title", tf.InSingleLine(TitleTxt.Text) ?? ""));
			cmd.Parameters.Add(new OleDbParameter("UserName", tf.InSingleLine(UserNameTxt.Text) ?? ""));
			cmd.Parameters.Add(new OleDbParameter("Content", tf.InMultiLine(ContentTxt.Text) ?? ""));
			cmd.Parameters.Add(new OleDbParameter("Email", tf.InSingleLine(EmailTxt.Text) ?? ""));
			cmd.Parameters.Add(new OleDbParameter("UserIP", Request.ServerVariables["REMOTE_ADDR"] ?? ""));
			myconn.Open();
			cmd.ExecuteNonQuery();
			myconn.Close();
			// Redirecting after the insert makes the browser issue a GET, which reloads the list
			// with the new entry.
			Response.Redirect("message.aspx");
		}
	}
}
