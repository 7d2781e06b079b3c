/*
 * Builds the site map page: all classes from aClass drawn as an indented tree with connector
 * images. The result is cached application-wide under "Map", so the database is read only when
 * that entry is absent. DataLoad loads settings and the menu, then fills the class table and calls
 * ShowList(0), which walks the children of each parent depth-first. For every line, ShowTree
 * computes the connector images from the previous line's text prefix kept in Tree. The shared
 * fields depth, Tree and ImgTree make each line's prefix depend on the exact order in which rows
 * are visited.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.OleDb;
using System.Configuration;

namespace news
{
    /// <summary>
    ///sitemap 的摘要说明。
    /// </summary>
    public class sitemap : System.Web.UI.Page
    {
        private string strconn;
        private string strsql;
        private OleDbConnection myconn;
        private OleDbDataAdapter da;
        private DataSet ds;
        /// <summary>
        /// Tree holds the text prefix of the last drawn line, for example "│└", and ImgTree its
        /// image markup; ShowTree reads Tree from the previous line to decide which columns
        /// continue.
        /// </summary>
        private string Tree;
        private string ImgTree;
        private string strtree;
        /// <summary>
        /// ShowList increments this on entry and decrements it on exit, so top-level classes are
        /// drawn at depth 1.
        /// </summary>
        private int depth=0;
        protected string htmlTitle;
        protected string Url;
        protected string Email;
        protected string Logo;
        protected string Banner;
        protected string Style;
        protected string Map;
        protected string jsSortNav;
        protected System.Web.UI.WebControls.DataList NavMenuList;
        protected System.Web.UI.WebControls.Literal CopyRight;

        private void Page_Load(object sender, System.EventArgs e)
        {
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
        /// 读写数据
        /// </summary>
        private void DataLoad()
        {
            BasicInfo();//参数设置文档中的信息
            MenuLoad();//菜单
            strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
            myconn=new OleDbConnection(strconn);
            // The map is built only when the cache entry is missing; otherwise the cached HTML is
            // reused unchanged.
            if(Cache["Map"]==null)//缓存没有数据
            {
                ds=new DataSet();
                strsql="Select Classid,ClassName,Parentid,LastNode From aClass Order By Orderid";
                da=new OleDbDataAdapter(strsql,myconn);
                da.Fill(ds,"aClass");
                // Reset before the recursion, because ShowList only appends to Map.
                Map="";
                ShowList(0);//读取栏目记录
                Cache["Map"]=Map;
                ds.Dispose();//关闭数据对象
            }
            Map=Cache["Map"].ToString();
            Dispose();//关闭数据库对象
        }
		
        /// <summary>
        /// 菜单数据
        /// </summary>
        /// <param name="pid">1级菜单</param>
        private void ShowList(int pid)
        {
            depth++;
            for(int Index=0;Index<ds.Tables["aClass"].Rows.Count;Index++)
            {
                // Rows are scanned in Orderid order, so siblings appear in that order, each
                // followed immediately by its subtree.
                if(Convert.ToInt32(ds.Tables["aClass"].Rows[Index]["Parentid"])==pid)
                {
                    // LastNode marks the final child of its parent and selects the └ connector
                    // instead of ├.
                    strtree=ShowTree(depth,Convert.ToBoolean(ds.Tables["aClass"].Rows[Index]["LastNode"]));
                    strtree=strtree+"<img src='images/tree_folder.gif' align='absmiddle'>"
                        +"<a href='newslist.aspx?cid="+ds.Tables["aClass"].Rows[Index]["Classid"]+"'>"
                        +ds.Tables["aClass"].Rows[Index]["ClassName"]+"</a>";
                    Map=Map+strtree+"<BR>";
                    // Column 0 is Classid from the select, so the recursion lists this class's
                    // children.
                    ShowList(Convert.ToInt32(ds.Tables["aClass"].Rows[Index][0]));//递归
				}
			}
			depth--;
		}
		
        /// <summary>
        /// 结构图标
        /// </summary>
        /// <param name="Treedepth"></param>
        /// <param name="LastNode"></param>
        /// <returns></returns>
        private string ShowTree(int Treedepth,bool LastNode)
        {
            // Top-level lines need only a single connector, with no continuation columns.
            if(Treedepth==1)
            {
                if(!LastNode)
                {
                    Tree="├";
                    ImgTree="<img src='images/tree_minusmiddle.gif' align='absmiddle'>";
                }
                else
                {
                    Tree="└";
                    ImgTree="<img src='images/tree_minusbottom.gif' align='absmiddle'>";
                }
            }
            else
            {
                char [] TreeArray=new char[Treedepth];
                string [] ImgTreeArray=new string[Treedepth];
                // When the previous line was a top-level last node, its column has no later
                // siblings, so the first column is blank.
                if(Tree=="└")
                {
                    TreeArray[0]='　';
                    ImgTreeArray[0]="<img src='images/tree_empty.gif' align='absmiddle'>";
                }
                else
                {
                    // A blank or └ at a position in the previous prefix means that ancestor has no
                    // later siblings, so that column stays blank; other columns are left unset for
                    // the steps below.
                    for(int Index=0;Index<TreeArray.Length-1;Index++)
                    {
                        if(Tree.Substring(Index,1)=="　"||Tree.Substring(Index,1)=="└")
                        {
                            TreeArray[Index]='　';
                            ImgTreeArray[Index]="<img src='images/tree_empty.gif' align='absmiddle'>";
                        }
                    }
                    // Unless blanked, the first column becomes a vertical line. After a previous
                    // "├", a last child at depth 2 gets "│└".
                    if(TreeArray[0]!='　')
                    {
                        TreeArray[0]='│';
                        ImgTreeArray[0]="<img src='images/tree_line.gif' align='absmiddle'>";
                    }
                }
                Tree=Convert.ToString(TreeArray[0]);
                ImgTree=ImgTreeArray[0];
                // Middle columns that were not blanked become vertical lines, as their ancestors
                // still have siblings below.
                for(int Index=1;Index<TreeArray.Length-1;Index++)
                {
                    if(TreeArray[Index]!='　')
                    {
                        TreeArray[Index]='│';
                        ImgTreeArray[Index]="<img src='images/tree_line.gif' align='absmiddle'>";
                    }
                    Tree=Tree+TreeArray[Index];
                    ImgTree=ImgTree+ImgTreeArray[Index];
                }
                // The last column is the connector for this node itself: ├ when more siblings
                // follow, └ when it is the last.
                if(!LastNode)
                {
                    TreeArray[TreeArray.Length-1]='├';
                    ImgTreeArray[ImgTreeArray.Length-1]="<img src='images/tree_minusmiddle.gif' align='absmiddle'>";
                    Tree=Tree+TreeArray[TreeArray.Length-1];
                    ImgTree=ImgTree+ImgTreeArray[ImgTreeArray.Length-1];
                }
                else
                {
                    TreeArray[TreeArray.Length-1]='└';
                    ImgTreeArray[ImgTreeArray.Length-1]="<img src='images/tree_minusbottom.gif' align='absmiddle'>";
                    Tree=Tree+TreeArray[TreeArray.Length-1];
                    ImgTree=ImgTree+ImgTreeArray[ImgTreeArray.Length-1];
                }
            }
            // Only the image markup is returned; the text form stays in Tree for the next line's
            // call.
            return ImgTree;
        }
		
        /// <summary>
        /// 基本信息
        /// </summary>
        private void BasicInfo()
        {
            // The page title is the configured site name plus a fixed site-map suffix.
            htmlTitle=ConfigurationSettings.AppSettings["NewsName"] + " - 网站地图";
            ConfInfo ci=new ConfInfo();
            ci.Info();
            // A closed system state redirects to the error page, and the response ends there.
            if(ci.SysState=="close")//如果参数设置里的状态是关闭
            {
                ci.Dispose();//关闭对象
                Response.Redirect("error.aspx?error=close");//报错
            }
            Url=ci.Url;
            Email=ci.Email;
            Logo=ci.Logo;
            Banner=ci.Banner;
            Style=ci.StyleFilePath;
            ci.Dispose();
            //是否读取版权信息对象
            CopyRight.Visible=true;
            CopyRightInfo cri=new CopyRightInfo();
            CopyRight.Text=cri.CopyRight();
        }
		
        /// <summary>
        /// 菜单
        /// </summary>
        private void MenuLoad()
        {
            // Both menu cache entries are rebuilt together when either is missing, as on the
            // article page.
            if(Cache["MainMenu"]==null||Cache["PopMenu"]==null)
            {
                NavMenu menu=new NavMenu();
                menu.PopMenu();
                Cache["MainMenu"]=menu.ds.Tables["MainMenu"];					
                Cache["PopMenu"]=menu.ChildMenu;
                menu.ds.Dispose();
            }
            DataTable mainmenu=(DataTable)Cache["MainMenu"];
            jsSortNav=Cache["PopMenu"].ToString();
            NavMenuList.DataSource=mainmenu.DefaultView;
            NavMenuList.DataBind();
            mainmenu.Dispose();
        }

    }
}
