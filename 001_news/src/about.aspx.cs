/*
 * Renders the about page. On a first request, BasicInfo loads the shared settings and footer, and
 * redirects to the error page when the site state is close. MenuLoad serves the navigation menu
 * from the application cache, building it through NavMenu when needed. The about text comes from
 * config/about.xml and is exposed, with the settings, through protected fields.
 */
namespace news
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Configuration;
	using System.Xml;

	/// <summary>
	/// About 的摘要说明。
	/// </summary>
	public class about : System.Web.UI.Page
	{
		protected string htmlTitle;
		protected string Url,Email,Logo,Banner,Style;
		protected string AboutTxt;
		protected string jsSortNav;
		protected System.Web.UI.WebControls.DataList NavMenuList;
		protected System.Web.UI.WebControls.Literal CopyRight;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!Page.IsPostBack)
			{
				this.DataLoad();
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void DataLoad()
		{
			this.BasicInfo();
			this.MenuLoad();
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.Load(Server.MapPath("config/about.xml"));
			// Takes the inner text of the first child of the first about element; if that element
			// is absent, Item(0) returns null and this line throws.
			AboutTxt = xmldoc.GetElementsByTagName("about").Item(0).FirstChild.InnerText;
			this.Dispose();
		}
		private void BasicInfo()
		{
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 网站简介";
			ConfInfo conf = new ConfInfo();
			conf.Info();
			if(conf.SysState=="close")
			{
				conf.Dispose();
				Response.Redirect("error.aspx?error=close");
			}
			Url = conf.Url;
			Email = conf.Email;
			Logo = conf.Logo;
			Banner = conf.Banner;
			Style = conf.StyleFilePath;
			conf.Dispose();
			CopyRight.Visible = true;
			CopyRightInfo ObjCopyRight = new CopyRightInfo();
			CopyRight.Text = ObjCopyRight.CopyRight();
		}
		private void MenuLoad()
		{
			// Both entries are rebuilt together when either is missing, so the menu table and the
			// popup script always come from one NavMenu run.
			if(Cache["MainMenu"]==null || Cache["PopMenu"]==null)
			{
				NavMenu ObjNav = new NavMenu();
				ObjNav.PopMenu();
				Cache["MainMenu"]=ObjNav.ds.Tables["MainMenu"];
				Cache["PopMenu"]=ObjNav.ChildMenu;
				ObjNav.ds.Dispose();
			}
			DataTable mytab = (DataTable)Cache["MainMenu"];
			jsSortNav = Cache["PopMenu"].ToString();
			NavMenuList.DataSource = mytab.DefaultView;
			NavMenuList.DataBind();
			mytab.Dispose();
		}
	}
}
