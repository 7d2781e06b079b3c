/*
 * Lists the image news of one class, chosen by the cid query value, twenty per page. After the
 * site settings and cached menu load, one connection fills a DataSet in several steps. It loads
 * the week's most-hit articles, the class row itself, a two-level class tree around that class,
 * all classes for the breadcrumb, and the class's image articles. A PagedDataSource then cuts the
 * article table down to the requested page. The first/prev/next/last links and a numbered strip of
 * page links are built from the page query value.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Data.OleDb;
using HtmlTextFormat;

namespace news
{
	/// <summary>
	/// 新闻列表  - 图文方式显示
	/// </summary>
	public class imgnewslist : System.Web.UI.Page
	{
		TextFormat TxtFormat=new TextFormat();
		protected Literal Navigation;
		protected DataList pClassList;
		protected DataList WeekHitsList;
		protected DataList NewsList;
		protected HyperLink lnkFirst;
		protected HyperLink lnkPrev;
		protected HyperLink lnkNext;
		protected HyperLink lnkLast;
		protected Literal Pagination;
		protected DataList NavMenuList;
		protected Literal CopyRight;
		private string strconn;
		private string strsql;
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private DataSet ds;
		private OleDbDataReader dr;
		private OleDbCommand cmd;
		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		protected string HeadCode;
		protected string FootCode;
		protected string ClassName;
		protected string NoWeekHits;
		protected string jsSortNav;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack) DataLoad();
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void DataLoad()
		{
			BasicInfo();//基本信息
			MenuLoad();//菜单

			strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn = new OleDbConnection(strconn);
			ds = new DataSet();

			//周热点新闻
			strsql = "Select Top 10 Articleid,Title,HighLight From Article Where Datediff('D',DateTime,now()) < 7 Order By Hits Desc,Articleid Desc";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds, "WeekHits");
			WeekHitsList.DataSource = ds.Tables["WeekHits"].DefaultView;
			WeekHitsList.DataBind();
			//判断是否有新闻
			if (ds.Tables["WeekHits"].Rows.Count == 0) NoWeekHits = "&nbsp;&nbsp;本周没有热门新闻";

			//分类标题
			strsql = "Select * From aClass Where Classid=" + Convert.ToInt32(Request.QueryString["cid"]);
			// cid is converted to an integer before it is put into the SQL. A missing cid becomes
			// 0, and a non-numeric one makes Convert.ToInt32 throw.
			cmd = new OleDbCommand(strsql,myconn);
			// The reader needs a connection opened by hand, unlike the adapters, which open and
			// close a closed connection themselves.
			myconn.Open(); 
			dr=cmd.ExecuteReader(); 
			//取分类信息并写入
			if (dr.Read())
			{
				// Columns are read by position from Select *, so this code depends on the aClass
				// column order. Index 1 is shown as the class name, and indexes 7, 8 and 9 replace
				// the banner, head and foot HTML when they are not null; a null keeps the earlier
				// value.
				ClassName = dr.GetValue(1).ToString();//类名称
				htmlTitle = ClassName + " - " + htmlTitle;//类名称+页标题
				//若分类有 Banner 则替换主 Banner
				Banner = (dr.GetValue(7)==System.DBNull.Value) ? Banner : dr.GetValue(7).ToString();
				//头定义用Html代码
				HeadCode = (dr.GetValue(8)==System.DBNull.Value) ? HeadCode : dr.GetValue(8).ToString();
				//尾定义用Html代码
				FootCode = (dr.GetValue(9)==System.DBNull.Value) ? FootCode : dr.GetValue(9).ToString();

				//读取分类信息
				if ((Convert.ToInt32(dr.GetValue(5))>0)||(Convert.ToInt32(dr.GetValue(2))==0))
				{
					//是子栏目
					strsql="Select Classid,ClassName,Child From aClass Where Parentid=" + Convert.ToInt32(dr.GetValue(2))+" Order By Orderid";
					// The reader must be closed before the adapter runs another command on the
					// same connection.
					dr.Close();
					da = new OleDbDataAdapter(strsql,myconn);
					da.Fill(ds, "pClass");
					// In this branch pClass holds the classes whose parent is the current row's
					// index-2 value, and cClass holds the children of the requested class.
					strsql="Select Classid,ClassName,Parentid,Child From aClass Where Parentid=" + Convert.ToInt32(Request.QueryString["cid"])+" Order By Orderid";
					da = new OleDbDataAdapter(strsql,myconn);
					da.Fill(ds, "cClass");
					//关系
					DataColumn pColumn = ds.Tables["pClass"].Columns["Classid"];
					DataColumn cColumn = ds.Tables["cClass"].Columns["Parentid"];
					// Adding the relation also adds a constraint, so every cClass Parentid must
					// appear among the pClass Classid values or Add throws.
					ds.Relations.Add("Relation_cClass", pColumn, cColumn);
					pClassList.DataSource = ds.Tables["pClass"].DefaultView;
					pClassList.DataBind();
				}
				else
				{
					//是主栏目
					strsql="Select Classid,ClassName,Parentid From aClass Where Classid=" + Convert.ToInt32(dr.GetValue(2)) + " Order By Orderid";
					dr.Close();
					cmd = new OleDbCommand(strsql,myconn);
					dr=cmd.ExecuteReader(); 
					if (dr.Read())
					{
						strsql="Select Classid,ClassName,Child From aClass Where Parentid=" + Convert.ToInt32(dr.GetValue(2))+" Order By Orderid";
						// PID is the Classid of the class found through the index-2 value. pClass
						// gets the rows sharing that class's Parentid, meaning the class and its
						// siblings, and cClass gets that class's children, which the relation
						// nests under it.
						int PID = Convert.ToInt32(dr.GetValue(0));
						dr.Close();
						da = new OleDbDataAdapter(strsql,myconn);
						da.Fill(ds, "pClass");
						strsql="Select Classid,ClassName,Parentid,Child From aClass Where Parentid=" + PID + " Order By Orderid";
						da = new OleDbDataAdapter(strsql,myconn);
						da.Fill(ds, "cClass");
						//关系
						DataColumn pColumn = ds.Tables["pClass"].Columns["Classid"];
						DataColumn cColumn = ds.Tables["cClass"].Columns["Parentid"];
						ds.Relations.Add("Relation_cClass", pColumn, cColumn);
						pClassList.DataSource = ds.Tables["pClass"].DefaultView;
						pClassList.DataBind();
					}
				}
			}
			// Closed here because everything after this point uses adapters only.
			myconn.Close();
			//左侧分类
			strsql = "Select Classid,ClassName,Parentid From aClass Order By Orderid";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds, "aClass");
			// ShowClass builds the linked path of parent classes, and the requested class's name
			// is then appended without a link.
			ShowClass(Convert.ToInt32(Request.QueryString["cid"]));
			Navigation.Text += "&nbsp;→&nbsp;" + ClassName;

			//新闻数据列表
			strsql = "Select Articleid,Title,Summary,TitleImg,SortTop,DateTime,HighLight,Hits From Article Where Classid=" + Convert.ToInt32(Request.QueryString["cid"]) + " And ImgNews=1 Order By SortTop,Articleid Desc";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds, "Article");

			PagedDataSource objPds = new PagedDataSource();
			objPds.DataSource = ds.Tables["Article"].DefaultView;
			objPds.AllowPaging = true;
			objPds.PageSize = 20;
			// A page value of 1 or less, including a missing one that Convert.ToInt32 turns into
			// 0, means page 1 and leaves the first and previous links without a URL.
			int CurPage;
			//页面判断
			if (Convert.ToInt32(Request.QueryString["page"])<=1) 
				CurPage = 1;//页码从小于1时进入第1页
			else
			{   
				CurPage = Convert.ToInt32(Request.QueryString["page"]);
				lnkFirst.NavigateUrl = "imgnewslist.aspx?cid="+Request.QueryString["cid"]+"&page=1";
				lnkPrev.NavigateUrl = "imgnewslist.aspx?cid="+Request.QueryString["cid"]+"&page="+(CurPage-1);
			}
			// On or past the last page, CurPage is clamped to PageCount and the next and last
			// links stay empty. For example, page=9 with 45 articles (3 pages of 20) shows page 3.
			if (CurPage >= objPds.PageCount) 
			{
				//页码大于总页数时，进入最后页
				objPds.CurrentPageIndex = objPds.PageCount -1;
				CurPage = objPds.PageCount;
			}
			else
			{
				lnkNext.NavigateUrl = "imgnewslist.aspx?cid="+Request.QueryString["cid"]+"&page="+(CurPage+1);   
				lnkLast.NavigateUrl = "imgnewslist.aspx?cid="+Request.QueryString["cid"]+"&page="+objPds.PageCount;   
			}
			// This assignment decides the page shown, turning the one-based CurPage into the
			// zero-based index.
			objPds.CurrentPageIndex = CurPage-1;
			//页面集作成
			if (objPds.PageCount > 1)
			{
				// The strip shows the block of ten numbers that holds CurPage, starting at
				// CurPage/10*10. For CurPage 23 and 35 pages it offers 20 to 29 with 23 greyed
				// out. A [1...] link comes first because 23 is over 9, and a [...35] link comes
				// last because 23 is below 35 - 35%10 = 30. In the first block, i = 0 is dropped
				// by the i>=1 test.
				if (CurPage > 9) Pagination.Text = "<a href='imgnewslist.aspx?cid="+Request.QueryString["cid"]+"&page=1'>[1...]</a>&nbsp;";
				for(int i=(CurPage/10*10);i<CurPage/10*10+10;i++)
				{    
					if (i==CurPage)
						Pagination.Text += "<font color=gray>[" + i + "]</font>&nbsp;";
					else if ((i>=1) && (i<=objPds.PageCount))
						Pagination.Text += "<a href='imgnewslist.aspx?cid="+Request.QueryString["cid"]+"&page=" + i + "'>[" + i + "]</a>&nbsp;";    
				}
				if (CurPage<(objPds.PageCount - objPds.PageCount%10))
					Pagination.Text += "<a href='imgnewslist.aspx?cid="+Request.QueryString["cid"]+"&page=" + objPds.PageCount + "'>[..." + objPds.PageCount + "]</a>&nbsp;";    
				Pagination.Text += "&nbsp;共" + objPds.PageCount + "页";
			}
			// The DataList binds to the paged source, so it only receives the rows of the current
			// page.
			NewsList.DataSource = objPds;
			NewsList.DataBind();
			ds.Dispose();
			Dispose();
		}

		private void BasicInfo()
		{
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"];
			ConfInfo BasicInfo = new ConfInfo();
			BasicInfo.Info();
            //判断系统是否关闭
			if (BasicInfo.SysState=="close")
			{
				BasicInfo.Dispose();
				Response.Redirect("error.aspx?error=close");
			}
			Url = BasicInfo.Url;
			Email = BasicInfo.Email;
			Logo = BasicInfo.Logo;
			Banner = BasicInfo.Banner;
			Style = BasicInfo.StyleFilePath;
			BasicInfo.Dispose();

			//显示新闻版权
			CopyRight.Visible = true;
			CopyRightInfo CopyRightInfo = new CopyRightInfo();
			CopyRight.Text = CopyRightInfo.CopyRight();
		}

		private void MenuLoad()
		{
            if (Cache["MainMenu"] == null || Cache["PopMenu"] == null)
            {
				NavMenu NavMenu = new NavMenu();
				NavMenu.PopMenu();
                //加入缓存
				Cache["MainMenu"] = NavMenu.ds.Tables["MainMenu"];
				Cache["PopMenu"] = NavMenu.ChildMenu;
                NavMenu.ds.Dispose();
			}
            DataTable dt = (DataTable)Cache["MainMenu"];
            jsSortNav = Cache["PopMenu"].ToString();
            NavMenuList.DataSource = dt.DefaultView;
            NavMenuList.DataBind();
            dt.Dispose();
        }

		//分类导航路径生成
		private void ShowClass(int cid)
		{
			// Walks up the class tree by recursion. For the row whose Classid equals cid, it
			// prepends a link to that class, except when it is the requested class, then calls
			// itself with that row's Parentid. The walk stops when a parent id matches no row. For
			// example, class 12 under 4 under 0 yields one link to class 4 ahead of the requested
			// name.
			for (int i = 0; i < ds.Tables["aClass"].Rows.Count; i++)
			{
				if (Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"])==cid)
				{
					if (Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Classid"])!=Convert.ToInt32(Request.QueryString["cid"])) 
						Navigation.Text = "&nbsp;&rarr;&nbsp;<a href=newslist.aspx?cid=" + ds.Tables["aClass"].Rows[i]["Classid"] + ">" + ds.Tables["aClass"].Rows[i]["ClassName"] + "</a>" + Navigation.Text;
					ShowClass(Convert.ToInt32(ds.Tables["aClass"].Rows[i]["Parentid"]));
				}
			}
		}

		/// <summary>
		/// A title is shortened through OutString to x and turned red when hl is true. An item
		/// under a day old gets new1 under one hour, new2 under twelve hours, and new3 otherwise.
		/// </summary>
		protected string Format(string instr, int x, DateTime dt, bool hl)
		{
			//输出限制字节
			TimeSpan ts = DateTime.Now - dt;
			instr = TxtFormat.OutString(instr,x,true);//输出字符串
			if (hl) instr = "<FONT Color=red>"+instr+"</FONT>";
			//判断是否是最新新闻
			if (ts.Days < 1)
			{
				if (ts.Hours == 0) instr += "<img src='images/new1.gif' align='absmiddle' border='0'>"; 
				else if (ts.Hours < 12) instr += "<img src='images/new2.gif' align='absmiddle' border='0'>"; 
				else instr += "<img src='images/new3.gif' align='absmiddle' border='0'>"; 
			}
			return instr;
		}

		/// <summary>
		/// Shortens and highlights the title like the dated overload, without the age icon.
		/// </summary>
		protected string Format(string instr, int x, bool hl)
		{
			instr = TxtFormat.OutString(instr,x,true);//输出字符串
			if (hl) instr = "<FONT Color=red>" + instr + "</FONT>";
			return instr;
		}

		/// <summary>
		/// Only the class named in the query string gets the open-folder icon, so the class tree
		/// marks where the visitor is.
		/// </summary>
		protected string Showfolder(int cid) 
		{
			if (cid == Convert.ToInt32(Request.QueryString["cid"])) return "images/folder_open.gif";
			else return "images/folder_close.gif";
		}

		protected string Fixed(bool top)
		{
			if (top) return "fixed";
			else return "";
		}

	}
}
