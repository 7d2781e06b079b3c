/*
 * Builds the hot-news page. Site settings and the cached navigation menu load first. One Jet
 * connection then fills a single DataSet with today's and this week's most-hit articles and, for
 * every top-level class, its most-hit articles. Each table is bound to a DataList on the first
 * request only. The Format helpers turn a title into display HTML.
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
	/// 热门新闻
	/// </summary>
	public class hot : System.Web.UI.Page
	{
		TextFormat TxtFormat=new TextFormat();
		protected DataList HitsList;
		protected DataList WeekHitsList;
		protected DataList ClassList;
		protected DataList NavMenuList;
		protected Literal CopyRight;
		private string strconn;
		private string strsql;
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private DataSet ds;
		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		protected string NoHits;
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

			//热门新闻
			strsql = "Select Top 10 Articleid,Title,DateTime,HighLight From Article Where Datediff('D',DateTime,now()) < 1 Order By Hits Desc,Articleid Desc";
			// Datediff('D',DateTime,now()) < 1 keeps only articles dated today by calendar day;
			// articles with equal Hits are ordered by the higher Articleid first.
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds, "Hits");
			HitsList.DataSource = ds.Tables["Hits"].DefaultView;
			HitsList.DataBind();
			//判断是否有新闻
			if (ds.Tables["Hits"].Rows.Count == 0) NoHits = "&nbsp;&nbsp;今日暂时没有新闻";

			//周热门新闻
			strsql = "Select Top 10 Articleid,Title,DateTime,HighLight From Article Where Datediff('D',DateTime,now()) < 7 Order By Hits Desc,Articleid Desc";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds, "WeekHits");
			WeekHitsList.DataSource = ds.Tables["WeekHits"].DefaultView;
			WeekHitsList.DataBind();
			//判断是否有新闻
			if (ds.Tables["WeekHits"].Rows.Count == 0) NoWeekHits = "&nbsp;&nbsp;本周没有热门新闻";

			//热点新闻
			strsql = "Select * From aClass Where Depth=0 Order By Orderid";
			da = new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds, "Class");

			// i first serves as row index 0 to read the first class id, then is reused to hold
			// each later class id while the query string grows.
			int i=0;
			if (ds.Tables["Class"].Rows.Count > 0)
			{
				// Each class adds its own Top 10 through Union All. With classes 3, 7 and 9 the
				// SQL is one select for class 3 followed by two parenthesised selects for 7 and 9,
				// so every class's most-hit articles land in one Article table.
				strsql = "Select Top 10 Articleid,Classid,Title,DateTime,HighLight,Hits,RemarkNum From Article Where Classid="+(int)ds.Tables["Class"].Rows[i]["Classid"]+" Order By Hits Desc";
				if (ds.Tables["Class"].Rows.Count > 1)
				{
					for (int n=1;n<ds.Tables["Class"].Rows.Count;n++)
					{
						i = (int)ds.Tables["Class"].Rows[n]["Classid"];
						strsql += " Union All (Select Top 10 Articleid,Classid,Title,DateTime,HighLight,Hits,RemarkNum From Article Where Classid="+i+" Order By Hits Desc)";					
					}
				}
				da = new OleDbDataAdapter(strsql,myconn);
				da.Fill(ds, "Article");
				//关系
				DataColumn pColumn = ds.Tables["Class"].Columns["Classid"];
				DataColumn cColumn = ds.Tables["Article"].Columns["Classid"];
				// The relation lets each class row reach its own article rows as child rows. The
				// article query only uses ids taken from the Class table, so every article Classid
				// has a parent row and the relation's constraint can be added.
				ds.Relations.Add("Relation_Article", pColumn, cColumn);
				ClassList.DataSource = ds.Tables["Class"].DefaultView;
				ClassList.DataBind();
            }
			ds.Dispose();
			Dispose();
		}

		private void BasicInfo()
		{
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 热点新闻";
			ConfInfo BasicInfo = new ConfInfo();
			BasicInfo.Info();
            //判断系统是否关闭
			if (BasicInfo.SysState=="close")
			{
				BasicInfo.Dispose();
				// Redirect ends the response, so when the system is closed nothing after this
				// runs.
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
            // The menu table and the pop-up menu script are built once and shared through the
            // application cache across requests. Both are rebuilt together whenever either entry
            // is missing, so they stay in step.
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

		/// <summary>
		/// Shortens the title through OutString with length x and wraps it in red when hl is true.
		/// Items less than a full day old get a "new" icon chosen by whole hours of age: under one
		/// hour gives new1, 1 to 11 hours gives new2, and 12 to 23 hours gives new3. For example,
		/// an item posted 5h30m ago has Hours 5 and gets new2.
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
		/// Applies the same shortening and highlighting as the dated overload, but adds no age
		/// icon.
		/// </summary>
		protected string Format(string instr, int x, bool hl)
		{
			instr = TxtFormat.OutString(instr,x,true);//输出字符串
			if (hl) instr = "<FONT Color=red>" + instr + "</FONT>";
			return instr;
		}

	}
}
