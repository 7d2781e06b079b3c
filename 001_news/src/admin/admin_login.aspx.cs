using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using HtmlTextFormat;

namespace news.admin
{
	public class admin_login : System.Web.UI.Page
	{
		private string strconn,strsql;

		private OleDbConnection myconn;
		private OleDbCommand cmd;
		private OleDbDataReader dr;

		private HtmlTextFormat.TextFormat TxtFormat=new HtmlTextFormat.TextFormat();

		protected string htmlTitle;
		protected System.Web.UI.WebControls.Literal CopyRight;
		protected System.Web.UI.WebControls.TextBox ValidateTxt;
		protected System.Web.UI.WebControls.Button LoginBtn;
		protected System.Web.UI.WebControls.TextBox AdminNameTxt;
		protected System.Web.UI.WebControls.TextBox AdminPwdTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator AdminNameValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator AdminPwdValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator ValidateValidator;
		protected System.Web.UI.HtmlControls.HtmlForm loginfrm;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置初始化页的用户代码
			CheckLogin();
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
			this.LoginBtn.Click += new System.EventHandler(this.LoginBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		//判断用户是否已登陆
		private void CheckLogin()
		{
			// Without both member cookies the page is never shown; only the connection string is
			// built here.
			if(Request.Cookies["MemberName"]!=null && Request.Cookies["MemberPass"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				if(!this.Page.IsPostBack)
				{
					DataLoad();
				}
			}
			else
			{
				Response.Redirect("admin_error.aspx?error=notlog");
			}
		}

		//检查用户组并绑定版权信息
		private void DataLoad()
		{
			htmlTitle=ConfigurationSettings.AppSettings["NewsName"]+" - 管理员登陆";
			// The cookie password is compared with MemberPass as stored, with no InPassWord step,
			// unlike the typed password below.
			strsql="Select Groupid From Member Where MemberName=\'"+TxtFormat.InSingleLine(Request.Cookies["MemberName"].Value)+"\' And MemberPass=\'"+TxtFormat.InSingleLine(Request.Cookies["MemberPass"].Value)+"\'";
			cmd = new OleDbCommand(strsql,myconn);
			myconn.Open();
			dr = cmd.ExecuteReader();
			if(dr.Read())
			{
				// Groupid is read as a byte, so values outside 0 to 255 throw. A value of 0 means
				// the member may not use the admin area.
				if(Convert.ToByte(dr.GetValue(0))<1)
				{
					myconn.Close();
					// Redirect ends the response, so the code after this block runs only for
					// members allowed in.
					Response.Redirect("admin_error.aspx?error=cantlog");
				}
			}
			else
			{
				myconn.Close();
				Response.Redirect("admin_error.aspx?error=cantlog");
			}

			myconn.Close();
			CopyRight.Visible=true;
			CopyRightInfo cpr=new CopyRightInfo();
			CopyRight.Text=cpr.CopyRight();
		}

		//登陆
		private void LoginBtn_Click(object sender, System.EventArgs e)
		{
			string imgNumber="";
			try
			{
				// Removing the code after reading it lets each image code be used for one attempt
				// only. If the session has no code, ToString throws and the catch writes an alert,
				// but the method continues with imgNumber empty.
				imgNumber=Session["imagenumber"].ToString();
				Session.Remove("imagenumber");
			}
			catch
			{
				Response.Write("<script>alert('验证码已过期，请重新登陆。');location.href='admin_login.aspx'</script>");
			}
			// The typed password is passed through InPassWord so that it matches the form stored
			// in MemberPass.
			string adminpwd=TxtFormat.InPassWord(AdminPwdTxt.Text);

			if(ValidateTxt.Text!=imgNumber)
			{
				Response.Write("<script>alert('验证码错误，请重新登陆。');location.href='admin_login.aspx'</script>");
		
			}
			else
			{
				strsql="Select Groupid From Member Where MemberName=\'"+TxtFormat.InSingleLine(AdminNameTxt.Text)+"\' And MemberPass=\'"+adminpwd+"\'";
				cmd = new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if(dr.Read())
				{
					// Storing the group id as a string is enough, because the other admin pages
					// convert it with Convert.ToInt32 to look up the Groups flags.
					Session["Admin"]=dr.GetValue(0).ToString();
					dr.Close();
					strsql="Insert Into Logs (MemberName,LogContent) Values";
					strsql+="(?,\'登陆后台管理\')";
					cmd=new OleDbCommand(strsql,myconn);
					// The log records the MemberName cookie, not the name typed into the form.
					cmd.Parameters.AddWithValue("@MemberName",Request.Cookies["MemberName"].Value);
					cmd.ExecuteNonQuery();
					myconn.Close();
					Response.Redirect("index.htm");
				}
				else
				{
					myconn.Close();
					Response.Write("<script>alert('用户名或密码错误，请重新登陆。');location.href='admin_login.aspx'</script>");
				}
			}
		}
	}
}
