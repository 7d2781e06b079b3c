/*
 * Handles the admin form that creates a poll. Page_Load runs CheckLogin, which sends visitors
 * without an Admin session or MemberName cookie to the login page. It then builds the connection
 * from the ConnectionString app setting and reads the group's Bulletin flag to decide access. The
 * button handler relies on that connection: it normalises the title and items through TextFormat,
 * stores a zero count for every item line, writes a log row under the cookie's member name and
 * returns to admin_poll.aspx.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using HtmlTextFormat;

namespace news.admin
{
	/// <summary>
	/// 针对 web 应用程序的综合类信息
	/// </summary>
	public class admin_polladd : System.Web.UI.Page
	{
		//私有变量
		/// <summary>
		/// 数据连接
		/// </summary>
		private string strconn;
		/// <summary>
		/// SQL语句
		/// </summary>
		private string strsql;
		/// <summary>
		/// 数据连接
		/// </summary>
		private OleDbConnection myconn;
		/// <summary>
		/// OleDbCommand
		/// </summary>
		private OleDbCommand cmd;
		/// <summary>
		/// OleDbDataReader
		/// </summary>
		private OleDbDataReader dr;

		//控件
		protected System.Web.UI.WebControls.RequiredFieldValidator VoteTitleValidator;
		protected System.Web.UI.WebControls.TextBox VoteTitleTxt;
		protected System.Web.UI.WebControls.CheckBox MultipleChk;
		protected System.Web.UI.WebControls.CheckBox inIndexChk;
		protected System.Web.UI.WebControls.RequiredFieldValidator VoteItemsValidator;
		protected System.Web.UI.WebControls.TextBox VoteItemsTxt;
		protected System.Web.UI.WebControls.Button PollAddBtn;
		protected System.Web.UI.HtmlControls.HtmlForm PollAddForm;

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.PollAddBtn.Click += new System.EventHandler(this.PollAddBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Page_Load 事件,代码执行结构
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLogin();
		}

		private void CheckLogin()
		{
			if (Session["Admin"] == null || Request.Cookies["MemberName"]==null || Request.Cookies["MemberName"]==null)
			{
				//没有登陆的用户，跳转到登陆页面
				Response.Redirect("admin_login.aspx");
			}
			else
			{
				//建立数据连接
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + 
					Server.MapPath("../" + System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				// myconn is created only here, and PollAddBtn_Click uses it without building its
				// own, so the handler depends on the Load event firing before the click event.
				myconn=new OleDbConnection(strconn);
				//判断是否有管理此页面的权限
				bool rights=false;
				// Convert.ToInt32 turns the session value into a number before it goes into the
				// query text; a group with no matching row leaves rights false.
				strsql="Select Bulletin From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read())
				{
					rights=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				if (rights==false)
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					// On a postback, Response.End stops the request here, so the click handler
					// never runs for a group without the Bulletin right; on a first request the
					// page still renders after the alert script.
					if (Page.IsPostBack)
						Response.End();
				}
			}
		}

		/// <summary>
		/// PollAddBtn 点击事件,添加调查项目
		/// </summary>
		private void PollAddBtn_Click(object sender, System.EventArgs e)
		{
			TextFormat TxtFormat=new TextFormat();
			VoteTitleTxt.Text=TxtFormat.InSingleLine(VoteTitleTxt.Text);
			VoteItemsTxt.Text=TxtFormat.InMultiLine(VoteItemsTxt.Text,255);

			//投票计数
			string strNum="";
			// One count is written per item line. For items "A\nB\nC" the split gives three parts,
			// so the loop builds "0" three times, each followed by Environment.NewLine, and Trim
			// drops the final newline to leave three zeros on separate lines.
			string[] Mystr=VoteItemsTxt.Text.Split('\n');
			for (int i=0;i<Mystr.Length;i++)
			{
				strNum=strNum + "0" + System.Environment.NewLine;
			}
			strNum=strNum.Trim();
			//添加数据
			strsql="Insert Into aPoll (VoteTitle,VoteItems,VoteNum,Multiple,inIndex) Values(?,?,?," 
				+ MultipleChk.Checked + "," + inIndexChk.Checked + ")";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@VoteTitle",VoteTitleTxt.Text));
			cmd.Parameters.Add(new OleDbParameter("@VoteItems",VoteItemsTxt.Text));
			cmd.Parameters.Add(new OleDbParameter("@VoteNum",strNum));
			myconn.Open();
			// The connection stays open so the log insert below runs on it too; it is closed only
			// after both commands.
			cmd.ExecuteNonQuery();
			//添加日志
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql = strsql + "(?,'添加调查项目')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName",Request.Cookies["MemberName"].Value));
			cmd.ExecuteNonQuery();
			myconn.Close();
			Response.Redirect("admin_poll.aspx");
		}
	}
}
