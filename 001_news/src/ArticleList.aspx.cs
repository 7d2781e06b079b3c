/*
 * Renders one news class's article list, taking the class from the cid query value. For that class
 * it builds a side menu of related classes, a breadcrumb, a weekly hot list and its non-image
 * articles, paged twenty at a time. Page_Load runs DataLoad only on the first request. DataLoad
 * first fills the shared header fields through BasicInfo and MenuLoad, then runs every query over
 * one Jet connection into one DataSet whose tables pile up as it goes. Format, Showfolder and
 * Fixed are protected helpers that format values for the bound rows.
 */
namespace news {
	using System;
	using System.Configuration;
	using System.Data;
	using System.Data.OleDb;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using HtmlTextFormat;

	/// <summary>
	///		Summary description for ArticleList.
	/// </summary>
	public class ArticleList : System.Web.UI.Page {
		private string strconn,strsql;
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private DataSet ds;
		private OleDbDataReader dr;
		private OleDbCommand cmd;
		/// <summary>
		/// Used by both Format overloads to pass titles through OutString before they are
		/// highlighted.
		/// </summary>
		private HtmlTextFormat.TextFormat TxtFormat = new HtmlTextFormat.TextFormat();
		
		protected string htmlTitle,Url,Email,Logo,Banner,Style,HeadCode,FootCode,ClassName,NoWeekHits,jsSortNav;
		protected Literal Navigation,Pagination,CopyRight;
		protected HyperLink lnkFirst,lnkPrev,lnkNext,lnkLast;
		protected DataList pClassList,cClassList,WeekHitsList,NavMenuList,NewsList;
		
