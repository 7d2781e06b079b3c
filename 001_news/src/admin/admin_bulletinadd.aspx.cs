/*
 * Form for adding a bulletin. Each request checks the admin session, the MemberName cookie and the
 * group's Bulletin flag in Groups, and a refused postback ends before the click handler runs.
 * Nothing is loaded on first view, so an allowed request just shows the empty form. Submitting
 * stores the title, body, member name and end date in aBulletin, adds a Logs entry and returns to
 * the bulletin list.
 */
namespace news.admin {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using HtmlTextFormat;
	
	public class admin_bulletinadd : System.Web.UI.Page {
		string strconn,strsql;
		OleDbConnection myconn;
		OleDbCommand cmd;
		OleDbDataReader dr;

		protected System.Web.UI.WebControls.RequiredFieldValidator BulletinTitleValidator;
		protected System.Web.UI.WebControls.TextBox BulletinTitleTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator BulletinBodyValidator;
		protected System.Web.UI.WebControls.Button BulletinAddBtn;
		protected System.Web.UI.WebControls.TextBox EndDateTxt;
		protected FreeTextBoxControls.FreeTextBox BulletinBodyTxt;
		protected System.Web.UI.HtmlControls.HtmlForm BulletinAddForm;

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e) {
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
		private void InitializeComponent() {    
			this.BulletinAddBtn.Click += new System.EventHandler(this.BulletinAddBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e) {
			CheckLogin();
		}
		
		private void CheckLogin() {
			if (Session["Admin"] != null && Request.Cookies["MemberName"] != null && Request.Cookies["MemberName"] != null){
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				#region 加载
				bool Grade=false;
				strsql="Select Bulletin From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read()){
					Grade=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				// When access is refused on first load, the script is written but the page still
				// renders; the script's location change takes the browser away.
				if (!Grade){
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					if (Page.IsPostBack){
						Response.End();
					}
				}
				#endregion
			}
			else{
				Response.Redirect("admin_login.aspx");
			}
		}
		
		private void BulletinAddBtn_Click(object sender, System.EventArgs e) {
			TextFormat TxtFormat=new TextFormat();
			// The ? parameters are positional, so they must be added in column order: title, body,
			// member name, end date.
			strsql="Insert Into aBulletin (BulletinTitle,BulletinBody,MemberName,EndDate) Values(?,?,?,?)";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@BulletinTitle",TxtFormat.InSingleLine(BulletinTitleTxt.Text)));
			// Every single quote is removed from the editor's body text before storage.
			cmd.Parameters.Add(new OleDbParameter("@BulletinBody",BulletinBodyTxt.Text.Replace("'","")));
			cmd.Parameters.Add(new OleDbParameter("@MemberName",Request.Cookies["MemberName"].Value));
			// The end date goes in as raw text, so the OLE DB provider does the conversion to a
			// date.
			cmd.Parameters.Add(new OleDbParameter("@EndDate",EndDateTxt.Text));
			myconn.Open();
			cmd.ExecuteNonQuery();

			// The log insert reuses the open connection, with the member name again taken from the
			// cookie.
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="(?,'添加公告')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName",Request.Cookies["MemberName"].Value));
			cmd.ExecuteNonQuery();

			myconn.Close();
			Response.Redirect("admin_bulletin.aspx");
		}
	}
}
