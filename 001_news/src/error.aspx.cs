/*
 * Error page that shows a message picked by the error query value, along with the shared settings
 * and footer. Unlike the other pages, BasicInfo ignores the site state, so this page still renders
 * when the site is closed and the other pages redirect here.
 */
namespace news
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Configuration;
	using System.Xml;

	/// <summary>
	/// error 的摘要说明。
	/// </summary>
	public class error : System.Web.UI.Page
	{
		protected string htmlTitle;
		protected string Url,Email,Logo,Banner,Style;
		protected string RunError;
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
			if(Request.QueryString["error"]!=null)
			{
				switch(Request.QueryString["error"].ToString())
				{
					case "close":
						XmlDocument xmldoc = new XmlDocument();
						xmldoc.Load(Server.MapPath("config/conf.config"));
						// For close, the message is the inner text of the first child of the first
						// message element in conf.config.
						RunError = xmldoc.GetElementsByTagName("message").Item(0).FirstChild.InnerText;
						break;
					case "dataload":
						RunError = "数据读取错误。";
						break;
					case "datawrite":
						RunError = "数据写入错误。";
						break;
					// Any other value gets a generic retry message; a missing error value skips
					// the switch and leaves RunError null.
					default:
						RunError = "发生错误，请重试。";
						break;
				}
			}
			this.Dispose();
		}
		private void BasicInfo()
		{
			htmlTitle = ConfigurationSettings.AppSettings["NewsName"];
			ConfInfo conf = new ConfInfo();
			conf.Info();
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
	}
}
