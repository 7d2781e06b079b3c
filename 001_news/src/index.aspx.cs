/*
 * Builds the home page. After site settings and the cached menu load, one Jet connection fills a
 * single DataSet table by table. It loads the top-level and second-level classes with each
 * top-level class's eight newest articles, pinned and headline articles, all-time and weekly hit
 * lists, image news, links, current bulletins and home-page polls. A few Count queries fill the
 * NewsState counters. Each table is bound to its DataList as soon as it is filled, and an empty
 * result sets one of the No* strings. Finally, the head and foot HTML are read from config/ad.xml.
 */
namespace news
{
    using FreeTextBoxControls;
    using HtmlTextFormat;
    using JRO;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.OleDb;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Xml;

    public class index : Page
    {
        protected DataList BulletinList;
        protected string Banner;
        private OleDbCommand cmd;
        protected Literal CopyRight;
        private OleDbDataAdapter da;
        private DataSet ds;
        protected DataList dlNavList;
        protected string Email;
        protected string FootCode;
        protected string HeadCode;
        protected DataList HeadLineList;
        protected DataList HitsList;
        protected string htmlTitle;
        private OleDbConnection myconn;
        protected DataList ImgNewsList;
        protected DataList IndexTopImg;
        protected DataList IndexTopList;
        protected string jsSortNav;
        protected DataList LogoList;
        protected string Logo;
        protected string NoHits;
        protected string NoPicture;
        protected string NoPictureTop;
        protected string NoTop;
        protected string NoVote;
        protected string NoWeekHits;
        protected DataList NavMenuList;
        /// <summary>
        /// sState is a struct held in a field, so DataLoad can assign its members in place.
        /// </summary>
        protected NewsState sState;
        protected string Style;
        protected DataList ClassList;
        private string strconn;
        private string strsql;
        private TextFormat TxtFormat = new TextFormat();
        protected string Url;
        protected CheckBoxList VoteChkList;
        protected DataList VoteList;
        protected RadioButtonList VoteRdList;
        protected DataList WeekHitsList;

        /// <summary>
        /// Sets the title and copies the site settings into page fields. When SysState is "close",
        /// it sends the visitor to the error page, and the redirect ends the response so nothing
        /// later runs.
        /// </summary>
        private void BasicInfo()
        {
            this.htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 首页";
            ConfInfo info = new ConfInfo();
            info.Info();
            if (info.SysState == "close")
            {
                info.Dispose();
                base.Response.Redirect("error.aspx?error=close");
            }
            this.Url = info.Url;
            this.Email = info.Email;
            this.Logo = info.Logo;
            this.Banner = info.Banner;
            this.Style = info.StyleFilePath;
            info.Dispose();
            this.CopyRight.Visible = true;
            CopyRightInfo copyRightInfo = new CopyRightInfo();
            this.CopyRight.Text = copyRightInfo.CopyRight();
        }

