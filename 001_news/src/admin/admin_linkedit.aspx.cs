/*
 * Lets an admin edit one link, chosen by the id query-string value, and log the change. CheckLogin
 * checks the session group id and cookie, then the group's Link flag, and only on a first GET
 * calls DataLoad to fill the form from the aLink row. On postback the form keeps the values the
 * user typed, and LinkEditBtn_Click quotes them into an UPDATE for the same id. The connection
 * built in CheckLogin is shared by DataLoad and the click handler.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using HtmlTextFormat;

namespace news.admin
{
	public class admin_linkedit : System.Web.UI.Page
	{
		private string strconn,strsql;

		private OleDbConnection myconn;
		private OleDbCommand cmd;
		private OleDbDataReader dr;

		private HtmlTextFormat.TextFormat TxtFormat=new HtmlTextFormat.TextFormat();

		protected System.Web.UI.WebControls.RequiredFieldValidator LinkNameValidator;
		protected System.Web.UI.WebControls.TextBox LinkNameTxt;
		protected System.Web.UI.WebControls.CheckBox LinkIndexChk;
		protected System.Web.UI.WebControls.RegularExpressionValidator LinkUrlValidator;
		protected System.Web.UI.WebControls.TextBox LinkUrlTxt;
		protected System.Web.UI.WebControls.TextBox LinkLogoTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator LinkRemarkValidator;
		protected System.Web.UI.WebControls.TextBox LinkRemarkTxt;
		protected System.Web.UI.WebControls.Button LinkEditBtn;
		protected System.Web.UI.HtmlControls.HtmlForm LinkEditForm;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置初始化页的用户代码

			CheckLogin();
		}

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
			this.LinkEditBtn.Click += new System.EventHandler(this.LinkEditBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		//判断是否有权限查看此页
		private void CheckLogin()
		{
			if(Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				bool passed=false;
				strsql ="Select Link From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read())
				{
					passed=Convert.ToBoolean(dr.GetValue(0));
				}
				myconn.Close();

				if(passed==true)
				{
					// Loading only on the first request keeps the values the user typed on
					// postback; reloading here would overwrite them before the click handler reads
					// them.
					if(!this.Page.IsPostBack)
					{
						DataLoad();
					}
				}
				else
				{
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					// Ending the response stops the page, so neither DataLoad nor the click
					// handler runs.
					Response.End();
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}

		//绑定内容
		private void DataLoad()
		{
			// A missing id converts to 0 and leaves the form blank, while a non-numeric id throws.
			if(Convert.ToInt32(Request.QueryString["id"])>0)
			{
				strsql = "Select * From aLink Where Linkid="+Convert.ToInt32(Request.QueryString["id"]);
				cmd= new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr= cmd.ExecuteReader();
				if(dr.Read())
				{
					// Columns are read by position from Select *, so these indexes depend on the
					// column order of the aLink table.
					LinkNameTxt.Text=TxtFormat.OutString(dr.GetValue(1).ToString());
					LinkUrlTxt.Text=dr.GetValue(2).ToString();
					LinkRemarkTxt.Text=TxtFormat.OutString(dr.GetValue(3).ToString());
					// A NULL logo turns into an empty string here, which the save step writes back
					// as null.
					LinkLogoTxt.Text=dr.GetValue(4).ToString();
					LinkIndexChk.Checked=Convert.ToBoolean(dr.GetValue(6));
				}
				myconn.Close();
			}
		}

		//编辑链接
		private void LinkEditBtn_Click(object sender, System.EventArgs e)
		{
			LinkNameTxt.Text="\'"+TxtFormat.InSingleLine(LinkNameTxt.Text)+"\'";
			LinkUrlTxt.Text="\'"+TxtFormat.InSingleLine(LinkUrlTxt.Text)+"\'";
			// The logo is left unquoted until it is known to be non-empty; an empty value becomes
			// SQL null.
			LinkLogoTxt.Text=TxtFormat.InSingleLine(LinkLogoTxt.Text);
			LinkRemarkTxt.Text="\'"+TxtFormat.InMultiLine(LinkRemarkTxt.Text,255)+"\'";
			if(LinkLogoTxt.Text=="")
			{
				LinkLogoTxt.Text="null";
			}
			else
			{
				LinkLogoTxt.Text="\'"+LinkLogoTxt.Text+"\'";
			}

			strsql="Update aLink Set LinkName="+LinkNameTxt.Text+",LinkUrl="+
				LinkUrlTxt.Text+",LinkLogo="+LinkLogoTxt.Text+",";
			// Saving always sets LinkPassed back to true. The id is read again from the query
			// string and converted to an int.
			strsql+="LinkRemark="+LinkRemarkTxt.Text+",LinkIndex="+LinkIndexChk.Checked+
				",LinkPassed=true Where Linkid="+Convert.ToInt32(Request.QueryString["id"]);
			cmd = new OleDbCommand(strsql,myconn);
			myconn.Open();
			// If no row has that id, nothing is updated, but the log entry below is still written.
			cmd.ExecuteNonQuery();

			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="(?,\'修改友情链接\')";
			cmd = new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",Request.Cookies["MemberName"].Value);
			cmd.ExecuteNonQuery();

			myconn.Close();
			Response.Redirect("admin_links.aspx");
		}
	}
}
