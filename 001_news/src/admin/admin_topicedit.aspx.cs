/*
 * Admin form that edits one topic, chosen by the id query value. CheckLogin applies the session,
 * cookie and Class-flag checks and builds myconn. On a first request, DataLoad fills the text box
 * through TextFormat.OutString. On postback, TopicEditBtn_Click writes the text back through
 * InSingleLine, logs the change and returns to the topic list.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using HtmlTextFormat;

	public class admin_topicedit : System.Web.UI.Page
	{
		private string strconn,strsql;
		private OleDbConnection myconn;
		private OleDbCommand cmd;
		private OleDbDataReader dr;
		/// <summary>
		/// One TextFormat instance serves both the load path and the save path.
		/// </summary>
		private TextFormat TxtFormat = new TextFormat();
		protected System.Web.UI.WebControls.TextBox TopicTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator TopicValidator;
		protected System.Web.UI.WebControls.Button TopicEditBtn;
		protected System.Web.UI.HtmlControls.HtmlForm TopicEditForm;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			this.CheckLogin();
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
			this.TopicEditBtn.Click += new System.EventHandler(this.TopicEditBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void CheckLogin()
		{
			if( Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null )
			{
				strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath("../" + System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn = new OleDbConnection(strconn);
				bool viewflag=false;
				strsql = "Select Class From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]) + "";
				cmd = new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					viewflag = Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if (viewflag==false)
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					Response.End();
				}
				// The box is filled only on the first request; running DataLoad on postback would
				// overwrite the user's edit before the click handler reads it.
				if (!Page.IsPostBack)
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
			// A missing or non-positive id leaves the box empty; a non-numeric id makes
			// Convert.ToInt32 throw.
			if(Convert.ToInt32(Request.QueryString["id"])>0)
			{
				strsql  = "Select Topic From aTopic Where Topicid=" + Convert.ToInt32(Request.QueryString["id"]) + "";
				cmd = new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr = cmd.ExecuteReader();
				// If no row has that Topicid, the box stays empty.
				if(dr.Read())
				{
					TopicTxt.Text = TxtFormat.OutString(dr.GetValue(0).ToString());
				}
				myconn.Close();
			}
		}

		private void TopicEditBtn_Click(object sender, System.EventArgs e)
		{
			// On postback the id is read from the query string again; a missing id converts to 0
			// and updates only rows whose Topicid is 0.
			strsql = "Update aTopic Set Topic='" + TxtFormat.InSingleLine(TopicTxt.Text) + "' Where Topicid=" + Convert.ToInt32(Request.QueryString["id"]) + "";
			cmd = new OleDbCommand(strsql,myconn);
			myconn.Open();
			cmd.ExecuteNonQuery();
			strsql  = "Insert Into Logs (MemberName,LogContent) Values";
			strsql += "(?,'修改新闻专题')";
			cmd = new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("MemberName", Request.Cookies["MemberName"].Value));
			cmd.ExecuteNonQuery();
			myconn.Close();
			Response.Redirect("admin_topic.aspx");
		}

	}
}
