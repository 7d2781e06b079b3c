using System;
using System.Configuration;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using System.Web.Security;

namespace news.admin
{
	public class admin_error : System.Web.UI.Page
	{
		protected string htmlTitle;
		protected string RunError;
		protected Literal CopyRight;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				//处理数据
				this.DataLoad();
			}
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的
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

		//数据载入
		private void DataLoad()
		{
			if (Request.QueryString["error"]!=null)
			{
				// Any other value gets a generic message; with no error value RunError stays null.
				switch (Request.QueryString["error"].ToString())
				{
					//未登陆
					case "notlog":
						RunError="请先以会员身份登录";
						break;
						//无权限
					case "cantlog":
						RunError="对不起，您没有管理权限。";
						break;
					default:
						RunError="发生错误，请重试。";
						break;
				}
			}

			//取得网站名称
			htmlTitle=ConfigurationSettings.AppSettings["NewsName"];

			//版权载入
			CopyRight.Visible=true;
			CopyRightInfo cpr=new CopyRightInfo();

			CopyRight.Text=cpr.CopyRight();
		}
	}
}
