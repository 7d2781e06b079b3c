using System;
using System.Data.OleDb;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace news.admin
{
	public class admin_logout : System.Web.UI.Page
	{
		protected string htmlTitle;
		protected System.Web.UI.WebControls.Literal CopyRight;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs only on the first request; the page has no controls that post back.
			if(!this.Page.IsPostBack)
			{
                Session.Remove("Admin");//删除管理员权限
                htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 用户注销";
                CopyRight.Visible = true;
                CopyRightInfo cpr = new CopyRightInfo();
                CopyRight.Text = cpr.CopyRight();
            }
		}

		protected override void OnInit(EventArgs e)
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

	}
}
