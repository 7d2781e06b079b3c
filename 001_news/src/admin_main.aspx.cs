/*
 * Builds the admin home page for any logged-in session. It shows a summary of the user's group
 * permissions, server and process statistics, version and upgrade notice text, and the time spent
 * gathering them. Page_Load checks the session and cookie and, on first load only, calls DataLoad,
 * which fills the protected string fields the page renders. The Get helpers and Check each wrap
 * one probe and return a placeholder string on failure, so a denied or missing resource never
 * stops the page. sTime and eTime bracket the work in DataLoad.
 */
namespace news
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using System.Web.Configuration;
	using System.Data;
	using System.Diagnostics;
	using news.admin;

	public class admin_main : System.Web.UI.Page
	{
		string strconn;
		string strsql;

		OleDbConnection myconn;
		OleDbCommand cmd;
		OleDbDataReader dr;

		DateTime sTime,eTime;//开始时间，结束时间

		protected string MemberName; //指定浏览用户名
		protected string AdminLevel; //指定权限参数控制
		protected string ServerOS;   //服务器系统
		protected string CpuSum;     //CPU个数
		protected string CpuType;    //处理器标识
		protected string ServerSoft;     //服务器IIS版本
		protected string MachineName;    //服务器名
		protected string ServerName;     //域名
		protected string ServerPath; //绝对物理路径
		protected string ServerNet;  //CLR版本
		protected string ServerArea; //WWW服务时间区域
		protected string ServerTimeOut;  //脚本超时时限
		protected string ServerStart;    //操作系统启用总时间
		protected string PrStart;    //系统进程启用时间
		protected string AspNetN;    //进程内存使用质量
		protected string AspNetCpu;  //进程使用CPU时间
		protected string ServerSessions; //服务器Session个数
		protected string ServerApp;  //服务器Application个数
		protected string ServerCache;    //服务器Cache个数
		protected string ServerFso;  //服务器FSO
		protected string RunTime;//页面执行时间

		protected System.Web.UI.WebControls.Literal Bulletin; //升级公告
		protected System.Web.UI.WebControls.Literal VersionTxt; //系统当前版本

		private void Page_Load(object sender, System.EventArgs e)
		{
			// There is no group check here, so any session with an admin value and the cookie gets
			// through.
			if((Session["Admin"]!=null)&&(Request.Cookies["MemberName"]!=null)&&(Request.Cookies["MemberName"]!=null))
			{
				if(!Page.IsPostBack)
				{
					DataLoad();
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}

		#region Web 窗体设计器生成的代码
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		//加载数据
		private void DataLoad()
		{ 
			strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn=new OleDbConnection(strconn);

			sTime = DateTime.Now;//记时开始

			//以下是用户权限控制
			MemberName=Request.Cookies["MemberName"].Value; 
			// Group 1 is treated as the top administrator and skips the permission query.
			if (Convert.ToInt32(Session["Admin"])==1)     //检查是不是主系统管理员
			{
				AdminLevel="<br>您是系统超级管理员，拥有最高权限。<br>";
			}
			else
			{
				strsql="Select GroupName,Article,Bulletin,Class,Member,Link,Maintain From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read())
				{
					AdminLevel="<br>所属用户组："+dr.GetString(0)+"<br><br>";
					// Each group flag becomes a green check or a red cross. If no group row
					// matches, AdminLevel stays null.
					AdminLevel+="新闻管理："+(Convert.ToBoolean(dr.GetValue(1))?"<FONT color='#00CC33'>√</FONT>":"<FONT color='red'>×</FONT>")+"<br>";
					AdminLevel+="公告/调查管理："+(Convert.ToBoolean(dr.GetValue(2))?"<FONT color='#00CC33'>√</FONT>":"<FONT color='red'>×</FONT>")+"<br>";
					AdminLevel+="分类管理："+(Convert.ToBoolean(dr.GetValue(3))?"<FONT color='#00CC33'>√</FONT>":"<FONT color='red'>×</FONT>")+"<br>";
					AdminLevel+="会员管理："+(Convert.ToBoolean(dr.GetValue(4))?"<FONT color='#00CC33'>√</FONT>":"<FONT color='red'>×</FONT>")+"<br>";
					AdminLevel+="友情链接管理："+(Convert.ToBoolean(dr.GetValue(5))?"<FONT color='#00CC33'>√</FONT>":"<FONT color='red'>×</FONT>")+"<br>";
					AdminLevel+="系统维护："+(Convert.ToBoolean(dr.GetValue(6))?"<FONT color='#00CC33'>√</FONT>":"<FONT color='red'>×</FONT>")+"<br>";
				}
				myconn.Close();
			}
			//以下是系统信息检测
			ServerOS    = System.Environment.OSVersion.ToString();  //操作系统类型
			CpuSum        = System.Environment.GetEnvironmentVariable("NUMBER_OF_PROCESSORS");  //获取CPU个数
			CpuType      = System.Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"); //获取处理器标示
			ServerSoft       = Request.ServerVariables["SERVER_SOFTWARE"];    //IIS版本
			MachineName = Server.MachineName;   //服务器名
			ServerName       = Request.ServerVariables["SERVER_NAME"];    //域名
			ServerPath   = Request.ServerVariables["APPL_PHYSICAL_PATH"];    //硬盘路径
			int Build = System.Environment.Version.Build;   //获取CLR内部版本号
			int Major = System.Environment.Version.Major;   //获取CLR主版本号
			int Minor = System.Environment.Version.Minor;   //获取CLR子版本号
			int Revision = System.Environment.Version.Revision;   //获取CLR修订版本号
			ServerNet = ".NET&nbsp;CLR&nbsp;" + Major + "." + Minor + "." + Build + "." + Revision;//获取CLR版本号
			// This is the gap between local and UTC time in hours. A positive offset gets a "+"
			// prefix, so eight hours shows "+8"; negative values carry their own sign, and zero
			// shows as "0".
			ServerArea = DateTime.Now.Subtract(DateTime.UtcNow).TotalHours > 0 ? "+" + DateTime.Now.Subtract(DateTime.UtcNow).TotalHours : DateTime.Now.Subtract(DateTime.UtcNow).TotalHours.ToString(); //服务器时间区域
			ServerTimeOut   = Server.ScriptTimeout.ToString();//脚本超时间隔
			// TickCount counts milliseconds since the system started. Dividing by 3,600,000 gives
			// hours, so 7,200,000 shows "2.00".
			ServerStart     = (System.Environment.TickCount / 3600000.0).ToString("N2");  //系统运行时间
			PrStart  = GetPrStart(); //进程运行时间
			AspNetN  = GetAspNetN(); //进程内存使用量
			AspNetCpu = GetAspNetCpu();  //进程CPU使用时间
			ServerSessions        = Session.Contents.Count.ToString(); //Session个数
			ServerApp        = Application.Contents.Count.ToString();    //Application个数
			ServerCache      = Cache.Count.ToString();  //Cache个数
			ServerFso    = Check("Scripting.FileSystemObject");               //FSO版本
			// This value, with the seconds suffix, replaces the one set above and is the one the
			// page shows.
			ServerTimeOut   = Server.ScriptTimeout.ToString() + "秒"; //访问时限

			//获取系统版本
			news.admin.Version Ver=new news.admin.Version();
			//显示版本信息
			VersionTxt.Visible=true;
			// The version and notice text come from the Ver and Bulletin properties of the Version
			// object.
			VersionTxt.Text=Ver.Ver;
			//显示升级公告
			Bulletin.Visible=true;
			Bulletin.Text=Ver.Bulletin;
			//计算执行毫秒数
			eTime = DateTime.Now;
			// Covers everything from sTime on, including the group query and every probe.
			RunTime=(eTime-sTime).TotalMilliseconds.ToString();
		}

		//获取进程使用内存大小
		private string GetAspNetN()
		{
			// WorkingSet is in bytes, so two divisions by 1024 give megabytes; 52,428,800 bytes
			// shows "50.00M". Any exception while reading the process returns "未知".
			try 
			{
				//进程使用内存大小
				return (Process.GetCurrentProcess().WorkingSet  / 1024.0 / 1024.0).ToString("N2") + "M";  
			}
			catch 
			{
				return "未知";
			}
		}

		//获取进程使用CPU时间
		private string GetAspNetCpu()
		{
			// Total CPU time of the current process, rounded to whole seconds by the N0 format;
			// any exception returns "未知".
			try 
			{
				//进程CPU使用时间
				return Process.GetCurrentProcess().TotalProcessorTime.TotalSeconds.ToString("N0");
			}
			catch 
			{
				return "未知";
			}
		}

		//获取进程启动时间
		private string GetPrStart()
		{
			// The process start time is shown in the server's default date format; any exception
			// returns "未知".
			try 
			{
				//进程启动时间
				return Process.GetCurrentProcess().StartTime.ToString();
			}
			catch 
			{
				return "未知";
			}
		}

		//检测组件状况
		private string Check(string obj)
		{
			// Returns "支持" only if a COM object with this ProgID can be created; any failure
			// reports "不支持".
			try
			{
				Server.CreateObject(obj);
				return "支持";
			}
			catch
			{
				return "不支持";
			}
		}
	}
}
