namespace news
{
	using System;
	
	public class logout : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal CopyRight;
		
		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				BasicInfo();
				
				// An expiry one second in the past makes the browser drop both cookies.
				Response.Cookies["MemberName"].Expires = DateTime.Now.AddSeconds(-1);
				Response.Cookies["MemberPass"].Expires = DateTime.Now.AddSeconds(-1);
			}
		}
		
		private void BasicInfo()
		{
			// Unlike the other pages, this one makes no closed-site check, so logout still works
			// while the site is closed.
			htmlTitle = System.Configuration.ConfigurationSettings.AppSettings["NewsName"] + " - 用户注销";
			ConfInfo ConfInfo = new ConfInfo();
			ConfInfo.Info();

			Url = ConfInfo.Url;
			Email = ConfInfo.Email;
			Logo = ConfInfo.Logo;
			Banner = ConfInfo.Banner;
			Style = ConfInfo.StyleFilePath;
			ConfInfo.Dispose();
			
			CopyRight.Visible = true;
			CopyRightInfo ri = new CopyRightInfo();
			CopyRight.Text = ri.CopyRight();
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
	}
}
