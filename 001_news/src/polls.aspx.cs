/*
 * Lists every poll with its total vote count, twenty per page. DataLoad reads the polls and
 * replaces each poll's VoteNum text, which holds one count per line, with the sum of those counts.
 * It then binds the current page to PollGrid while building the numbered page links. Page_Load
 * runs it only on the first request, after BasicInfo sets the header fields.
 */
namespace news {
	using System;
	using System.Configuration;
	using System.Data;
	using System.Data.OleDb;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		Summary description for polls.
	/// </summary>
	public class polls : System.Web.UI.Page {
		private string strconn,strsql;
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private DataSet ds;
		
		protected HyperLink lnkFirst,lnkPrev,lnkNext,lnkLast;
		protected Literal Pagination,CopyRight;
		protected string htmlTitle,Url,Email,Logo,Banner,Style;
		protected DataGrid PollGrid;

		private void Page_Load(object sender, System.EventArgs e) {
			// Put user code to initialize the page here
			if(!Page.IsPostBack){
				DataLoad();
			}
		}
		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		void DataLoad(){
			BasicInfo();
			strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn=new OleDbConnection(strconn);
			ds=new DataSet();
			strsql="Select Voteid,VoteTitle,VoteNum From aPoll Order By Voteid";
			da=new OleDbDataAdapter (strsql, myconn);
			da.Fill(ds,"aPoll");
			for(int i=0;i < ds.Tables["aPoll"].Rows.Count;i++){
				int VoteNum = 0;
				// Each line of VoteNum is one option's count, so 3, 5 and 2 on separate lines sum
				// to 10. Every line must parse as an integer: an empty value or a trailing newline
				// leaves an empty piece, and Convert.ToInt32 throws FormatException.
				String[] arr=ds.Tables["aPoll"].Rows[i]["VoteNum"].ToString().Split('\n');
				foreach(String str in arr){
					VoteNum += Convert.ToInt32(str);
				}
				// The sum overwrites VoteNum only in the DataSet, so the grid shows totals while
				// the database keeps the per-option lines.
				ds.Tables["aPoll"].Rows[i]["VoteNum"] = VoteNum;
			}
			PagedDataSource pg=new PagedDataSource(); 
			pg.DataSource=ds.Tables["aPoll"].DefaultView; 
			pg.AllowPaging=true; 
			pg.PageSize=20; 
			int CurPage;
			// Same paging as the article list, with links back to polls.aspx. A missing or
			// non-positive page means page 1, and a page past the end is clamped to the last.
			if (Convert.ToInt32(Request.QueryString["page"]) <= 1){
				CurPage = 1;
			}else{
				CurPage = Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl = "polls.aspx?page=1";
				lnkPrev.NavigateUrl = "polls.aspx?page="+(CurPage-1);
			}
			if (CurPage >= pg.PageCount){
				pg.CurrentPageIndex = pg.PageCount - 1;
				CurPage = pg.PageCount;
			}else{
				lnkNext.NavigateUrl = "polls.aspx?page="+(CurPage+1);
				lnkLast.NavigateUrl = "polls.aspx?page="+pg.PageCount;
			}
			// PagedDataSource pages are zero-based while CurPage is one-based.
			pg.CurrentPageIndex = CurPage - 1;
			if(pg.PageCount>1){
				if(CurPage>9)
					Pagination.Text+="<a href='polls.aspx?page=1'>[1...]</a>&nbsp;";
				// Ten page numbers from the multiple of ten at or below CurPage. Page 23 of 30
				// shows 20 to 29 and, since 23 is below 30, also a [...30] link.
				for(int i=(CurPage/10)*10;i<(CurPage/10)*10+10;i++){
					if(i==CurPage){
						Pagination.Text+="<font color=gray>["+i+"]</font>&nbsp;";
					}else if(i>=1 && i<=pg.PageCount){
						Pagination.Text+="<a href='polls.aspx?page="+i+"'>["+i+"]</a>&nbsp;";
					}
				}
				if(CurPage<(pg.PageCount-pg.PageCount%10))
					Pagination.Text+="<a href='polls.aspx?page="+pg.PageCount+"'>[..."+pg.PageCount+"]</a>&nbsp;";
				Pagination.Text+="&nbsp;共"+pg.PageCount+"页";
			}
			PollGrid.DataSource=pg ; 
			PollGrid.DataBind(); 
			ds.Dispose();
			Dispose();
		}

		void BasicInfo(){
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 网站调查";
			ConfInfo ci=new ConfInfo();
			ci.Info();
			// The redirect aborts the request, so ci is disposed before it.
			if(ci.SysState == "close"){
				ci.Dispose();
				Response.Redirect("error.aspx?error=close");
			}
			Url = ci.Url;
			Email = ci.Email;
			Logo = ci.Logo;
			Banner = ci.Banner;
			Style = ci.StyleFilePath;
			ci.Dispose();
			CopyRight.Visible = true;
			CopyRightInfo cr=new CopyRightInfo();
			CopyRight.Text=cr.CopyRight();
		}
	}
}
