/*
 * A three-step password recovery page: the visitor enters a member name, answers that member's
 * stored question, then sets a new password. One button drives every step, and its click handler
 * picks the step from whichever panel is visible; panel visibility survives postbacks, so each
 * successful step just swaps panels. The member name found in the first step is kept in ViewState,
 * and the later steps read it back through CheckedMemberName. The last step writes the new
 * password, sets the member name and password cookies and redirects to index.aspx.
 */
namespace news
{
	using System;
	using System.Configuration;
	using System.Data;
	using System.Data.OleDb;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class memberlostpass : System.Web.UI.Page
	{
		#region 服务器控件申明区域
		/// <summary>
		/// The connection is rebuilt in DataLoad on every request. Each step method opens and
		/// closes myconn itself.
		/// </summary>
		private string strconn;
		private string strsql;
		private OleDbConnection  myconn;
		private OleDbCommand cmd;
		private OleDbDataReader dr;

		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		protected string jsSortNav;
		
		protected System.Web.UI.WebControls.TextBox MemberNameTxt;
		protected System.Web.UI.WebControls.Panel MemberNamePan;
		protected System.Web.UI.WebControls.Panel QuestionPan;
		protected System.Web.UI.WebControls.TextBox NewPassTxt;
		protected System.Web.UI.WebControls.Panel NewPassPan;
		protected System.Web.UI.WebControls.Button NewPassBtn;
		protected System.Web.UI.HtmlControls.HtmlForm NewPassForm;
		protected System.Web.UI.WebControls.TextBox AnswerTxt;
		protected System.Web.UI.WebControls.Label QuestionLbl;

		protected System.Web.UI.WebControls.DataList NavMenuList;
		protected System.Web.UI.WebControls.Literal CopyRight;
		#endregion

		/// <summary>
		/// Shared formatter that every step applies to user text before it queries or stores it.
		/// </summary>
		private HtmlTextFormat.TextFormat TxtFormat =new HtmlTextFormat.TextFormat();

		private void Page_Load(object sender, System.EventArgs e)
		{
			//在此处放置页面初始化代码。
			DataLoad();
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			this.NewPassBtn.Click += new System.EventHandler(this.NewPassBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		private void DataLoad()
		{
			BasicInfo();
			MenuLoad();

			strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn=new OleDbConnection(strconn);			
			// On the first request only MemberNamePan stays visible, so the first click always
			// runs the name check.
			if (!(this.Page.IsPostBack))
			{
				QuestionPan.Visible=false;
				NewPassPan.Visible=false;
				NewPassBtn.Text="下一步";
			}			
		}
		private void BasicInfo()
		{
			htmlTitle=ConfigurationSettings.AppSettings["NewsName"]+" - 找回密码";

			ConfInfo Info=new ConfInfo();
			Info.Info();
			if (Info.SysState=="close")
			{
				Info.Dispose();
				Response.Redirect("error.aspx?error=close");
			}

			Url=Info.Url;
			Email=Info.Email;
			Logo=Info.Logo;
			Banner=Info.Banner;
			Style=Info.StyleFilePath;
			Info.Dispose();			

			#region 版权
			CopyRight.Visible=true;
			CopyRightInfo ccr= new CopyRightInfo();
			CopyRight.Text=ccr.CopyRight();
			#endregion
		}

		private void MenuLoad()
		{
			// Both cache entries are filled together, so the menu is rebuilt if either one is
			// missing.
			if (Cache["MainMenu"]==null || Cache["PopMenu"]==null )
			{
				NavMenu MyMenu =new NavMenu();
				MyMenu.PopMenu();
				Cache["MainMenu"]=MyMenu.ds.Tables["MainMenu"];
				Cache["PopMenu"]=MyMenu.ChildMenu;
				MyMenu.ds.Dispose();
			}			
			DataTable dtMainMenu=(DataTable)Cache["MainMenu"];
			jsSortNav=Cache["PopMenu"].ToString();

			NavMenuList.DataSource=dtMainMenu.DefaultView;
			NavMenuList.DataBind();
			dtMainMenu.Dispose();
		}

		private void NewPassBtn_Click(object sender, System.EventArgs e)
		{
			// Only the first visible panel's step runs on each click. A step that succeeds changes
			// the panels, so the next click moves on to the next step.
			if (MemberNamePan.Visible==true)
			{
				MemberNameChk();
				return;
			}
			if (QuestionPan.Visible==true)
			{
				AChk();
				return;
			}
			if (NewPassPan.Visible==true)
			{
				NewPass();				
			}
		}

		private void MemberNameChk()
		{
			MemberNameTxt.Text=TxtFormat.InSingleLine(MemberNameTxt.Text);

			strsql="Select Question From Member Where MemberName=?";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName",MemberNameTxt.Text));
			myconn.Open();
			dr=cmd.ExecuteReader();
			// When the name is found, the page moves to the question panel and remembers the name.
			// When it isn't found, the error text replaces the typed name and the name panel
			// stays.
			if (dr.Read())
			{
				this.MemberNamePan.Visible=false;
				this.QuestionPan.Visible=true;
				QuestionLbl.Text=dr.GetString(0);
				ViewState["MemberName"]=MemberNameTxt.Text;
			}
			else
			{
				MemberNameTxt.Text="用户名错误";
			}
			myconn.Close();
		}

		private void AChk()
		{
			strsql="Select Answer From Member Where MemberName=?";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName",CheckedMemberName()));
			myconn.Open();
			dr=cmd.ExecuteReader();
			if(dr.Read())
			{
				// The stored answer must equal the formatted input exactly. On a mismatch the
				// question panel stays; if the row is gone, nothing changes.
				if (dr.GetString(0)==TxtFormat.InSingleLine(AnswerTxt.Text))
				{
					this.QuestionPan.Visible=false;
					this.NewPassPan.Visible=true;
					NewPassBtn.Text="确认";
				}
				else
				{
					AnswerTxt.Text="问题回答错误";
				}
			}
			myconn.Close();
		}

		private string CheckedMemberName()
		{
			return Convert.ToString(ViewState["MemberName"]);
		}

		private void NewPass()
		{
			string strMemberName=CheckedMemberName();
			NewPassTxt.Text=TxtFormat.InPassWord(NewPassTxt.Text);
			strsql="Update Member Set MemberPass=? Where MemberName=?";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberPass",NewPassTxt.Text));
			cmd.Parameters.Add(new OleDbParameter("@MemberName",strMemberName));
			myconn.Open();
			cmd.ExecuteNonQuery();
			myconn.Close();
			// These cookies are what membermodify's CheckLoad and DataLoad look for, so the member
			// is treated as signed in with the new password.
			Response.Cookies["MemberName"].Value=strMemberName;
			Response.Cookies["MemberPass"].Value=NewPassTxt.Text;
			Response.Redirect("index.aspx");
		}
	}
}
