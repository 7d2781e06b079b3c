/*
 * Signs members in and shows their status. A first GET that carries both member cookies is checked
 * by DataLoad against the Member table. A valid, unlocked member gets the logged-in panel; a
 * locked or unknown one has both cookies expired and is redirected back here. A postback from the
 * login button checks the typed name and password, writes both cookies with the chosen lifetime,
 * counts the login, and redirects here so that the cookie path runs.
 */
namespace news
{
	using System;
	using System.Web.UI.WebControls;
	using System.Data;
	using System.Data.OleDb;
	using HtmlTextFormat;
	
	public class login : System.Web.UI.Page
	{
		TextFormat TxtFormat = new TextFormat();

		string strconn;
		string strsql;
		
		OleDbConnection myconn;
		OleDbCommand cmd;
		OleDbDataReader dr;
		
		protected int MemberAddNum;
		protected string MemberName;

		protected System.Web.UI.WebControls.Button LoginBtn;
		protected System.Web.UI.WebControls.TextBox MemberNameTxt;
		protected System.Web.UI.WebControls.TextBox MemberPassTxt;
		protected System.Web.UI.WebControls.DropDownList KeepLoginDrop;
		protected System.Web.UI.WebControls.Panel LogoutPan;
		protected System.Web.UI.WebControls.Panel AdminLoginPan;
		protected System.Web.UI.WebControls.Panel LoginPan;
		protected System.Web.UI.HtmlControls.HtmlForm LogForm;
		protected System.Web.UI.WebControls.RequiredFieldValidator MemberNameValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator MemberPassValidator;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The connection is built on every request, postbacks included, because LoginBtn_Click
			// uses it.
			strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn = new OleDbConnection(strconn);
			
			if(!this.Page.IsPostBack)
			{  
				if(Request.Cookies["MemberName"] != null && Request.Cookies["MemberPass"] != null)
				{
					DataLoad();
				}
				else
				{
					// Without both cookies the logged-in panel is hidden.
					LoginPan.Visible = false;
				}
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
			this.LoginBtn.Click += new System.EventHandler(this.LoginBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		
		private void DataLoad()
		{
			strsql = "Select MemberName,AddNum,Groupid,MemberLock From Member Where MemberName=? And MemberPass=?";
			
			cmd = new OleDbCommand(strsql,myconn);
			// Both cookie values pass through InSingleLine and must match the name and the stored
			// password in the same row.
			cmd.Parameters.Add(new OleDbParameter("@MemberName",TxtFormat.InSingleLine(Request.Cookies["MemberName"].Value)));
			cmd.Parameters.Add(new OleDbParameter("@MemberPass",TxtFormat.InSingleLine(Request.Cookies["MemberPass"].Value)));
			myconn.Open();
			dr = cmd.ExecuteReader();
			if(dr.Read() == true)
			{
				// Column 3 is MemberLock; a locked member loses both cookies, which are set to
				// expire a day in the past, and the redirect ends the request.
				if(Convert.ToBoolean(dr.GetValue(3)))
				{
					myconn.Close();
					Response.Cookies["MemberName"].Expires = DateTime.Now.AddDays(-1);
					Response.Cookies["MemberPass"].Expires = DateTime.Now.AddDays(-1);
					Response.Redirect("login.aspx");
				}
				else
				{
					MemberName = dr.GetString(0);
					MemberAddNum =Convert.ToInt32(dr.GetValue(1));
					// Any Groupid above 0 shows the admin panel.
					if(Convert.ToByte(dr.GetValue(2))>0)
						AdminLoginPan.Visible = true;
					else
						AdminLoginPan.Visible = false;
					LoginPan.Visible = true;
					LogoutPan.Visible = false;
		
					myconn.Close();
				}
			}
			else
			{
				// A cookie pair that matches no member is expired in the same way, and the reload
				// then takes the path without cookies.
				myconn.Close();
				Response.Cookies["MemberName"].Expires = DateTime.Now.AddDays(-1);
				Response.Cookies["MemberPass"].Expires = DateTime.Now.AddDays(-1);
				Response.Redirect("login.aspx");
			}
		}
		
		private void LoginBtn_Click(object sender, System.EventArgs e)
		{
			// The name and password are normalised before the query, and these same values are the
			// ones later written into the cookies that DataLoad checks.
			MemberNameTxt.Text = TxtFormat.InSingleLine(MemberNameTxt.Text);
			MemberPassTxt.Text = TxtFormat.InPassWord(MemberPassTxt.Text);

			strsql = "Select AddNum,Groupid,MemberLock From Member Where MemberName=? And MemberPass=?";

			cmd = new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName",MemberNameTxt.Text));
			cmd.Parameters.Add(new OleDbParameter("@MemberPass",MemberPassTxt.Text));
			myconn.Open();
			dr = cmd.ExecuteReader();
			if(dr.Read() == true)
			{
				
				if(Convert.ToBoolean(dr.GetValue(2)))
				{
					myconn.Close();
					Response.Write("<script>alert('该帐号已被冻结！');location.href='login.aspx'</script>");
				}
				else
				{
					// Choices 1 to 4 keep the cookies for a day, a week, a month or a year; any
					// other value sets no expiry, which leaves them as browser-session cookies.
					switch(KeepLoginDrop.SelectedValue)
					{
						case "1":
							Response.Cookies["MemberName"].Expires = DateTime.Now.AddDays(1);
							Response.Cookies["MemberPass"].Expires = DateTime.Now.AddDays(1);
							break;
						case "2":
							Response.Cookies["MemberName"].Expires = DateTime.Now.AddDays(7);
							Response.Cookies["MemberPass"].Expires = DateTime.Now.AddDays(7);
							break;
						case "3":
							Response.Cookies["MemberName"].Expires = DateTime.Now.AddMonths(1);
							Response.Cookies["MemberPass"].Expires = DateTime.Now.AddMonths(1);
							break;
						case "4":
							Response.Cookies["MemberName"].Expires = DateTime.Now.AddYears(1);
							Response.Cookies["MemberPass"].Expires = DateTime.Now.AddYears(1);
							break;
					}
					
					Response.Cookies["MemberName"].Value = MemberNameTxt.Text;
					Response.Cookies["MemberPass"].Value = MemberPassTxt.Text;
					
					MemberAddNum = Convert.ToInt32(dr.GetValue(0));
					if(Convert.ToByte(dr.GetValue(1))>0)
						AdminLoginPan.Visible = true;


					strsql = "Update Member Set LogTimes=LogTimes+1,LastLog=Now() Where MemberName=?";
					// The reader is closed before the update runs because the connection cannot
					// execute another command while a reader is open on it.
					dr.Close();
					cmd = new OleDbCommand(strsql,myconn);
					cmd.Parameters.Add(new OleDbParameter("@MemberName",MemberNameTxt.Text));
					cmd.ExecuteNonQuery();
		
					myconn.Close();
		
					// The redirect turns the postback into a fresh GET that carries the new
					// cookies, so DataLoad shows the logged-in view.
					Response.Redirect("login.aspx");
				}
			}
			else
			{
				myconn.Close();
				Response.Write("<script>alert('用户名或密码错误！');location.href='login.aspx'</script>");
			}
		}
	}
}
