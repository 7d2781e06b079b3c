/*
 * Renders one news article from the Access database selected by the newsid query parameter.
 * DataLoad first fills site settings and the cached navigation menu. It then reads the article
 * row, binds related articles, checks VIP access against the member cookies, and splits the body
 * into pages and titled sections. It turns configured keywords into links, builds pagination and
 * bumps the hit count. Finally it looks up the class banner, previous and next articles, the
 * poster's member id, the breadcrumb and the latest remarks. Protected fields are read by the page
 * markup; the private ones are the shared connection, dataset, command and reader reused by each
 * query in turn.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Configuration;
using HtmlTextFormat;

namespace news
{
    /// <summary>
    ///shownews 的摘要说明。
    /// </summary>
    public class shownews : System.Web.UI.Page
    {
        /// <summary>
        /// The same connection, adapter, dataset, reader and command fields are reassigned for
        /// every query in DataLoad; an OleDb connection allows one open reader at a time, so each
        /// reader is closed before the next command runs.
        /// </summary>
        private string strconn;
        private string strsql;
        private OleDbConnection myconn;
        private OleDbDataAdapter da;
        private DataSet ds;
        private OleDbDataReader dr;
        private OleDbCommand cmd;
        /// <summary>
        /// Starts as the configured site name in BasicInfo and is later prefixed with the article
        /// title.
        /// </summary>
        protected string htmlTitle;
        protected string Url;
        protected string Email;
        protected string Logo;
        protected string Banner;
        protected string Style;
        protected int Articleid;
        /// <summary>
        /// Previous and next article ids stay 0, and their titles null, when no neighbour exists in
        /// the same class.
        /// </summary>
        protected int PArticleid;
        protected int NArticleid;
        protected string HeadCode;
        protected string FootCode;
        protected string Title;
        protected string PTitle;
        protected string NTitle;
        /// <summary>
        /// Built by ShowClass, which prepends each ancestor class link, so the root ends up first.
        /// </summary>
        protected string Navigation;
        protected string Pagination;
        protected string jsSortNav;
        protected string Content;
        protected string AddUserName;
        protected string Source;
        protected string SourceUrl;
        protected string Author;
        protected string AuthorEmail;
        /// <summary>
        /// Holds a ready query string such as "?id=12", or null when the poster has no member row.
        /// </summary>
        protected string Memberid;
        protected string DataTime;
        /// <summary>
        /// Shows the stored count plus one, matching the increment written later for readers who
        /// pass the VIP check.
        /// </summary>
        protected string Hits;
        protected System.Web.UI.WebControls.DataList CorrelaList;
        protected System.Web.UI.WebControls.DataList RemarkList;
        protected System.Web.UI.WebControls.Panel CanRemarkPan;
        protected System.Web.UI.WebControls.DataList NavMenuList;
        protected System.Web.UI.WebControls.Literal CopyRight;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Postbacks skip DataLoad, so the protected fields keep their defaults on those
            // requests.
            if (!Page.IsPostBack)
                DataLoad();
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
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// 根据URL的参数读新闻的数据（参数：newsid，page）
        /// </summary>
        private void DataLoad()
        {
            BasicInfo();//读取参数文件中的信息
            MenuLoad();//导航菜单数据
            // The database file path comes from the ConnectionString app setting, mapped to a
            // physical path on the server.
            strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
            myconn=new OleDbConnection(strconn);

            // Hidden by default; only the final cookie and canremark check makes it visible.
            CanRemarkPan.Visible=false;
            ds=new DataSet();
            // Convert.ToInt32 turns a missing newsid into 0, so the whole article branch is
            // skipped and nothing is loaded.
            if(Convert.ToInt32(Request.QueryString["newsid"])>0)//是否为ID的数字串
            {
                //读取和内容中关键字替换相关的数据
                strsql="Select * From aKey Order By KeyName";
                da=new OleDbDataAdapter(strsql,myconn);
                // Fill opens and closes the connection itself, so the connection is still closed
                // afterwards and is opened explicitly below for the reader.
                da.Fill(ds,"aKey");
            
                int newsid=Convert.ToInt32(Request.QueryString["newsid"]);
                int classid=0;
                strsql="Select * From Article Where Articleid="+newsid;
                cmd=new OleDbCommand(strsql,myconn);
                myconn.Open();
                dr=cmd.ExecuteReader();
                if(dr.Read())
                {
                    // Columns are read by position (0 id, 1 class, 2 title, 3 body, 5 keyword, 10
                    // date, 11 hits, 15 poster, 17–20 source and author, 21 remarks allowed, 23
                    // VIP only), so these ordinals must match the Article table layout.
                    Articleid=Convert.ToInt32(dr.GetValue(0));
                    classid=Convert.ToInt32(dr.GetValue(1));
                    htmlTitle=dr.GetString(2) + " - " + htmlTitle;//标题<title>
                    string tempbody=dr.GetString(3);//内容
                    string keyword=dr.GetValue(5).ToString();//关键字
                    DataTime=Convert.ToDateTime(dr.GetValue(10)).ToShortDateString();//发布日期
                    Hits=Convert.ToString(Convert.ToInt32(dr.GetValue(11))+1);//点击次数
                    AddUserName=dr.GetString(15);//发布者姓名
                    Source=dr.GetString(17);//文章来源
                    SourceUrl=dr.GetString(18);//文章来源URL
                    Author=dr.GetValue(19).ToString();//作者
                    AuthorEmail=dr.GetValue(20).ToString();//作者电子邮箱
                    bool canremark=Convert.ToBoolean(dr.GetValue(21));//是否允许评论
                    bool vipview=Convert.ToBoolean(dr.GetValue(23));//是否VIP会员限定查看
                    dr.Close();

                    // With an empty keyword the related list is never bound and shows nothing.
                    if(keyword!="")//找相关帖子
                    {
                        strsql="Select Top 5 Articleid,Title,DateTime,Hits From Article Where Articleid<>"+Articleid
                            +" And Title Like ?"
                            +" Order By Articleid Desc";
                        da=new OleDbDataAdapter(strsql,myconn);
                        // Spaces become wildcards, so keyword "asp net" becomes "%asp%net%" and
                        // matches titles containing "asp" followed later by "net"; the value is
                        // bound to the positional ? placeholder.
                        da.SelectCommand.Parameters.Add(new OleDbParameter("@Keyword","%"+keyword.Replace(" ","%")+"%"));
                        da.Fill(ds,"Correla");
                        CorrelaList.DataSource=ds.Tables["Correla"].DefaultView;
                        CorrelaList.DataBind();
                    }

                    // Starts true so articles without the VIP flag are always shown.
                    bool isvip=true;
                    if(vipview)//如果有VIP会员限制
                    {
                        // Access needs both cookies and a Member row matching name, password and
                        // Vip=true; any missing cookie or failed match sets isvip to false.
                        if(Request.Cookies["MemberName"]!=null && Request.Cookies["MemberPass"]!=null)//如果是登录的情况下，查询是否为VIP会员
                        {
                            strsql="Select Memberid From Member Where MemberName=? And MemberPass=? And Vip=true";
                            cmd=new OleDbCommand(strsql,myconn);
                            cmd.Parameters.Add(new OleDbParameter("@MemberName",Request.Cookies["MemberName"].Value ?? ""));
                            cmd.Parameters.Add(new OleDbParameter("@MemberPass",Request.Cookies["MemberPass"].Value ?? ""));
                            dr=cmd.ExecuteReader();
                            if(dr.Read())
                            {
                                isvip=true;//是
                            }
                            else
                            {
                                isvip=false;//否
                            }
                            dr.Close();
                        }
                        else
                        {
                            isvip=false;
                        }//未登录，就要屏蔽
                    }

                    if(isvip)
                    {
                        //处理分页的地方，写的不好，望高手指点
                        string[] BodyCode=Regex.Split(tempbody,"<page>");//根据分页符进行分页
                        // The requested page is clamped to 1..BodyCode.Length: a missing page
                        // gives 0 and becomes 1, and page 7 of a 3-part body becomes 3.
                        int page=1;
                        if(Convert.ToInt32(Request.QueryString["page"])<1)
                        {
                            page=1;
                        }
                        else if(Convert.ToInt32(Request.QueryString["page"])>BodyCode.Length)
                        {
                            page=BodyCode.Length;
                        }
                        else
                        {
                            page=Convert.ToInt32(Request.QueryString["page"]);
                        }
                        string strBody=Convert.ToString(BodyCode.GetValue(page-1));
                        // Each page is expected as "title<caption>content"; without the marker the
                        // split yields one element and index 1 does not exist.
                        string[] strShow=Regex.Split(strBody,"<caption>");//根据标题分隔符分离标题和内容
                        Title=strShow.GetValue(0).ToString();//标题
                        Content=strShow.GetValue(1).ToString();//内容

                        //关键字整理相关链接
                        for(int keyindex=0;keyindex<ds.Tables["aKey"].Rows.Count;keyindex++)
                        {
                            Content=Content.Replace(ds.Tables["aKey"].Rows[keyindex]["KeyName"].ToString(),"<&"+keyindex+">");//先置换为临时字符串
                        }
                        for(int keyindex=0;keyindex<ds.Tables["aKey"].Rows.Count;keyindex++)
                        {
                            Content=Content.Replace("<&"+keyindex+">",
                                "<a href='"+ds.Tables["aKey"].Rows[keyindex]["KeyUrl"]+"' title='"+ds.Tables["aKey"].Rows[keyindex]["KeyAlt"]+"' target='_blank'>"
                                +ds.Tables["aKey"].Rows[keyindex]["KeyName"]+"</a>");//解析
                        }

                        // Pagination is only built when the body has more than one page; otherwise
                        // Pagination stays null.
                        if(BodyCode.Length>1)
                        {
                            if(page>1)
                            {
                                Pagination="[<a href='shownews.aspx?newsid="+Articleid+"&Page="+(page-1)+"'>上一页</a>]&nbsp;";
                                // From page 10 on, a shortcut link to page 1 is added.
                                if(page>9)
                                    Pagination+="<a href='shownews.aspx?newsid="+Articleid+"&Page=1'>[1...]</a>&nbsp;";
                            }
                            // Shows a window of ten numbers starting at (page/10)*10. Page 13
                            // gives 10..19, page 9 gives 0..9; 0 and numbers beyond the page count
                            // are dropped by the bounds check.
                            for(int i=(page/10)*10;i<((page/10)*10+10);i++)
                            {
                                if(i==page)
                                    Pagination+="<font color=gray>["+i+"]</font>&nbsp;";
                                else if(i>=1&&i<=BodyCode.Length)
                                    Pagination+="<a href='shownews.aspx?newsid="+Articleid+"&Page="+i+"'>["+i+"]</a>&nbsp;";
                            }
                            if(page<BodyCode.Length)
                            {
                                // A shortcut to the last page appears while page is below the
                                // count rounded down to a multiple of ten: with 25 pages that is
                                // 20, so page 13 shows "[...25]" and page 22 does not.
                                if(page<(BodyCode.Length-BodyCode.Length%10))
                                    Pagination+="<a href='shownews.aspx?newsid="+Articleid+"&Page="+BodyCode.Length+"'>[..."+BodyCode.Length+"]</a>&nbsp;";
                                Pagination+="[<a href='shownews.aspx?newsid="+Articleid+"&Page="+(page+1)+"'>下一页</a>]&nbsp;";
                            }
                            Pagination+="&nbsp;共"+BodyCode.Length+"页";
                        }

                        //浏览率+1
                        strsql="Update Article Set Hits=Hits+1 Where Articleid="+newsid;
                        cmd=new OleDbCommand(strsql,myconn);
                        cmd.ExecuteNonQuery();
                    }
                    else//没有权限
                    {
                        // Non-VIP readers get a fixed title and notice instead of the body; hits
                        // are not incremented and Pagination stays null.
                        Title="VIP会员新闻";
                        Content="<div align='center'>限VIP会员查看</div>";
                    }

                    //类图片和HTML代码
                    strsql="Select * From aClass Where Classid="+classid;
                    cmd=new OleDbCommand(strsql,myconn);
                    dr=cmd.ExecuteReader();
                    if(dr.Read())
                    {
                        // The class banner replaces the site banner from BasicInfo only when
                        // column 7 is not null; columns 8 and 9 supply header and footer HTML.
                        Banner=(dr.GetValue(7)==DBNull.Value)?Banner:dr.GetValue(7).ToString();
                        HeadCode=dr.GetValue(8).ToString();
                        FootCode=dr.GetValue(9).ToString();
                    }
                    dr.Close();

                    // Previous is the highest smaller id in the same class; next is the first row
                    // the database returns with a larger id in that class.
                    strsql="Select Top 1 Articleid,Title From Article Where Articleid<"+newsid+" And Classid="+classid+" Order By Articleid Desc";
                    cmd=new OleDbCommand(strsql,myconn);
                    dr=cmd.ExecuteReader();
                    if(dr.Read())
                    {
                        PArticleid=Convert.ToInt32(dr.GetValue(0));
                        // Titles are shortened through Format with a limit of 26.
                        PTitle=Format(dr.GetString(1),26);
                    }
                    dr.Close();
                    strsql="Select Top 1 Articleid,Title From Article Where Articleid>"+newsid+" And Classid="+classid;
                    cmd=new OleDbCommand(strsql,myconn);
                    dr=cmd.ExecuteReader();
                    if(dr.Read())
                    {
                        NArticleid=Convert.ToInt32(dr.GetValue(0));
                        NTitle=Format(dr.GetString(1),26);
                    }
                    dr.Close();

                    // Looks up the poster by name so the markup can link to their member page.
                    strsql="Select Memberid From Member Where MemberName=?";
                    cmd=new OleDbCommand(strsql,myconn);
                    cmd.Parameters.Add(new OleDbParameter("@MemberName",AddUserName));
                    dr=cmd.ExecuteReader();
                    if(dr.Read())
                    {
                        Memberid="?id="+Convert.ToString(dr.GetValue(0));
                    }
                    dr.Close();

                    //栏目导航菜单
                    strsql="Select Classid,ClassName,Parentid From aClass Order By Orderid";
                    da=new OleDbDataAdapter(strsql,myconn);
                    da.Fill(ds,"aClass");
                    // Needs the aClass table filled just above, since ShowClass walks it.
                    ShowClass(classid);
                    //显示评论
                    strsql="Select Top 5 MemberName,RemarkBody,Face,DateTime From Remark "
                        +"Where Articleid="+Convert.ToInt32(Request.QueryString["newsid"])+" Order By Remarkid Desc";
                    da=new OleDbDataAdapter(strsql,myconn);
                    da.Fill(ds,"Remark");
                    RemarkList.DataSource=ds.Tables["Remark"].DefaultView;
                    RemarkList.DataBind();

                    //有cookie，会员已登录，并且允许评论的情况下才能用评论功能
                    if(Request.Cookies["MemberName"]!=null && Request.Cookies["MemberPass"]!=null)
                    {
                        if(canremark)
                        {
                            CanRemarkPan.Visible=true;
                        }
                    }
                }
                // The connection is only opened inside this branch, so it is only closed here.
                myconn.Close();
            }
            Dispose();//释放数据库对象
        }
		
        /// <summary>
        /// 基本参数配置文件信息
        /// </summary>
        private void BasicInfo()
        {
            htmlTitle=ConfigurationSettings.AppSettings["NewsName"];					
            ConfInfo ci=new ConfInfo();
            ci.Info();
            // A closed system state redirects to the error page; Response.Redirect ends the
            // response, so the assignments below do not run.
            if(ci.SysState=="close")//系统参数中，状态为close，就跳转脚本
            {
                ci.Dispose();//关闭系统参数数据库
                Response.Redirect("error.aspx?error=close");
            }
            Url=ci.Url;
            Email=ci.Email;
            Logo=ci.Logo;
            Banner=ci.Banner;
            Style=ci.StyleFilePath;
            ci.Dispose();
            //是否显示版权信息
            CopyRight.Visible=true;
            CopyRightInfo cri=new CopyRightInfo();
            CopyRight.Text=cri.CopyRight();
        }
		
        /// <summary>
        ///加载菜单（缓存）
        /// </summary>
        private void MenuLoad()
        {
            // Both cache entries are rebuilt together whenever either is missing, so they always
            // come from the same NavMenu load.
            if(Cache["MainMenu"]==null||Cache["PopMenu"]==null)//如果有一个是空的，就重新创建
            {
                NavMenu menu=new NavMenu();
                menu.PopMenu();
                Cache["MainMenu"]=menu.ds.Tables["MainMenu"];					
                Cache["PopMenu"]=menu.ChildMenu;
                menu.ds.Dispose();//释放数据集对象
            }
            DataTable mainmenu=(DataTable)Cache["MainMenu"];
            // The pop-up menu is cached as an object and read back as a string for the page
            // script.
            jsSortNav=Cache["PopMenu"].ToString();
            NavMenuList.DataSource=mainmenu.DefaultView;
            NavMenuList.DataBind();
            mainmenu.Dispose();//释放数据库，表对象
        }
		
        /// <summary>
        /// Finds the row whose Classid equals cid, prepends its link, then recurses on its
        /// Parentid; recursion stops when no row matches. Class 5 under class 2 under parent 0
        /// yields "→ class 2 → class 5".
        /// </summary>
        private void ShowClass(int cid)//显示导航（递归方法）
        {
            for(int Index=0;Index<ds.Tables["aClass"].Rows.Count;Index++)
            {
                if(Convert.ToInt32(ds.Tables["aClass"].Rows[Index]["Classid"])==cid)
                {
                    Navigation="&nbsp;&rarr;&nbsp;<a href=newslist.aspx?cid="+ds.Tables["aClass"].Rows[Index]["Classid"]+">"+ds.Tables["aClass"].Rows[Index]["ClassName"]+"</a>"+Navigation;
                    ShowClass(Convert.ToInt32(ds.Tables["aClass"].Rows[Index]["Parentid"]));
                    break;
                }
            }
        }

        /// <summary>
        /// Passes the text, the limit x and true to TxtFormat.OutString and returns its result.
        /// </summary>
        protected string Format(string instr,int x)
        {
            instr=TxtFormat.OutString(instr,x,true);
            return instr;
        }

        /// <summary>
        /// One TextFormat instance per page object, used by Format.
        /// </summary>
        private TextFormat TxtFormat=new TextFormat();
    }
}
