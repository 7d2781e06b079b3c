/*
 * Edits site settings kept in three XML files under ../config: conf.config stores url, email,
 * logo, banner and style as value attributes, while ad.xml and about.xml store the header and
 * footer ad code and the about text in the first child of their elements. After CheckLogin
 * confirms the group's Maintain right, the first request copies every value into the form. The
 * submit writes the values back and saves each file before loading the next. One XmlDocument
 * serves all three files, and each Load replaces its content.
 */
using System;
using System.Data.OleDb;
using System.Configuration;
using System.Xml;
using HtmlTextFormat;

namespace news.admin
{
	/// <summary>
	/// admin_config 的摘要说明。
	/// </summary>
	public class admin_config : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox NewsUrlTxt;
		protected System.Web.UI.WebControls.TextBox EmailTxt;
		protected System.Web.UI.WebControls.TextBox LogoTxt;
		protected System.Web.UI.WebControls.TextBox BannerTxt;
		protected FreeTextBoxControls.FreeTextBox AboutTxt;
		protected System.Web.UI.WebControls.Button ConfBtn;
		protected FreeTextBoxControls.FreeTextBox HeadCodeTxt;
		protected FreeTextBoxControls.FreeTextBox FootCodeTxt;
		protected System.Web.UI.WebControls.TextBox StyleTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator NewsNameValidator;
		private string strconn;
		private string strsql;
		/// <summary>
		/// Used only for the rights check; the settings themselves are never read from or written
		/// to the database.
		/// </summary>
		private OleDbConnection myconn;
		private OleDbCommand cmd;
		private OleDbDataReader dr;
		private XmlDocument XmlDoc=new XmlDocument();
		private XmlNodeList NodeList;

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.CheckLogin();
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的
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
			this.ConfBtn.Click += new System.EventHandler(this.ConfBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		//检查登陆
		private void CheckLogin()
		{
			if (Session["Admin"]!=null &&Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+ Server.MapPath("../"+ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);

				#region 检查权限
				bool rights=false;
				
				// The Maintain column of the caller's group decides access; without a matching row
				// rights stays false.
				strsql="Select Maintain From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read())
				{
					rights=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();
				
				if (rights)
				{
					if (!this.Page.IsPostBack)
						this.DataLoad();
				}
				else
				{
					//没有权限，跳转到主页
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					// Ending the postback response here keeps ConfBtn_Click from running for a
					// group without the right.
					if (this.Page.IsPostBack)
						Response.End();
				}

				#endregion
			}
			else
			{
				//未登录
				Response.Redirect("admin_login.aspx");
			}
		}

		//数据载入
		private void DataLoad()
		{
			// With no resolver, external DTDs and entities are not fetched while loading.
			XmlDoc.XmlResolver=null;

			#region 读取设置配置文件
			XmlDoc.Load(Server.MapPath("../config/conf.config"));

			NodeList=XmlDoc.GetElementsByTagName("url");
			// Each setting is the first element with that tag name; a missing element or value
			// attribute throws here.
			NewsUrlTxt.Text=NodeList[0].Attributes["value"].Value;

			NodeList=XmlDoc.GetElementsByTagName("email");
			EmailTxt.Text=NodeList[0].Attributes["value"].Value;

			NodeList=XmlDoc.GetElementsByTagName("logo");
			LogoTxt.Text=NodeList[0].Attributes["value"].Value;

			NodeList=XmlDoc.GetElementsByTagName("banner");
			BannerTxt.Text=NodeList[0].Attributes["value"].Value;

			NodeList=XmlDoc.GetElementsByTagName("style");
			StyleTxt.Text=NodeList[0].Attributes["value"].Value;
			#endregion

			#region 导出广告代码信息
			XmlDoc.Load(Server.MapPath("../config/ad.xml"));

			NodeList=XmlDoc.GetElementsByTagName("headcode");
			// The code sits in the element's first child node, not directly in the element.
			HeadCodeTxt.Text=NodeList[0].FirstChild.InnerText;
			NodeList=XmlDoc.GetElementsByTagName("footcode");
			FootCodeTxt.Text=NodeList[0].FirstChild.InnerText;
			#endregion

			#region 导出将关于我们内容
			XmlDoc.Load(Server.MapPath("../config/about.xml"));

			NodeList=XmlDoc.GetElementsByTagName("about");
			AboutTxt.Text=NodeList[0].FirstChild.InnerText;
			#endregion
		}

		//设置
		private void ConfBtn_Click(object sender, System.EventArgs e)
		{
			TextFormat TxtFormat=new TextFormat();

			XmlDoc.XmlResolver=null;

			#region 改变设置
			XmlDoc.Load(Server.MapPath("../config/conf.config"));

			NodeList=XmlDoc.GetElementsByTagName("url");
			// Single-line fields go through InSingleLine before storing, while the rich-text
			// fields below are saved as entered.
			NodeList[0].Attributes["value"].Value=TxtFormat.InSingleLine(NewsUrlTxt.Text);

			NodeList=XmlDoc.GetElementsByTagName("email");
			NodeList[0].Attributes["value"].Value=TxtFormat.InSingleLine(EmailTxt.Text);

			NodeList=XmlDoc.GetElementsByTagName("logo");
			NodeList[0].Attributes["value"].Value=TxtFormat.InSingleLine(LogoTxt.Text);

			NodeList=XmlDoc.GetElementsByTagName("banner");
			NodeList[0].Attributes["value"].Value=TxtFormat.InSingleLine(BannerTxt.Text);

			NodeList=XmlDoc.GetElementsByTagName("style");
			NodeList[0].Attributes["value"].Value=TxtFormat.InSingleLine(StyleTxt.Text);

			// Saved before the same XmlDocument is reloaded with the next file; a Save placed
			// after a later Load would drop these edits.
			XmlDoc.Save(Server.MapPath("../config/conf.config"));
			#endregion

			//改变广告代码
			XmlDoc.Load(Server.MapPath("../config/ad.xml"));

			NodeList=XmlDoc.GetElementsByTagName("headcode");
			// Setting InnerText on the first child replaces only that node's text and leaves the
			// element and any other children in place.
			NodeList[0].FirstChild.InnerText=HeadCodeTxt.Text;
			NodeList=XmlDoc.GetElementsByTagName("footcode");
			NodeList[0].FirstChild.InnerText=FootCodeTxt.Text;

			XmlDoc.Save(Server.MapPath("../config/ad.xml"));
			
			//改变关于我们内容
			XmlDoc.Load(Server.MapPath("../config/about.xml"));

			NodeList=XmlDoc.GetElementsByTagName("about");
			NodeList[0].FirstChild.InnerText=AboutTxt.Text;

			XmlDoc.Save(Server.MapPath("../config/about.xml"));
			
			Response.Redirect("admin_main.aspx");
		}
	}
}
