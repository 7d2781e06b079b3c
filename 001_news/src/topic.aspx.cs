/*
 * Renders a news-topics page by reading site settings and a cached navigation menu, then querying
 * an Access database through OLE DB. It loads the week's ten most-hit articles and all topics,
 * then fetches every topic's articles with one combined query and links them to their topics
 * inside one DataSet. Topics are paged twenty at a time with first, previous, next and last links
 * and a numbered page bar. Page_Load calls DataLoad only on the first request, and DataLoad runs
 * BasicInfo and MenuLoad before any query. The Format overloads shorten titles and add highlight
 * and new-item markup.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;  //读取Web.config中设置连接参数
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using HtmlTextFormat;
 
namespace news
{
	/// <summary>
	///	topic 的摘要说明。
	/// </summary>
	public class topic : System.Web.UI.Page
	{
		
		/// <summary>
		/// Shared by every query step in DataLoad; strsql and da are reassigned for each query, so
		/// each Fill must finish before the next statement is built.
		/// </summary>
		string strconn, strsql;	//定义字符串 存放数据库连接特征及SQL语句
		OleDbConnection myconn;	//定义 数据库连接
		OleDbDataAdapter da;		//定义 数据适配器
		DataSet ds;				//定义 数据集对象
        
		//定义统一的html页面标题
        protected string htmlTitle;

        /* ---------------------------------------------------------- */
        /// <summary>
        /// 后台代码，不要修改以下信息
        /// </summary>	
        /* ---------------------------------------------------------- */
        //定义全局变量
        protected string Url, Email, Logo, Banner, Style, ClassName, NoWeekHits;

        //定义输出新闻的结构
        protected struct ShowNewNews
        {
            public bool New1;
            public bool New2;
            public bool New3;
        }
        protected ShowNewNews ShowNew;

        //页面控件
        protected DataList WeekHitsList;
        protected DataList TopicList;
        protected HyperLink lnkFirst;
        protected HyperLink lnkPrev;
        protected HyperLink lnkNext;
        protected HyperLink lnkLast;
        protected Literal Pagination;
        protected DataList NavMenuList;

        //定义版权信息
        TextFormat TxtFormat = new TextFormat();
        protected Literal CopyRight;

        //导航条变量
        protected string jsSortNav;
        /* ---------------------------------------------------------- */

        private void Page_Load(object sender, System.EventArgs e)
		{
			// On postback nothing is queried or rebound.
			if(!this.Page.IsPostBack)
			{	DataLoad();
				
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		

		private void DataLoad()
		{
			// BasicInfo goes first so that a closed system redirects before any database work is
			// done.
			BasicInfo();				//调用过程 BasicInfo
            MenuLoad();                 //调用过程 MenuLoad

			//初始化连接字符串
			strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);

			//创建新的对象myconn，为其提供连接字符串信息
			myconn = new OleDbConnection(strconn);

			//创建一个新的对象ds
			ds = new DataSet();

			// 生成SQL语句，提取排序以后的数据表
			strsql="Select Top 10 * From Article Where Datediff('D',DateTime,now()) < 7 Order By Hits Desc,Articleid Desc";
			// Datediff on days keeps articles dated less than seven calendar days back; ties in
			// Hits go to the newer Articleid.
			da=new OleDbDataAdapter(strsql,myconn);		
			da.Fill(ds,"WeekHits");

			WeekHitsList.DataSource = ds.Tables["WeekHits"].DefaultView;
			WeekHitsList.DataBind();
			// NoWeekHits is set only when the week has no rows and stays null otherwise.
			if(ds.Tables["WeekHits"].Rows.Count == 0)
			{	
				NoWeekHits = "&nbsp;&nbsp;本周没有热门新闻";
			}

			//生成SQL语句,提取指定列字段中的数据
			strsql = "Select Topicid,Topic,DateTime From aTopic Order By Topicid";
			da = new OleDbDataAdapter(strsql, myconn);

			// 从数据表中检索数据并填充到DataSet对象中
			da.Fill(ds, "Topic");

			// n first serves as row index 0 for the first topic, then is reused to hold each later
			// topic's id.
			int n = 0;
					
			//定义一个表 存放 新闻信息
			if(ds.Tables["Topic"].Rows.Count > 0)
			{
				// The first topic starts the statement and each further topic appends a Union All
				// part, so topics 3, 5 and 8 give one select plus two unions. With no topics the
				// whole block is skipped and TopicList is never bound.
				strsql = "Select Articleid,Title,DateTime,HighLight,Topicid From Article Where Topicid="
					+ System.Convert.ToInt32(ds.Tables["Topic"].Rows[n]["Topicid"])
					+ " Order By Articleid Desc";
				if(ds.Tables["Topic"].Rows.Count > 1)
				{
					for(int i = 1; i < ds.Tables["Topic"].Rows.Count; i++)
					{	
						n = (Int32) ds.Tables["Topic"].Rows[i]["Topicid"];
						strsql = strsql + " Union All (Select Articleid,Title,DateTime,HighLight,Topicid From Article Where Topicid="
							+ n
							+ " Order By Articleid Desc)";
					}
				}
				
				//生成SQL语句,提取指定列字段中的数据
				da = new OleDbDataAdapter(strsql, myconn);

				// 从数据表中检索数据并填充到DataSet对象中
				da.Fill(ds, "Article");
			
				// Adding the relation by default also adds a unique constraint on Topic.Topicid
				// and a foreign key on Article.Topicid, so a duplicate topic id would throw here.
				DataColumn parent = ds.Tables["Topic"].Columns["Topicid"];
				DataColumn child = ds.Tables["Article"].Columns["Topicid"];
			
				//定义了Relation对象，来表示两个表对应列之间的关系，两个表之间建立了主从关系。
				//这种关系和数据库中的一对多关系类似。
				ds.Relations.Add("Relation_Article", parent, child);


				//-------------------------------------------------
				//
				// 后台页面分页代码
				//
				//-------------------------------------------------
				//创建PagedDataSource实例
				PagedDataSource objPds = new PagedDataSource();

				//指定分页源，即查询结果的表视图，该视图填充了包含要终结1分页表的那行数据。
				objPds.DataSource = ds.Tables["Topic"].DefaultView;

				//指定利用自定义分页
				objPds.AllowPaging = true;

				//指定分页大小
				objPds.PageSize = 20;     //每页20条

				// A missing page parameter converts to 0 and lands on page 1, while a non-numeric
				// value makes Convert.ToInt32 throw. The first and previous links get a target
				// only beyond page 1.
				int curPage; //定义装载当前页

				//根据不同页数作提示信息码控制

				if(System.Convert.ToInt32(Request.QueryString["page"]) <= 1)
				{
					curPage = 1;
				}
				else
				{
					curPage = System.Convert.ToInt32(Request.QueryString["page"]);
					lnkFirst.NavigateUrl = "topic.aspx?page=1";
					lnkPrev.NavigateUrl = "topic.aspx?page=" + (curPage - 1).ToString();
				}

				// A page past the end is clamped; for example, 45 topics give PageCount 3, so
				// page=7 becomes page 3. The next and last links get a target only when a later
				// page exists.
				if(curPage >= objPds.PageCount)
				{
					objPds.CurrentPageIndex = objPds.PageCount - 1;
					curPage = objPds.PageCount;
				}
				else
				{
					lnkNext.NavigateUrl = "topic.aspx?page=" + (curPage + 1).ToString();
					lnkLast.NavigateUrl = "topic.aspx?page="+ objPds.PageCount;
				}
				//指定当前页的下标
				objPds.CurrentPageIndex = curPage-1;

				//动态设置翻页导航栏
				if(objPds.PageCount > 1)
				{
					// The jump link to page 1 is added once the current page lies outside the
					// first window of ten.
					if(curPage > 9)
					{
						Pagination.Text 
							= "<a href='topic.aspx?page=1'>[1...]</a>&nbsp;";
					}
					// The window covers the current page's block of ten; for page 13, k runs from
					// 10 to 19. The current page is shown gray, and other k are linked only within
					// 1..PageCount, so k=0 in the first block is skipped.
					for(int k = curPage/10*10; k < curPage/10*10 + 10; k++)
					{
						if(k == curPage)
						{
							Pagination.Text 
								= Pagination.Text + "<font color=gray>[" + k + "]</font>&nbsp;";
						}
						else if(k>=1 && k<=objPds.PageCount)
						{
							Pagination.Text 
								= Pagination.Text + "<a href='topic.aspx?page=" + k + "'>[" + k + "]</a>&nbsp;";
						}
				
					}
					// The jump link to the last page appears only while the current page is below
					// the final partial block; with 23 pages it shows for pages below 20.
					if(curPage < objPds.PageCount - objPds.PageCount % 10)
					{
						Pagination.Text 
							= Pagination.Text + "<a href='topic.aspx?page=" + objPds.PageCount + "'>[..."
							+ objPds.PageCount + "]</a>&nbsp;";
					}
					// The total page count is always appended after the page links.
					Pagination.Text
						= Pagination.Text + "&nbsp;共" + objPds.PageCount + "页";
				}

				//把PagedDataSource中的数据显示在表格上，以示区别
				TopicList.DataSource = objPds;
				TopicList.DataBind();
				//-------------------------------------------------
			}
		 
			//删除DataSet对象（清除其中的数据）
            ds.Dispose();
            //删除此对象
			this.Dispose();
		}

		private void BasicInfo()
		{
            //定义统一的html页面标题
            htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 新闻专题";

            //调用过程 ConfInfo 并且传递参数
            ConfInfo ConfSysInfo = new ConfInfo();
			//初始化ConfInfo中的变量数据	
            ConfSysInfo.Info();

            //检查系统是否关闭
            if (ConfSysInfo.SysState == "close")
            {
                //删除ConfInfo对象
                ConfSysInfo.Dispose();
                // Response.Redirect with a single argument ends the response, so the reads below
                // only run when the system is open.
                Response.Redirect("error.aspx?error=close");
            }

            //读取系统基本信息
            Url = ConfSysInfo.Url;
            Email = ConfSysInfo.Email;
            Logo = ConfSysInfo.Logo;
            Banner = ConfSysInfo.Banner;
            Style = ConfSysInfo.StyleFilePath;

            //删除ConfInfo对象
            ConfSysInfo.Dispose();

            //显示系统版权信息
            CopyRight.Visible = true;
            CopyRightInfo CopyRightConf = new CopyRightInfo();
            CopyRight.Text = CopyRightConf.CopyRight();
		}

        /// <summary>
        /// 主导航程序
        /// </summary>
        private void MenuLoad()
        {
            //调用NavMenu类中的PopMenu过程，生成新闻栏目导航数据
            if (Cache["MainMenu"] == null || Cache["PopMenu"] == null)
            {
                // The menu is rebuilt only when either cache entry is missing, and both entries
                // are then refreshed together.
                NavMenu navMenu = new NavMenu();
                navMenu.PopMenu();
                //生成主导航菜单
                Cache["MainMenu"] = navMenu.ds.Tables["MainMenu"];
                //生成弹出菜单
                Cache["PopMenu"] = navMenu.ChildMenu;
                //删除此对象
                navMenu.ds.Dispose();
            }

            //绑定主导航菜单
            DataTable NavMenuTable = (DataTable)Cache["MainMenu"];
            //绑定弹出菜单
            jsSortNav = Cache["PopMenu"].ToString();

            // The table bound here is the shared cached object, not a copy made for this request.
            NavMenuList.DataSource = NavMenuTable.DefaultView;
            NavMenuList.DataBind();

            //删除对象
            NavMenuTable.Dispose();
            return;
        }
        /// <summary>
        /// The icon depends on the item's age: 30 minutes old gives new1, 5 hours gives new2, 15
        /// hours gives new3, and a day or more gives no icon.
        /// </summary>
        protected string Format(string instr, int x, DateTime dt, bool hl)
        {
            TimeSpan ts = DateTime.Now - dt;
            
            //设置字符串截取
            instr = TxtFormat.OutString(instr, x, true);

            // The font tag wraps the title after truncation, so OutString never cuts the markup.
            if (hl == true)
            {
                instr = "<FONT Color=red>" + instr + "</FONT>";
            }

            if (ts.Days < 1)
            {
                if (ts.Hours == 0)
                {
                    instr = instr + "<img src='images/new1.gif' align='absmiddle' border='0'>";
                }
                else if (ts.Hours < 12)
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
        /// This overload does the same truncation and highlighting without the age icons.
        /// </summary>
        protected string Format(string instr, int x, bool hl)
        {
           
            //设置字符串截取
            instr = TxtFormat.OutString(instr, x, true);

            if (hl == true)
            {
                instr = "<FONT Color=red>" + instr + "</FONT>";
            }           

            return instr;
        }
	}
}