		private void Page_Load(object sender, System.EventArgs e) {
			// Put user code to initialize the page here
			if(!Page.IsPostBack){
				// Postbacks skip loading, so the lists are filled only on the first request.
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
			this.ID = "ArticleList";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		void DataLoad(){
			BasicInfo();
			MenuLoad();
			// MapPath turns the configured value into the physical file path that the Jet provider
			// needs.
			strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn=new OleDbConnection(strconn);
			ds=new DataSet();

			// Hot list: at most ten articles dated within the last seven days, most hits first,
			// with ties going to the highest Articleid. Fill opens and closes the connection
			// itself because it is still closed here.
			strsql="Select Top 10 Articleid,Title,HighLight From Article Where Datediff('D',DateTime,now()) < 7 Order By Hits Desc,Articleid Desc";
			da=new OleDbDataAdapter (strsql, myconn);
			da.Fill(ds,"WeekHits");	
			WeekHitsList.DataSource=ds.Tables["WeekHits"].DefaultView;
			WeekHitsList.DataBind();
			// An empty week leaves the list empty and sets NoWeekHits to a notice the page can
			// show instead.
			if (ds.Tables["WeekHits"].Rows.Count == 0){
				NoWeekHits = "&nbsp;&nbsp;本周没有热门新闻";
			}
			// A missing cid converts to 0. If no class row matches, ClassName stays null and the
			// class menu is not bound.
			strsql="Select * From aClass Where Classid="+Convert.ToInt32(Request.QueryString["cid"]);
			cmd=new OleDbCommand(strsql,myconn);
			// The connection is opened because a DataReader needs an open one. The Fill calls
			// inside the branches then reuse it and leave it open until the Close after the
			// branches.
			myconn.Open();
			dr=cmd.ExecuteReader();
			if(dr.Read()){
				ClassName = dr.GetValue(1).ToString();
				htmlTitle = ClassName + " - " + htmlTitle;
				// Columns 7 to 9 replace the site Banner and the HeadCode and FootCode values only
				// when the class row holds a value. DBNull keeps the earlier value.
				Banner = (dr.GetValue(7) == DBNull.Value)?Banner:dr.GetValue(7).ToString();
				HeadCode = (dr.GetValue(8) == DBNull.Value)?HeadCode:dr.GetValue(8).ToString();
				FootCode = (dr.GetValue(9) == DBNull.Value)?FootCode:dr.GetValue(9).ToString();
				// When column 5 is positive or column 2 is zero, the top list is the classes whose
				// Parentid equals column 2, with the children of cid beneath. Otherwise the menu
				// is built one level higher, from the class whose Classid equals column 2.
				if(Convert.ToInt32(dr.GetValue(5))>0||Convert.ToInt32(dr.GetValue(2))==0){
					strsql="Select Classid,ClassName,Child From aClass Where Parentid="
						+Convert.ToInt32(dr.GetValue(2))+" Order By Orderid";
					// The reader is closed before the adapter runs another command on the same
					// open connection.
					dr.Close();
					da=new OleDbDataAdapter (strsql, myconn);
					da.Fill(ds,"pClass");
					strsql="Select Classid,ClassName,Parentid,Child From aClass Where Parentid="
						+Convert.ToInt32(Request.QueryString["cid"])+" Order By Orderid";
					da=new OleDbDataAdapter (strsql, myconn);	
					da.Fill(ds,"cClass");
					DataColumn parent = ds.Tables["pClass"].Columns["Classid"];
					DataColumn child = ds.Tables["cClass"].Columns["Parentid"];
					// The relation lets each pClass item reach its cClass rows. Add also creates
					// constraints, so it throws if a cClass Parentid has no matching pClass
					// Classid or if pClass Classid values repeat.
					ds.Relations.Add("Relation_cClass", parent, child);
					pClassList.DataSource=ds.Tables["pClass"].DefaultView;
					pClassList.DataBind();		
				}else{
					strsql="Select Classid,ClassName,Parentid From aClass Where Classid="
						+Convert.ToInt32(dr.GetValue(2))+" Order By Orderid";
					dr.Close();
					cmd=new OleDbCommand(strsql,myconn);
					dr=cmd.ExecuteReader();
					// If that higher class is not found, nothing is bound and the menu stays
					// empty.
					if(dr.Read()){
						strsql="Select Classid,ClassName,Child From aClass Where Parentid="
							+Convert.ToInt32(dr.GetValue(2))+" Order By Orderid";
						// Read before the reader closes, since this class's children become the
						// cClass rows under it in the higher-level menu.
						int orderclassid=Convert.ToInt32(dr.GetValue(0));
						dr.Close();
						da=new OleDbDataAdapter (strsql, myconn);
						da.Fill(ds,"pClass");
						strsql="Select Classid,ClassName,Parentid,Child From aClass Where Parentid="
							+orderclassid+" Order By Orderid";
						da=new OleDbDataAdapter (strsql, myconn);	
						da.Fill(ds,"cClass");
						DataColumn parent = ds.Tables["pClass"].Columns["Classid"];
						DataColumn child = ds.Tables["cClass"].Columns["Parentid"];
						ds.Relations.Add("Relation_cClass", parent, child);
						pClassList.DataSource=ds.Tables["pClass"].DefaultView;
						pClassList.DataBind();	
					}
				}
			}
			// Closed here, so the adapter calls below open and close it on their own.
			myconn.Close();			
						
			// All classes are loaded so ShowClass can follow parent links in memory without
			// further queries.
			strsql="Select Classid,ClassName,Parentid From aClass Order By Orderid";
			da=new OleDbDataAdapter (strsql, myconn);
			da.Fill(ds,"aClass");
			// ShowClass prepends one link per ancestor, and the next line appends the current
			// class as plain text. For class 5 under class 2, whose Parentid 0 matches no row, the
			// result is →link(2) →name(5).
			ShowClass(Convert.ToInt32(Request.QueryString["cid"]));
			Navigation.Text += "&nbsp;→&nbsp;"+ClassName;

			// Only this class's articles with ImgNews 0, ordered by SortTop ascending, then newest
			// Articleid first. The whole result is loaded and PagedDataSource slices it in memory.
			strsql="Select Articleid,Title,Summary,SortTop,DateTime,HighLight,Hits From Article Where Classid="+Convert.ToInt32(Request.QueryString["cid"])+" And ImgNews=0 Order By SortTop,Articleid Desc";
			da=new OleDbDataAdapter (strsql, myconn);
			da.Fill(ds,"Article");	
			PagedDataSource pg=new PagedDataSource(); 
			pg.DataSource=ds.Tables["Article"].DefaultView; 
			pg.AllowPaging=true; 
			pg.PageSize=20; 
			int CurPage;
			// A missing, zero or negative page value means page 1, and First and Prev are given no
			// target.
			if (Convert.ToInt32(Request.QueryString["page"]) <= 1){
				CurPage = 1;
			}else{
				CurPage = Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl = "newslist.aspx?cid="+Request.QueryString["cid"]+"&page=1";
				lnkPrev.NavigateUrl = "newslist.aspx?cid="+Request.QueryString["cid"]+"&page="+(CurPage-1);
			}
			// A page past the end is clamped to the last page, and Next and Last are given no
			// target. With 45 articles PageCount is 3, so page=7 shows page 3.
			if (CurPage >= pg.PageCount){
				pg.CurrentPageIndex = pg.PageCount - 1;
				CurPage = pg.PageCount;
			}else{
				lnkNext.NavigateUrl = "newslist.aspx?cid="+Request.QueryString["cid"]+"&page="+(CurPage+1);
				lnkLast.NavigateUrl = "newslist.aspx?cid="+Request.QueryString["cid"]+"&page="+pg.PageCount;
			}
			// PagedDataSource pages are zero-based while CurPage is one-based.
			pg.CurrentPageIndex = CurPage - 1;

			if(pg.PageCount>1){
				// Shown once CurPage is 10 or more, which is when the window below starts at 10 or
				// higher.
				if(CurPage>9)
					Pagination.Text="<a href='newslist.aspx?cid="+Convert.ToInt32(Request.QueryString["cid"])+"&page=1'>[1...]</a>&nbsp;";
				// Ten numbers starting at the multiple of ten at or below CurPage: page 13 gives
				// 10 to 19, and page 7 gives 0 to 9 with 0 skipped. Numbers above PageCount are
				// skipped, and the current page is grey with no link.
				for(int i=(CurPage/10)*10;i<(CurPage/10)*10+10;i++){
					if(i==CurPage){
						Pagination.Text+="<font color=gray>["+i+"]</font>&nbsp;";

					}
					else if(i>=1 && i<=pg.PageCount){
						Pagination.Text+="<a href='newslist.aspx?cid="+Convert.ToInt32(Request.QueryString["cid"])+"&page="+i+"'>["+i+"]</a>&nbsp;";
					}
				}
				// A jump to the last page appears only while CurPage is below PageCount rounded
				// down to a multiple of ten. With 25 pages, that means pages 1 to 19.
				if(CurPage<(pg.PageCount-pg.PageCount%10))
					Pagination.Text+="<a href='newslist.aspx?cid="+Convert.ToInt32(Request.QueryString["cid"])+"&page="+pg.PageCount+"'>[..."+pg.PageCount+"]</a>&nbsp;";
				Pagination.Text+="&nbsp;共"+pg.PageCount+"页";
			}
			
			NewsList.DataSource=pg ; 
			NewsList.DataBind(); 
			ds.Dispose();
			Dispose();
		}

		void BasicInfo(){
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"];
			ConfInfo ci=new ConfInfo();
			ci.Info();
			// A closed site ends the request, since Response.Redirect aborts the rest of the page,
			// so ci is disposed before it.
			if(ci.SysState == "close"){
				ci.Dispose();
				Response.Redirect("error.aspx?error=close");
			}
			Url = ci.Url;
			Email = ci.Email;
			Logo = ci.Logo;
			// This is the site default Banner, which DataLoad may later replace with the class's
			// own.
			Banner = ci.Banner;
			Style = ci.StyleFilePath;
			ci.Dispose();
			CopyRight.Visible = true;
			CopyRightInfo cr=new CopyRightInfo();
			CopyRight.Text=cr.CopyRight();
		}
		
		void MenuLoad(){		
			// The main-menu table and the PopMenu value are cached together and rebuilt when
			// either entry is missing, so later requests skip building NavMenu.
			if(Cache["MainMenu"]==null||Cache["PopMenu"]==null){
				NavMenu nm=new NavMenu();
				nm.PopMenu();
				Cache["MainMenu"]=nm.ds.Tables["MainMenu"];
				Cache["PopMenu"]=nm.ChildMenu;
				nm.ds.Dispose();
			}
			DataTable dt=(DataTable)Cache["MainMenu"];	
			jsSortNav=Cache["PopMenu"].ToString();	
			NavMenuList.DataSource=dt.DefaultView;
			NavMenuList.DataBind();
			dt.Dispose();			
		}
		
		/// <summary>
		/// Walks up from cid. For each row whose Classid matches, it prepends a link unless that
		/// row is the requested class, then recurses on its Parentid. The walk stops when no row
		/// has the given Classid, which leaves the outermost ancestor first in Navigation.
		/// </summary>
		void ShowClass(int cid){
			for(int i=0;i < ds.Tables["aClass"].Rows.Count;i++){
				if(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]) == cid){
					if(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"]) != Convert.ToInt32(Request.QueryString["cid"])){
						Navigation.Text = "&nbsp;&rarr;&nbsp;<a href=newslist.aspx?cid="+ds.Tables["aClass"].Rows[i]["Classid"]+">"+ds.Tables["aClass"].Rows[i]["ClassName"]+"</a>"+Navigation.Text;
					}
					ShowClass(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"]));
				}
			}
		}

		/// <summary>
		/// Title for a bound row. It is passed through OutString with x, wrapped in red when hl is
		/// set, and given an image when dt is less than a day old: new1 under one hour, new2 under
		/// twelve hours, otherwise new3. An article 5 hours old ends with new2.gif.
		/// </summary>
		protected string Format(string instr,int x,DateTime dt,bool hl){
			TimeSpan ts = System.DateTime.Now - dt;
			instr = TxtFormat.OutString(instr,x,true);
			if(hl == true){
				instr = "<FONT Color=red>" + instr + "</FONT>";
			}
			if(ts.Days < 1){
				if(ts.Hours == 0){
					instr = instr + "<img src='images/new1.gif' align='absmiddle' border='0'>";
				}else if(ts.Hours < 12){
					instr = instr + "<img src='images/new2.gif' align='absmiddle' border='0'>";
				}else{
					instr = instr + "<img src='images/new3.gif' align='absmiddle' border='0'>";
				}
			}
			return (instr);
		}
		
		/// <summary>
		/// Same as the other overload but with no age image.
		/// </summary>
		protected string Format(string instr,int x,bool hl){
			instr = TxtFormat.OutString(instr,x,true);
			if(hl == true){
				instr = "<FONT Color=red>" + instr + "</FONT>";
			}
			return (instr);
		}

		/// <summary>
		/// Returns the open-folder image only for the class whose id matches cid in the query
		/// string, so the current class stands out in the menu.
		/// </summary>
		protected string Showfolder(int cid){
			if(cid==Convert.ToInt32(Request.QueryString["cid"])){
				return "images/folder_open.gif";
			}else{
				return "images/folder_close.gif";
			}
		}

		protected string Fixed(bool top){
			if(top){
				return "fixed";
			}else{
				return "";
			}
		}
	}
}