        private void DataLoad()
        {
            this.BasicInfo();
            this.MenuLoad();
            this.strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + base.Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
            this.myconn = new OleDbConnection(this.strconn);
            this.ds = new DataSet();
            this.strsql = "Select Classid,ClassName From aClass Where Depth=0 Order By Orderid";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "pClass");
            this.strsql = "Select Classid,ClassName,Parentid From aClass where Depth=1 Order By Orderid";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "cClass");
            // cid first acts as row index 0 for the first top-level class, then holds each later
            // class id as the Union All query grows. With top-level classes 1 and 5, the SQL is
            // the Top 8 for class 1 followed by a parenthesised Top 8 for class 5.
            int cid = 0;
            if (this.ds.Tables["pClass"].Rows.Count > 0)
            {
                this.strsql = "Select Top 8 Articleid,Classid,Title,DateTime,HighLight From Article Where Classid=" + Convert.ToInt32(this.ds.Tables["pClass"].Rows[cid]["Classid"]) + " Order By Articleid Desc";
                if (this.ds.Tables["pClass"].Rows.Count > 1)
                {
                    for (int i = 1; i < this.ds.Tables["pClass"].Rows.Count; i++)
                    {
                        cid = Convert.ToInt32(this.ds.Tables["pClass"].Rows[i]["Classid"]);
                        this.strsql = this.strsql + " Union All (Select Top 8 Articleid,Classid,Title,DateTime,HighLight From Article Where Classid=" + cid + " Order By Articleid Desc)";
                    }
                }
                this.da = new OleDbDataAdapter(this.strsql, this.myconn);
                this.da.Fill(this.ds, "Article");
                // Both relations use the pClass key: one nests second-level classes and the other
                // nests articles, so a top-level row reaches both as child rows. Adding them also
                // adds constraints, so every Depth=1 class must have its Parentid among the
                // Depth=0 ids or Add throws.
                DataColumn pColumn = this.ds.Tables["pClass"].Columns["Classid"];
                DataColumn cColumn = this.ds.Tables["cClass"].Columns["Parentid"];
                DataColumn articleColumn = this.ds.Tables["Article"].Columns["Classid"];
                this.ds.Relations.Add("Relation_cClass", pColumn, cColumn);
                this.ds.Relations.Add("Relation_Article", pColumn, articleColumn);
                // The same pClass view feeds both the class blocks and dlNavList.
                this.ClassList.DataSource = this.ds.Tables["pClass"].DefaultView;
                this.ClassList.DataBind();
                this.dlNavList.DataSource = this.ds.Tables["pClass"].DefaultView;
                this.dlNavList.DataBind();
            }
            // aClass serves only as a lookup from class id to class name for the pinned list.
            this.strsql = "Select Classid,ClassName From aClass";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "aClass");
            this.strsql = "Select Top 12 Articleid,Classid,Title,DateTime,HighLight,IndexTop From Article Where IndexTop=1 Or HeadLine=1 Order By IndexTop,Articleid Desc";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "IndexTop");
            // The added column is filled by a nested scan over aClass. An article whose Classid
            // matches no class keeps a null ClassName.
            this.ds.Tables["IndexTop"].Columns.Add("ClassName", typeof(string));
            for (int i = 0; i < this.ds.Tables["IndexTop"].Rows.Count; i++)
            {
                for (int j = 0; j < this.ds.Tables["aClass"].Rows.Count; j++)
                {
                    if (Convert.ToInt32(this.ds.Tables["IndexTop"].Rows[i]["Classid"]) == Convert.ToInt32(this.ds.Tables["aClass"].Rows[j]["Classid"]))
                    {
                        this.ds.Tables["IndexTop"].Rows[i]["ClassName"] = this.ds.Tables["aClass"].Rows[j]["ClassName"];
                    }
                }
            }
            this.IndexTopList.DataSource = this.ds.Tables["IndexTop"].DefaultView;
            this.IndexTopList.DataBind();
            if (this.ds.Tables["IndexTop"].Rows.Count == 0)
            {
                this.NoTop = "暂时没有相关新闻";
            }
            // All-time ranking; articles with equal Hits show the higher Articleid first.
            this.strsql = "Select Top 10 Articleid,Title,DateTime,HighLight From Article Order By Hits Desc,Articleid Desc";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "Hits");
            this.HitsList.DataSource = this.ds.Tables["Hits"].DefaultView;
            this.HitsList.DataBind();
            if (this.ds.Tables["Hits"].Rows.Count == 0)
            {
                this.NoHits = "&nbsp;&nbsp;暂时没有热门新闻";
            }
            // Datediff('D',DateTime,Now())<7 keeps articles from the last seven calendar days,
            // today included.
            this.strsql = "Select Top 10 Articleid,Title,DateTime,HighLight From Article Where Datediff('D',DateTime,Now())<7 Order By Hits Desc,Articleid Desc";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "WeekHits");
            this.WeekHitsList.DataSource = this.ds.Tables["WeekHits"].DefaultView;
            this.WeekHitsList.DataBind();
            if (this.ds.Tables["WeekHits"].Rows.Count == 0)
            {
                this.NoWeekHits = "&nbsp;&nbsp;本周没有热门新闻";
            }
            this.strsql = "Select Top 8 Articleid,Title,DateTime,HighLight,TitleImg From Article Where ImgNews=1 Order By Articleid Desc";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "ImgNews");
            this.ImgNewsList.DataSource = this.ds.Tables["ImgNews"].DefaultView;
            this.ImgNewsList.DataBind();
            if (this.ds.Tables["ImgNews"].Rows.Count == 0)
            {
                this.NoPicture = "<IMG alt='NoPicture' align='top' hspace='30' width='120' height='100' src='images/no_picture.gif' vspace='10' border='0'>暂时没有图片新闻";
            }
            // Only articles that are both image news and pinned appear here, at most two.
            this.strsql = "Select Top 2 Articleid,Title,DateTime,HighLight,TitleImg From Article Where ImgNews=1 And IndexTop=1 Order By Articleid Desc";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "IndexTopImg");
            this.IndexTopImg.DataSource = this.ds.Tables["IndexTopImg"].DefaultView;
            this.IndexTopImg.DataBind();
            if (this.ds.Tables["IndexTopImg"].Rows.Count == 0)
            {
                this.NoPictureTop = "<IMG alt='NoPicture' width='120' height='100' hspace='10' src='images/no_picture.gif' vspace='10' border='0'>";
            }
            // ExecuteScalar needs the connection opened by hand. It is closed again before the
            // adapters resume, and each counter takes the row count of its table.
            this.myconn.Open();
            this.strsql = "Select Count(Articleid) From Article";
            this.cmd = new OleDbCommand(this.strsql, this.myconn);
            this.sState.NewsNum = Convert.ToInt32(this.cmd.ExecuteScalar());
            this.strsql = "Select Count(Articleid) From Article Where ImgNews=1";
            this.cmd = new OleDbCommand(this.strsql, this.myconn);
            this.sState.ImgNewsNum = Convert.ToInt32(this.cmd.ExecuteScalar());
            this.strsql = "Select Count(Articleid) From Article_nc";
            this.cmd = new OleDbCommand(this.strsql, this.myconn);
            this.sState.UncheckNewsNum = Convert.ToInt32(this.cmd.ExecuteScalar());
            this.strsql = "Select Count(Memberid) From Member";
            this.cmd = new OleDbCommand(this.strsql, this.myconn);
            this.sState.MemberNum = Convert.ToInt32(this.cmd.ExecuteScalar());
            this.strsql = "Select Count(Topicid) From Atopic";
            this.cmd = new OleDbCommand(this.strsql, this.myconn);
            this.sState.TopicNum = Convert.ToInt32(this.cmd.ExecuteScalar());
            this.myconn.Close();
            // Only links flagged for the index and passed are listed.
            this.strsql = "Select Linkid,LinkName,LinkUrl,LinkLogo From aLink Where LinkIndex=1 And LinkPassed=1 Order By LinkName Desc";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "aLink");
            this.LogoList.DataSource = this.ds.Tables["aLink"].DefaultView;
            this.LogoList.DataBind();
            // DateDiff('D',EndDate,Date())<=0 keeps bulletins whose end date is today or later.
            this.strsql = "Select Bulletinid,BulletinTitle,AddDate From aBulletin Where DateDiff('D',EndDate,Date())<=0 Order By Bulletinid Desc";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "aBulletin");
            this.BulletinList.DataSource = this.ds.Tables["aBulletin"].DefaultView;
            this.BulletinList.DataBind();
            this.strsql = "Select Voteid,VoteTitle,VoteItems,Multiple From aPoll Where inIndex=1 Order By Voteid Desc";
            this.da = new OleDbDataAdapter(this.strsql, this.myconn);
            this.da.Fill(this.ds, "aPoll");
            // Each poll's newline-separated VoteItems text is rewritten into HTML inputs.
            // Single-choice polls get radio buttons and others get check boxes, all named item and
            // valued with their zero-based position. For example, "Yes\nNo" in a single-choice
            // poll becomes two radios valued 0 and 1. The column is assigned after every item, so
            // it ends with the full markup.
            for (int k = 0; k < this.ds.Tables["aPoll"].Rows.Count; k++)
            {
                int i = 0;
                string voteHtml = "";
                string[] items = this.ds.Tables["aPoll"].Rows[k]["VoteItems"].ToString().Split('\n');
                foreach (string item in items)
                {
                    if (!Convert.ToBoolean(this.ds.Tables["aPoll"].Rows[k]["Multiple"]))
                    {
                        voteHtml = voteHtml + "<input type='radio' value='" + i + "' name='item'/>" + item + "<br/>";
                    }
                    else
                    {
                        voteHtml = voteHtml + "<input type='checkbox' value='" + i + "' name='item'/>" + item + "<br/>";
                    }
                    i++;
                    this.ds.Tables["aPoll"].Rows[k]["VoteItems"] = voteHtml;
                }
            }
            this.VoteList.DataSource = this.ds.Tables["aPoll"].DefaultView;
            this.VoteList.DataBind();
            if (this.ds.Tables["aPoll"].Rows.Count == 0)
            {
                this.NoVote = "&nbsp;&nbsp;暂时没有调查";
            }
            this.ds.Dispose();
            // The head and foot code come from the first child of the first headcode and footcode
            // elements. If either element or its child is missing, the access throws.
            XmlDocument document = new XmlDocument();
            document.Load(base.Server.MapPath("config/ad.xml"));
            this.HeadCode = document.GetElementsByTagName("headcode").Item(0).FirstChild.InnerText;
            this.FootCode = document.GetElementsByTagName("footcode").Item(0).FirstChild.InnerText;
            this.Dispose();
        }

        protected string Fixed(bool top)
        {
            return (top ? "fixed" : "");
        }

        /// <summary>
        /// Shortens the title through OutString to x and wraps it in red when hl is true.
        /// </summary>
        protected string Format(string instr, int x, bool hl)
        {
            instr = this.TxtFormat.OutString(instr, x, true);
            if (hl)
            {
                instr = "<FONT Color=red>" + instr + "</FONT>";
            }
            return instr;
        }

        /// <summary>
        /// The age icon uses whole days and hours of the TimeSpan. An item 40 minutes old gets
        /// new1, 3 hours old gets new2, 15 hours old gets new3, and one a day or more old gets
        /// none.
        /// </summary>
        protected string Format(string instr, int x, DateTime dt, bool hl)
        {
            TimeSpan span = DateTime.Now - dt;
            instr = this.TxtFormat.OutString(instr, x, true);
            if (hl)
            {
                instr = "<FONT Color=red>" + instr + "</FONT>";
            }
            if (span.Days < 1)
            {
                if (span.Hours == 0)
                {
                    instr = instr + "<img src='images/new1.gif' align='absmiddle' border='0'>";
                }
                else if (span.Hours < 12)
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
        /// A link whose logo is null is shown as its name in text; otherwise it is shown as an 88
        /// by 31 image with the name as its title. Both open in a new window.
        /// </summary>
        protected string GetLogo(object Logo, object Name, object Url)
        {
            if (Logo != DBNull.Value)
            {
                return ("<A title='" + Convert.ToString(Name) + "' href='" + Convert.ToString(Url) + "' target='_blank'><IMG width='88'height='31' src='" + Convert.ToString(Logo) + "' border='0'></A>");
            }
            return ("<A title='" + Convert.ToString(Name) + "' href='" + Convert.ToString(Url) + "' target='_blank'>" + Convert.ToString(Name) + "</A>");
        }

        private void InitializeComponent()
        {
            base.Load += new EventHandler(this.Page_Load);
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// The menu table and pop-up script are built once and kept in the application cache for
        /// all requests. Both are rebuilt together when either is missing.
        /// </summary>
        private void MenuLoad()
        {
            if ((base.Cache["MainMenu"] == null) || (base.Cache["PopMenu"] == null))
            {
                NavMenu menu = new NavMenu();
                menu.PopMenu();
                base.Cache["MainMenu"] = menu.ds.Tables["MainMenu"];
                base.Cache["PopMenu"] = menu.ChildMenu;
                menu.ds.Dispose();
            }
            DataTable navMenu = (DataTable)base.Cache["MainMenu"];
            this.jsSortNav = base.Cache["PopMenu"].ToString();
            this.NavMenuList.DataSource = navMenu.DefaultView;
            this.NavMenuList.DataBind();
            navMenu.Dispose();
        }

        /// <summary>
        /// Data are loaded only on the first request; postbacks do not reload them.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.DataLoad();
            }
        }

        /// <summary>
        /// Holds the five row counts that DataLoad fills with Count queries.
        /// </summary>
        protected struct NewsState
        {
            public int NewsNum;
            public int ImgNewsNum;
            public int UncheckNewsNum;
            public int MemberNum;
            public int TopicNum;
        }
    }
}
