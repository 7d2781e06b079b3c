/*
 * Gathers site-wide counts for a statistics page into sState. CheckLogin redirects visitors
 * without an Admin session or MemberName cookie and builds the connection. Only on the first
 * request does it read the group's Maintain flag and, with that right, run DataLoad. DataLoad
 * opens the connection once and runs one Count query per field of NewsState, storing each scalar
 * result before closing.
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
	public class admin_resetnum : System.Web.UI.Page
	{
		#region "定义变量"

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

		#endregion

		#region "定义属性"

		/// <summary>
		/// 计数属性
		/// </summary>
		protected NewsState sState;
		/// <summary>
		/// Plain int fields, one per counted figure. sState starts with every field at 0, so on a
		/// postback or without the Maintain right all counts stay 0. sState must stay a field,
		/// because DataLoad assigns its members directly, which a struct property would not allow.
		/// </summary>
		protected struct NewsState 
		{
			public int BulletinNum;
			public int BulletinEnd;
			public int ClassNum;
			public int ImgClassNum;
			public int KeyNum;
			public int LinkNum;
			public int PassLinkNum;
			public int PollNum;
			public int PollIndexNum;
			public int NewsNum;
			public int ImgNewsNum;
			public int UncheckNewsNum;
			public int TopicNum;
			public int GroupNum;
			public int MessageNum;
			public int MemberNum;
			public int AdminNum;
			public int VipNum;
			public int MemberLockNum;
			public int PopMenuNum;
			public int RemarkNum;
		}

		#endregion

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
				// Postbacks skip both the rights check and DataLoad; InitializeComponent wires
				// only Load, so this page has no button handler of its own.
				if (Page.IsPostBack==false)
				{
					//判断是否有管理此页面的权限
					bool rights=false;
					strsql="Select Maintain From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
					cmd=new OleDbCommand(strsql,myconn);
					myconn.Open();
					dr=cmd.ExecuteReader();
					if (dr.Read()) {rights=Convert.ToBoolean(dr.GetValue(0));}
					myconn.Close();
					if (rights==true)
					{
						DataLoad();
					}
					else
					{
						// Nothing ends the request after the alert, so the page still renders,
						// with every count at 0.
						Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					}
				}
			}
		}

		/// <summary>
		/// 数据装载
		/// </summary>
		private void DataLoad()
		{			
			// One open connection serves every query below; each ExecuteScalar returns the single
			// Count value, which Convert.ToInt32 stores.
			myconn.Open();
			//公告数量
			strsql="Select Count(Bulletinid) From aBulletin";
			cmd=new OleDbCommand(strsql,myconn);
			sState.BulletinNum=Convert.ToInt32(cmd.ExecuteScalar());
			//过期公告
			strsql="Select Count(Bulletinid) From aBulletin Where DateDiff('D',EndDate,Date())>0";
			cmd=new OleDbCommand(strsql,myconn);
			sState.BulletinEnd=Convert.ToInt32(cmd.ExecuteScalar());
			//栏目数量
			strsql="Select Count(Classid) From aClass";
			cmd=new OleDbCommand(strsql,myconn);
			sState.ClassNum=Convert.ToInt32(cmd.ExecuteScalar());
			//图片栏目数量
			strsql="Select Count(Classid) From aClass Where ImgClass=true";
			cmd=new OleDbCommand(strsql,myconn);
			sState.ImgClassNum=Convert.ToInt32(cmd.ExecuteScalar());
			//关键词数量
			strsql="Select Count(Keyid) From aKey";
			cmd=new OleDbCommand(strsql,myconn);
			sState.KeyNum=Convert.ToInt32(cmd.ExecuteScalar());
			//链接数量
			strsql="Select Count(Linkid) From aLink";
			cmd=new OleDbCommand(strsql,myconn);
			sState.LinkNum=Convert.ToInt32(cmd.ExecuteScalar());
			//通过的链接
			strsql="Select Count(Linkid) From aLink Where LinkPassed=true";
			cmd=new OleDbCommand(strsql,myconn);
			sState.PassLinkNum=Convert.ToInt32(cmd.ExecuteScalar());
			//调查数量
			strsql="Select Count(Voteid) From aPoll";
			cmd=new OleDbCommand(strsql,myconn);
			sState.PollNum=Convert.ToInt32(cmd.ExecuteScalar());
			//显示首页的调查
			strsql="Select Count(Voteid) From aPoll Where inIndex=true";
			cmd=new OleDbCommand(strsql,myconn);
			sState.PollIndexNum=Convert.ToInt32(cmd.ExecuteScalar());
			//新闻数量
			strsql="Select Count(Articleid) From Article";
			cmd=new OleDbCommand(strsql,myconn);
			sState.NewsNum=Convert.ToInt32(cmd.ExecuteScalar());
			//图片新闻
			strsql="Select Count(Articleid) From Article Where ImgNews=1";
			cmd=new OleDbCommand(strsql,myconn);
			sState.ImgNewsNum=Convert.ToInt32(cmd.ExecuteScalar());
			//待审新闻
			strsql="Select Count(Articleid) From Article_nc";
			cmd=new OleDbCommand(strsql,myconn);
			sState.UncheckNewsNum=Convert.ToInt32(cmd.ExecuteScalar());
			//专题数量
			strsql="Select Count(Topicid) From Atopic";
			cmd=new OleDbCommand(strsql,myconn);
			sState.TopicNum=Convert.ToInt32(cmd.ExecuteScalar());
			//部门数量
			strsql="Select Count(Groupid) From Groups";
			cmd=new OleDbCommand(strsql,myconn);
			sState.GroupNum=Convert.ToInt32(cmd.ExecuteScalar());
			//留言数量
			strsql="Select Count(id) From GuestBook";
			cmd=new OleDbCommand(strsql,myconn);
			sState.MessageNum=Convert.ToInt32(cmd.ExecuteScalar());
			//会员数量
			strsql="Select Count(Memberid) From Member";
			cmd=new OleDbCommand(strsql,myconn);
			sState.MemberNum=Convert.ToInt32(cmd.ExecuteScalar());
			//管理员数量
			strsql="Select Count(Memberid) From Member Where Groupid>0";
			cmd=new OleDbCommand(strsql,myconn);
			sState.AdminNum=Convert.ToInt32(cmd.ExecuteScalar());
			//VIP用户
			strsql="Select Count(Memberid) From Member Where Vip=true";
			cmd=new OleDbCommand(strsql,myconn);
			sState.VipNum=Convert.ToInt32(cmd.ExecuteScalar());
			//锁定用户
			strsql="Select Count(Memberid) From Member Where MemberLock=true";
			cmd=new OleDbCommand(strsql,myconn);
			sState.MemberLockNum=Convert.ToInt32(cmd.ExecuteScalar());
			//热门链接
			strsql="Select Count(Menuid) From PopMenu";
			cmd=new OleDbCommand(strsql,myconn);
			sState.PopMenuNum=Convert.ToInt32(cmd.ExecuteScalar());
			//新闻评论
			strsql="Select Count(Remarkid) From Remark";
			cmd=new OleDbCommand(strsql,myconn);
			sState.RemarkNum=Convert.ToInt32(cmd.ExecuteScalar());
			myconn.Close();
			Dispose();
		}
	}
}
