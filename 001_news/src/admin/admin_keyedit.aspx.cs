/*
 * Edits the keyword given by the id query value, after the same Article-right check as the other
 * keyword pages. The first request fills the name, URL and alt boxes from that row. The button's
 * postback checks whether the new name already belongs to a different key; if so it refuses with
 * an alert, otherwise it updates the row, logs it and returns to the list. DataLoad and the click
 * handler share CheckLogin's connection.
 */
using System;
using System.Data;
using System.Data.OleDb;
using HtmlTextFormat;

namespace news.admin
{
	/// <summary>
	/// admin_keyedit 的摘要说明。
	/// </summary>
	public class admin_keyedit : System.Web.UI.Page
	{
		private string strconn,strsql;
		private OleDbConnection myconn;
		private OleDbCommand cmd;
		private OleDbDataReader dr;
		private TextFormat TxtFormat=new TextFormat();

        // controls
		protected System.Web.UI.WebControls.RequiredFieldValidator LinkNameValidator;
		protected System.Web.UI.WebControls.TextBox KeyNameTxt;
		protected System.Web.UI.WebControls.RegularExpressionValidator KeyUrlValidator;
		protected System.Web.UI.WebControls.TextBox KeyAltTxt;
		protected System.Web.UI.WebControls.Button KeyEditBtn;
		protected System.Web.UI.WebControls.TextBox KeyUrlTxt;
		protected System.Web.UI.HtmlControls.HtmlForm KeyEditForm;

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
			this.KeyEditBtn.Click += new System.EventHandler(this.KeyEditBtn_Click);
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
				strsql = "Select Article From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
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
			// A missing id converts to 0, so nothing is loaded and the boxes stay empty.
			if(Convert.ToInt32(Request.QueryString["id"])>0)
			{
				// load the key data
				strsql = "Select * From aKey Where Keyid=" + Convert.ToInt32(Request.QueryString["id"]);
				cmd = new OleDbCommand(strsql , myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					// The name and alt text pass through TxtFormat.OutString before display, while
					// the URL in column 2 is shown exactly as stored.
					KeyNameTxt.Text = TxtFormat.OutString(dr.GetValue(1).ToString());
					KeyUrlTxt.Text = dr.GetValue(2).ToString();
					KeyAltTxt.Text = TxtFormat.OutString(dr.GetValue(3).ToString());
				}
				myconn.Close();
			}
		}
		
		private void KeyEditBtn_Click(object sender, System.EventArgs e)
		{
			// check if the key exists
			strsql = "Select Keyid,KeyName From aKey Where KeyName='" + TxtFormat.InSingleLine(KeyNameTxt.Text) + "'";
			cmd = new OleDbCommand(strsql , myconn);
			// convert the textbox to match the database
			KeyAltTxt.Text = TxtFormat.InSingleLine(KeyAltTxt.Text);
			if(KeyAltTxt.Text=="")
			{
				KeyAltTxt.Text = "null";
			}
			else
			{
				KeyAltTxt.Text = "'" + KeyAltTxt.Text + "'";
			}
			// check if the key has been in the database
			myconn.Open();
			dr = cmd.ExecuteReader();
			if (dr.Read())
			{
				// the name is another key's: neither key is changed
				if (Convert.ToInt32(dr.GetValue(0))!=Convert.ToInt32(Request.QueryString["id"]))
				{
					// The connection is closed before returning, because the close and redirect
					// steps at the end of this method are skipped on this path.
					myconn.Close();
					Response.Write("<script>alert('关键字已存在。');location.href='admin_keyedit.aspx?id=" + Convert.ToInt32(Request.QueryString["id"]) + "'</script>");
					return;
				}
				// the key keeps its name: update it
				strsql = "Update aKey Set KeyName='" + TxtFormat.InSingleLine(KeyNameTxt.Text) + "',KeyUrl='" + TxtFormat.InSingleLine(KeyUrlTxt.Text) + "',KeyAlt=" + KeyAltTxt.Text + " Where Keyid=" + Convert.ToInt32(dr.GetValue(0));
				cmd = new OleDbCommand(strsql, myconn);
				// The Update text has already taken the Keyid from the reader. The reader is
				// closed now, before the command runs on the same connection.
				dr.Close();
				cmd.ExecuteNonQuery();
			}
			else
			{
				// No key has the new name, so the row given by the query id is renamed. The reader
				// is closed first to free the connection.
				dr.Close();
				// update the database
				strsql = "Update aKey Set KeyName='" + TxtFormat.InSingleLine(KeyNameTxt.Text) + "',KeyUrl='" + TxtFormat.InSingleLine(KeyUrlTxt.Text) + "',KeyAlt=" + KeyAltTxt.Text + " Where Keyid=" + Convert.ToInt32(Request.QueryString["id"]);
				cmd = new OleDbCommand(strsql, myconn);
				cmd.ExecuteNonQuery();
			}
			// add the log
			strsql = "Insert Into Logs (MemberName,LogContent) Values";
			strsql = strsql + "(?,'修改关键字')";
			cmd = new OleDbCommand(strsql, myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName", Request.Cookies["MemberName"].Value));
			// The log row is written on the same open connection for both update paths.
			cmd.ExecuteNonQuery();
			myconn.Close();
			Response.Redirect("admin_key.aspx");
		}
	}
}
