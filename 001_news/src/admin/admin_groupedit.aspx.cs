/*
 * Edits an existing member group chosen by the id query value. It runs the same Member-permission
 * check as the add page. On the first, non-postback request it reads the group's row into the name
 * box and six check boxes; the button's postback writes them back with an Update and logs the
 * change. Group 1 is read-only: its form is disabled on load, and its postback is redirected
 * before any update. DataLoad and the click handler both use the connection that CheckLogin
 * creates.
 */
using System;
using System.Data;
using System.Data.OleDb;
using HtmlTextFormat;

namespace news.admin
{
	/// <summary>
	/// admin_groupedit 的摘要说明。
	/// </summary>
	public class admin_groupedit : System.Web.UI.Page
	{
		private string strconn,strsql;
		private OleDbConnection myconn;
		private OleDbCommand cmd;
		private OleDbDataReader dr;
        private TextFormat TxtFormat=new TextFormat();

        // controls
		protected System.Web.UI.WebControls.TextBox GroupNameTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator GroupNameValidator;
		protected System.Web.UI.HtmlControls.HtmlForm GroupEditForm;
		protected System.Web.UI.WebControls.Button GroupEditBtn;
		protected System.Web.UI.WebControls.CheckBox ArticleChk;
		protected System.Web.UI.WebControls.CheckBox BulletinChk;
		protected System.Web.UI.WebControls.CheckBox ClassChk;
		protected System.Web.UI.WebControls.CheckBox MemberChk;
		protected System.Web.UI.WebControls.CheckBox LinkChk;
		protected System.Web.UI.WebControls.CheckBox MaintainChk;

		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLogin();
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
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.GroupEditBtn.Click += new System.EventHandler(this.GroupEditBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void CheckLogin()
		{
			if((Session["Admin"]!=null) && (Request.Cookies["MemberName"]!=null) && (Request.Cookies["MemberName"]!=null))
			{
				// connect to the database
				strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath("../" + System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn = new OleDbConnection(strconn);
				// load the data
				bool rights=false;
				// if the user has the permission
				strsql = "Select Member From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
				cmd = new OleDbCommand(strsql , myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					rights = Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if(!rights)
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					Response.End();
				}
				else if(!Page.IsPostBack)
				{
					DataLoad();
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}

		private void DataLoad()
		{
			// Convert.ToInt32 gives 0 for a missing id, so a plain request without ?id= loads
			// nothing and leaves the controls empty.
			if(Convert.ToInt32(Request.QueryString["id"])>0)
			{
				// load group data
				strsql = "Select * From Groups Where Groupid=" + Convert.ToInt32(Request.QueryString["id"]);
				cmd = new OleDbCommand(strsql , myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					// Columns are read by position in the Groups table. Column 1 is the name, and
					// columns 3 through 8 are the six flags in the same order the Update writes
					// them; column 2 is not read.
					GroupNameTxt.Text = TxtFormat.OutString(dr.GetValue(1).ToString());
					ArticleChk.Checked = Convert.ToBoolean(dr.GetValue(3));
					BulletinChk.Checked = Convert.ToBoolean(dr.GetValue(4));
					ClassChk.Checked = Convert.ToBoolean(dr.GetValue(5));
					MemberChk.Checked = Convert.ToBoolean(dr.GetValue(6));
					LinkChk.Checked = Convert.ToBoolean(dr.GetValue(7));
					MaintainChk.Checked = Convert.ToBoolean(dr.GetValue(8));
				}
				myconn.Close();
				// to the system manager
				if(Convert.ToInt32(Request.QueryString["id"])==1)
				{
					// Disabling the form stops group 1 from being edited in the browser. The click
					// handler checks the id again on the server.
					GroupEditForm.Disabled = true;
				}
			}
		}

		private void GroupEditBtn_Click(object sender, System.EventArgs e)
		{
			// the system manager group, whose form is disabled, is not changed
			if(Convert.ToInt32(Request.QueryString["id"])==1)
			{
				// Redirect ends the request, so the Update below never runs for group 1.
				Response.Redirect("admin_group.aspx");
			}
			// The id comes from the postback URL, which still carries ?id= from the first request.
			// The booleans are written as True or False, e.g. Article=True,Bulletin=False.
			strsql = "Update Groups Set GroupName='" + TxtFormat.InSingleLine(GroupNameTxt.Text) +"',Article="+ ArticleChk.Checked +",Bulletin="+ BulletinChk.Checked +",Class="+ ClassChk.Checked +",Member="+ MemberChk.Checked +",Link="+ LinkChk.Checked +",Maintain="+ MaintainChk.Checked + " Where Groupid=" + Convert.ToInt32(Request.QueryString["id"]);
			cmd = new OleDbCommand(strsql, myconn);
			myconn.Open();
			cmd.ExecuteNonQuery();
			// add the log
			strsql = "Insert Into Logs (MemberName,LogContent) Values";
			strsql = strsql + "(?,'修改会员分组')";
			cmd = new OleDbCommand(strsql, myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName", Request.Cookies["MemberName"].Value));
			cmd.ExecuteNonQuery();
			myconn.Close();
			Response.Redirect("admin_group.aspx");
		}
	}
}
