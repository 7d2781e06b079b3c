/*
 * Lets users whose group passes the maintenance check see the database file size, compact the Jet
 * database, and switch the site between open and closed with a message. CheckLogin runs on every
 * request and sets the database path and connection that DataLoad and both click handlers rely on.
 * On first load, DataLoad reads the state and message from the XML config file and keeps the
 * current state in ViewState. On postback the close handler reads that state and writes the
 * opposite one back. Each action writes a log row and redirects to reload the page.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using System.IO;
	using System.Xml;
	using System.Configuration;

	public class admin_maintain : System.Web.UI.Page
	{
		string strconn;     //连接字符串
		string strsql;      //SQL命令串
		string DataBaseFilePath;    //数据库物理路径

		OleDbConnection myconn; //定义连接
		OleDbCommand cmd;       //定义SQL命令
		OleDbDataReader dr;     //定义DataReader

		protected string DataBaseSize;
		protected System.Web.UI.WebControls.Button CompactDB;
		protected System.Web.UI.HtmlControls.HtmlForm CompactDBForm;
		protected System.Web.UI.WebControls.TextBox MessageTxt;
		protected System.Web.UI.WebControls.Button CloseBtn;

		//加载页面时运行
		private void Page_Load(object sender, System.EventArgs e)
		{
			//检查管理权限
			CheckLogin();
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
			this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
			this.CompactDB.Click += new System.EventHandler(this.CompactDB_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		//管理权限检查
		private void CheckLogin()
		{
			if((Session["Admin"]!=null)&&(Request.Cookies["MemberName"]!=null)&&(Request.Cookies["MemberName"]!=null))
			{
				// Kept in a field because both the size readout and the compaction work on this
				// physical file.
				DataBaseFilePath=Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);  //数据库物理位置
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+DataBaseFilePath;   //Ole连接控制
				myconn=new OleDbConnection(strconn);

				bool Right=false;    //完全权限标志
				strsql="Select Maintain From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					Right=Convert.ToBoolean(dr.GetValue(0));    //true表示具有完全权限
				}
				myconn.Close();
				if(Right)   //如果有权限则加载数据
				{
					if(!Page.IsPostBack)    //如果页面第一次加载
					{
						DataLoad();
					}
				}
				else    //权限不够
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					Response.End();
				}
			}
			else    //用户还没登录
			{
				Response.Redirect("admin_login.aspx");
			}
		}

		//数据加载
		private void DataLoad()
		{
			//读取数据库大小
			FileInfo DbFile=new FileInfo(DataBaseFilePath);
			// Integer division truncates: a 1,536,500-byte file shows as 1500kb, and anything
			// under 1024 bytes shows as 0kb.
			DataBaseSize = (DbFile.Length/1024).ToString() + "kb";

			// 打开 XML 配置文件
			XmlDocument xmlDoc = new XmlDocument();	
			// With no resolver, loading does not fetch external DTDs or entities named in the
			// config file.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(Server.MapPath("../config/conf.config"));
			string SiteState=xmlDoc.GetElementsByTagName("state").Item(0).Attributes["value"].Value;
			if(SiteState=="open")   //判断系统状态是否开启
			{
				CloseBtn.Text="关闭";
				// Stored in ViewState so the close handler knows which state to flip to. The
				// button label names the action, which is the opposite of the current state.
				ViewState["SysState"]="开放";
			}
			else
			{
				CloseBtn.Text="开放";
				ViewState["SysState"]="关闭";
			}
			MessageTxt.Text=xmlDoc.GetElementsByTagName("message").Item(0).FirstChild.InnerText;    //Cdata内容
		}

		//压缩数据库
		private void CompactDB_Click(object sender, System.EventArgs e)
		{
			//拷贝数据库到当前目录下
			File.Copy(DataBaseFilePath,DataBaseFilePath+".bak",true);
			//删除文件
			File.Delete(DataBaseFilePath);
			//连接字符串定义
			string strDataSource="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+DataBaseFilePath+".bak";
			string strDataDest="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+DataBaseFilePath;
			//压缩数据库
			JRO.JetEngine je=new JRO.JetEngineClass();
			// CompactDatabase writes a compacted copy of the .bak source to the original path,
			// which is why that path was deleted first. The .bak file is removed afterwards.
			je.CompactDatabase(strDataSource,strDataDest);
			//删除临时备份文件
			File.Delete(DataBaseFilePath+".bak");

			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="(?,'压缩数据库')";
			// The log row goes into the newly compacted database through the connection CheckLogin
			// created.
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",Request.Cookies["MemberName"].Value);
			myconn.Open();
			cmd.ExecuteNonQuery();
			myconn.Close();

			Response.Redirect("admin_maintain.aspx");
		}

		//关闭站点处理
		private void CloseBtn_Click(object sender, System.EventArgs e)
		{
			// 打开 XML 配置文件
			XmlDocument xmlDoc = new XmlDocument();	
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(Server.MapPath("../config/conf.config"));
			// Flips the state: "开放" in ViewState writes close, and any other value writes open.
			if(ViewState["SysState"].ToString()=="开放")
			{
				xmlDoc.GetElementsByTagName("state").Item(0).Attributes["value"].Value="close";
			}
			else
			{
				xmlDoc.GetElementsByTagName("state").Item(0).Attributes["value"].Value="open";
			}
			// Replaces the text of the message element's first child with the text box content,
			// and saves it along with the new state.
			xmlDoc.GetElementsByTagName("message").Item(0).FirstChild.InnerText=MessageTxt.Text;
			xmlDoc.Save(Server.MapPath("../config/conf.config"));

			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="(?,?)";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",Request.Cookies["MemberName"].Value);
			// The button label, restored on postback, still names the action just taken, so the
			// log records it.
			cmd.Parameters.AddWithValue("@LogContent",CloseBtn.Text+"站点");
			myconn.Open();
			cmd.ExecuteNonQuery();
			myconn.Close();

			Response.Redirect("admin_maintain.aspx");
		}
	}
}
