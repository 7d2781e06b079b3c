/*
 * Edits an existing poll chosen by the id query value. Page_Load calls CheckLogin, which redirects
 * visitors without an Admin session or MemberName cookie, opens the connection from the
 * ConnectionString setting and checks the group's Bulletin flag. On a first request with that
 * right, it fills the form through DataLoad. The button handler normalises the text, rebuilds the
 * vote counts so existing lines keep theirs, updates the row and logs the change before returning
 * to admin_poll.aspx.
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
	public class admin_polledit : System.Web.UI.Page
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

		//预处理文本
		private HtmlTextFormat.TextFormat TxtFormat=new HtmlTextFormat.TextFormat();

		//控件
		protected System.Web.UI.WebControls.RequiredFieldValidator VoteTitleValidator;
		protected System.Web.UI.WebControls.TextBox VoteTitleTxt;
		protected System.Web.UI.WebControls.CheckBox MultipleChk;
		protected System.Web.UI.WebControls.CheckBox inIndexChk;
		protected System.Web.UI.WebControls.RequiredFieldValidator VoteItemsValidator;
		protected System.Web.UI.WebControls.TextBox VoteItemsTxt;
		protected System.Web.UI.WebControls.Button PollEditBtn;
		protected System.Web.UI.HtmlControls.HtmlForm PollEditForm;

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
			this.PollEditBtn.Click += new System.EventHandler(this.PollEditBtn_Click);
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
				myconn=new OleDbConnection(strconn);
				//判断是否有管理此页面的权限
				bool rights=false;
				strsql="Select Bulletin From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read()) {rights=Convert.ToBoolean(dr.GetValue(0));}
				myconn.Close();
				if (rights==true)
				{
					// Only the first request loads from the database; on a postback the boxes keep
					// the values the user posted, and the click handler then saves those.
					if (Page.IsPostBack==false)
						DataLoad();
				}
				else
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					if (Page.IsPostBack)
						Response.End();
				}
			}
		}

		/// <summary>
		/// 数据装载
		/// </summary>
		private void DataLoad()
		{	
			// A missing id converts to 0 and leaves the form empty; a non-numeric id makes
			// Convert.ToInt32 throw.
			if (Convert.ToInt32(Request.QueryString["id"])>0)
			{
				strsql="Select * From aPoll Where Voteid=" + Convert.ToInt32(Request.QueryString["id"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read())
				{
					// Fields are read by position, so this depends on aPoll's column order: 1 is
					// the title, 2 the items, 4 Multiple and 5 inIndex.
					VoteTitleTxt.Text=TxtFormat.OutString(dr.GetValue(1).ToString());
					VoteItemsTxt.Text=TxtFormat.OutString(dr.GetValue(2).ToString());
					MultipleChk.Checked=Convert.ToBoolean(dr.GetValue(4));
					inIndexChk.Checked=Convert.ToBoolean(dr.GetValue(5));
				}
				myconn.Close();
			}
		}

		/// <summary>
		/// PollEditBtn 点击事件,修改调查项目
		/// </summary>
		private void PollEditBtn_Click(object sender, System.EventArgs e)
		{
			VoteTitleTxt.Text=TxtFormat.InSingleLine(VoteTitleTxt.Text);
			VoteItemsTxt.Text=TxtFormat.InMultiLine(VoteItemsTxt.Text,255);

			//投票计数：每项一个，原有各项的票数不变，新加的项为0
			strsql="Select VoteNum From aPoll Where Voteid=" + Convert.ToInt32(Request.QueryString["id"]);
			cmd=new OleDbCommand(strsql,myconn);
			myconn.Open();
			dr=cmd.ExecuteReader();
			// If no row matches, OldNum is empty and every item gets 0. The reader must be closed
			// before the update below, because the connection cannot run another command while a
			// reader is open on it.
			string[] OldNum=dr.Read() ? dr.GetValue(0).ToString().Split('\n') : new string[0];
			dr.Close();
			string strNum="";
			string[] Mystr=VoteItemsTxt.Text.Split('\n');
			for (int i=0;i<Mystr.Length;i++)
			{
				// Counts pair with items by line position only, and Trim strips the carriage
				// return left after splitting on '\n'. For example, stored counts "5" and "2" on
				// two lines, with three new item lines, give 5, 2 and 0.
				strNum=strNum + (i<OldNum.Length ? OldNum[i].Trim() : "0") + System.Environment.NewLine;
			}
			strNum=strNum.Trim();
			//更新调查主题
			strsql="Update aPoll Set VoteTitle=?,VoteItems=?,VoteNum=?,Multiple=" + 
				MultipleChk.Checked + ",inIndex=" + inIndexChk.Checked +  
				" Where Voteid=" + Convert.ToInt32(Request.QueryString["id"]);
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@VoteTitle",VoteTitleTxt.Text));
			cmd.Parameters.Add(new OleDbParameter("@VoteItems",VoteItemsTxt.Text));
			cmd.Parameters.Add(new OleDbParameter("@VoteNum",strNum));
			// The connection opened for the count read stays open for this update and for the log
			// insert.
			cmd.ExecuteNonQuery();
			//添加日志
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql = strsql + "(?,'修改投票内容')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName",Request.Cookies["MemberName"].Value));
			cmd.ExecuteNonQuery();
			myconn.Close();
			Response.Redirect("admin_poll.aspx");
		}
	}
}
