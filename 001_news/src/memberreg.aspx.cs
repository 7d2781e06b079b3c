/*
 * Handles member sign-up. The first GET shows the agreement panel unless the query string has
 * Agree; then it shows the form with today's date already in the birthday box. On submit, once the
 * validators pass, each field is normalized through TextFormat and the name and email are checked
 * for clashes. A row is then inserted with 25 positional parameters, cookies are set and the
 * browser is sent to index.aspx. BasicInfo and MenuLoad run on every request, so the header and
 * menu are still there when the form is shown again with an error message.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using HtmlTextFormat;
using System.Web.UI.HtmlControls;

namespace news
{
	public class memberreg : System.Web.UI.Page
	{
		#region Variable

		private string strconn;
		private string strsql;
		private OleDbConnection myconn;
		private OleDbCommand cmd;
		private OleDbDataReader dr;

		#endregion

		#region Property

		protected string htmlTitle;
		protected string Url;
		protected string Email;
		protected string Logo;
		protected string Banner;
		protected string Style;
		protected string jsSortNav;

		#endregion

		#region WebForm UI

		protected System.Web.UI.WebControls.Panel AgreePan;
		protected System.Web.UI.WebControls.Button RegBtn;
		protected System.Web.UI.HtmlControls.HtmlForm RegForm;
		protected System.Web.UI.WebControls.TextBox NameTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator MemberNameValidator;
		protected System.Web.UI.WebControls.TextBox MemberNameTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator MemberPassValidator;
		protected System.Web.UI.WebControls.TextBox MemberPassTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator MemberPassOkValidator;
		protected System.Web.UI.WebControls.TextBox MemberPassOkTxt;
		protected System.Web.UI.WebControls.CompareValidator MemberPassCompareValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator EmailValidator;
		protected System.Web.UI.WebControls.TextBox EmailTxt;
		protected System.Web.UI.WebControls.CheckBox HideEmailChk;
		protected System.Web.UI.WebControls.RequiredFieldValidator QuestionValidator;
		protected System.Web.UI.WebControls.TextBox QuestionTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator AnswerValidator;
		protected System.Web.UI.WebControls.TextBox AnswerTxt;
		protected System.Web.UI.WebControls.DropDownList GroupDrop;
		protected System.Web.UI.WebControls.TextBox QQTxt;
		protected System.Web.UI.WebControls.RegularExpressionValidator QQRegularExpressionValidator;
		protected System.Web.UI.WebControls.TextBox IcqTxt;
		protected System.Web.UI.WebControls.RegularExpressionValidator IcqRegularExpressionValidator;
		protected System.Web.UI.WebControls.TextBox MsnTxt;
		protected System.Web.UI.WebControls.RegularExpressionValidator MsnRegularExpressionValidator;
		protected System.Web.UI.WebControls.TextBox RealNameTxt;
		protected System.Web.UI.WebControls.RadioButtonList SexRadl;
		protected System.Web.UI.WebControls.TextBox BirthdayTxt;
		protected System.Web.UI.WebControls.TextBox PhotoTxt;
		protected System.Web.UI.WebControls.DropDownList BloodTypeDrop;
		protected System.Web.UI.WebControls.TextBox CountryTxt;
		protected System.Web.UI.WebControls.TextBox ProvinceTxt;
		protected System.Web.UI.WebControls.TextBox CityTxt;
		protected System.Web.UI.WebControls.TextBox PhoneTxt;
		protected System.Web.UI.WebControls.TextBox AddressTxt;
		protected System.Web.UI.WebControls.TextBox PostcodeTxt;
		protected System.Web.UI.WebControls.DropDownList JobDrop;
		protected System.Web.UI.WebControls.DropDownList EduDrop;
		protected System.Web.UI.WebControls.TextBox SchoolTxt;
		protected System.Web.UI.WebControls.TextBox RemarksTxt;
		protected System.Web.UI.WebControls.TextBox IntroductionTxt;
		protected System.Web.UI.WebControls.RegularExpressionValidator PostcodeValidator;
		protected System.Web.UI.WebControls.RegularExpressionValidator EmailRegularExpressionValidator;
		protected System.Web.UI.WebControls.Panel RegPan;
		protected System.Web.UI.WebControls.DataList NavMenuList;
		protected System.Web.UI.WebControls.Literal CopyRight;

		#endregion

		#region WebForm Code

		/// <summary>
		/// Runs on postbacks too. Load fires before the Click handler, so myconn already exists
		/// when RegBtn_Click runs.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			DataLoad();
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.RegBtn.Click += new System.EventHandler(this.RegBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		#region DataLoad

		private void DataLoad()
		{
			BasicInfo();
			MenuLoad();

			// The connection is created here but left closed; RegBtn_Click opens it. The path
			// comes from appSettings and is mapped to a physical file.
			strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+
				Server.MapPath(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
			myconn=new OleDbConnection(strconn);

			if(!Page.IsPostBack)
			{
				// Any Agree value in the query string skips the agreement and shows the form.
				if(Request.QueryString["Agree"]!=null)
				{
					AgreePan.Visible=false;
					RegPan.Visible=true;
					BirthdayTxt.Text=System.DateTime.Now.ToShortDateString();
				}
				else
				{
					AgreePan.Visible=true;
					RegPan.Visible=false;
				}
			}
		}

		#endregion

		#region BasicInfo

		/// <summary>
		/// Sets the title and header fields from configuration. When the site state is "close" it
		/// redirects, and Response.Redirect ends the request, so the lines after it don't run in
		/// that case.
		/// </summary>
		private void BasicInfo()
		{
			htmlTitle=System.Configuration.ConfigurationSettings.AppSettings["NewsName"]+" - 会员注册";
			ConfInfo ConfigInfo=new ConfInfo();
			ConfigInfo.Info();
			if(ConfigInfo.SysState=="close")
			{
				ConfigInfo.Dispose();
				Response.Redirect("error.aspx?error=close");
			}
			Url=ConfigInfo.Url;
			Email=ConfigInfo.Email;
			Logo=ConfigInfo.Logo;
			Banner=ConfigInfo.Banner;
			Style=ConfigInfo.StyleFilePath;
			ConfigInfo.Dispose();

			CopyRight.Visible=true;
			CopyRightInfo ShowCopyRight=new CopyRightInfo();
			CopyRight.Text=ShowCopyRight.CopyRight();
		}

		#endregion

		#region MenuLoad

		/// <summary>
		/// Same two-key cache as on other pages: if either key is missing, both the menu table and
		/// the pop-up text are rebuilt.
		/// </summary>
		private void MenuLoad()
		{
			DataTable dt;
			NavMenu MainMenu;
			if(Cache["MainMenu"]==null || Cache["PopMenu"]==null)
			{
				MainMenu=new NavMenu();
				MainMenu.PopMenu();
				Cache["MainMenu"]=MainMenu.ds.Tables["MainMenu"];
				Cache["PopMenu"]=MainMenu.ChildMenu;
				MainMenu.ds.Dispose();
			}
			dt=(DataTable)Cache["MainMenu"];
			jsSortNav=Cache["PopMenu"].ToString();
			NavMenuList.DataSource=dt.DefaultView;
			NavMenuList.DataBind();
			dt.Dispose();
		}

		#endregion

		#region RegBtn_Click

		private void RegBtn_Click(object sender, System.EventArgs e)
		{
			// The server checks the validators again and stops before touching the database if any
			// fails.
			if(!Page.IsValid) return;
			HtmlTextFormat.TextFormat TextFormat=new HtmlTextFormat.TextFormat();
			// Name and email are normalized before the clash check, so the check and the insert
			// compare the same text.
			MemberNameTxt.Text=TextFormat.InSingleLine(MemberNameTxt.Text);
			EmailTxt.Text=TextFormat.InSingleLine(EmailTxt.Text);
			// One query covers both clashes. OLE DB binds ? placeholders by position, so the
			// parameters must be added name first, then email.
			strsql="Select MemberName,Email From Member "+
				"Where MemberName=? Or Email=?";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",MemberNameTxt.Text);
			cmd.Parameters.AddWithValue("@Email",EmailTxt.Text);
			myconn.Open();
			dr=cmd.ExecuteReader();
			if (dr.Read())
			{
				// Only the first matching row is checked. If its name equals the entered one, the
				// name is reported as taken; otherwise the email is. The message replaces the
				// textbox text, and the method returns without inserting.
				if(dr.GetString(0)==MemberNameTxt.Text)
				{
					MemberNameTxt.Text="用户名已被其它人注册";
				}
				else
				{
					EmailTxt.Text="邮箱已被别人使用";
				}
				myconn.Close();
				return;
			}
			dr.Close();

			// This column order must match the order of the AddWithValue calls below, because the
			// ? placeholders are bound by position.
			string Field="MemberName,MemberPass,Email,HideEmail,"+
				"QQ,ICQ,MSN,Question,Answer,Sex,Birthday,"+
				"RealName,Country,Province,City,Phone,Address,Postcode,"+
				"BloodType,Job,Edu,School,"+
				"Remarks,Photo,Introduction";
			// Optional fields start as DBNull, so blank inputs are stored as NULL, not as empty
			// strings.
			object QQStr=DBNull.Value,IcqStr=DBNull.Value,MsnStr=DBNull.Value,BirthdayStr=DBNull.Value,
				RealNameStr=DBNull.Value,CountryStr=DBNull.Value,ProvinceStr=DBNull.Value,CityStr=DBNull.Value,
				PhoneStr=DBNull.Value,AddressStr=DBNull.Value,PostcodeStr=DBNull.Value,
				BloodTypeStr=DBNull.Value,SchoolStr=DBNull.Value,
				RemarksStr=DBNull.Value,PhotoStr=DBNull.Value,IntroductionStr=DBNull.Value;
			// The password is stored, and later put in a cookie, in the form InPassWord returns.
			MemberPassTxt.Text=TextFormat.InPassWord(MemberPassTxt.Text);
			QQTxt.Text=TextFormat.InSingleLine(QQTxt.Text);
			if(QQTxt.Text!="")
			{
				QQStr=QQTxt.Text;
			}
			IcqTxt.Text=TextFormat.InSingleLine(IcqTxt.Text);
			if(IcqTxt.Text!="")
			{
				IcqStr=IcqTxt.Text;
			}
			MsnTxt.Text=TextFormat.InSingleLine(MsnTxt.Text);
			if(MsnTxt.Text!="")
			{
				MsnStr=MsnTxt.Text;
			}
			QuestionTxt.Text=TextFormat.InSingleLine(QuestionTxt.Text);
			AnswerTxt.Text=TextFormat.InSingleLine(AnswerTxt.Text);
			DateTime Birthday;
			// The birthday is kept only if it parses and is at least one full day in the past. The
			// prefilled today gives Days 0, so NULL. Unparseable text gives TimeSpan.Zero, so
			// NULL. A future date gives a negative span, so NULL.
			TimeSpan ts=DateTime.TryParse(BirthdayTxt.Text,out Birthday) ? System.DateTime.Now-Birthday : TimeSpan.Zero;
			if(ts.Days>0)
			{
				// This parses the same text again and gets the same date as Birthday.
				BirthdayStr=System.Convert.ToDateTime(BirthdayTxt.Text);
			}
			RealNameTxt.Text=TextFormat.InSingleLine(RealNameTxt.Text);
			if(RealNameTxt.Text!="")
			{
				RealNameStr=RealNameTxt.Text;
			}
			CountryTxt.Text=TextFormat.InSingleLine(CountryTxt.Text);
			if(CountryTxt.Text!="")
			{
				CountryStr=CountryTxt.Text;
			}
			ProvinceTxt.Text=TextFormat.InSingleLine(ProvinceTxt.Text);
			if(ProvinceTxt.Text!="")
			{
				ProvinceStr=ProvinceTxt.Text;
			}
			CityTxt.Text=TextFormat.InSingleLine(CityTxt.Text);
			if(CityTxt.Text!="")
			{
				CityStr=CityTxt.Text;
			}
			PhoneTxt.Text=TextFormat.InSingleLine(PhoneTxt.Text);
			if(PhoneTxt.Text!="")
			{
				PhoneStr=PhoneTxt.Text;
			}
			AddressTxt.Text=TextFormat.InSingleLine(AddressTxt.Text);
			if(AddressTxt.Text!="")
			{
				AddressStr=AddressTxt.Text;
			}
			PostcodeTxt.Text=TextFormat.InSingleLine(PostcodeTxt.Text);
			if(PostcodeTxt.Text!="")
			{
				PostcodeStr=PostcodeTxt.Text;
			}
			// The first entry of the blood type list counts as no choice and stores NULL.
			if(BloodTypeDrop.SelectedIndex!=0)
			{
				BloodTypeStr=BloodTypeDrop.SelectedValue;
			}
			SchoolTxt.Text=TextFormat.InSingleLine(SchoolTxt.Text);
			if(SchoolTxt.Text!="")
			{
				SchoolStr=SchoolTxt.Text;
			}
			// Remarks and Introduction pass through InMultiLine with a limit argument of 255.
			RemarksTxt.Text=TextFormat.InMultiLine(RemarksTxt.Text,255);
			if(RemarksTxt.Text!="")
			{
				RemarksStr=RemarksTxt.Text;
			}
			PhotoTxt.Text=TextFormat.InSingleLine(PhotoTxt.Text);
			if(PhotoTxt.Text!="")
			{
				PhotoStr=PhotoTxt.Text;
			}
			IntroductionTxt.Text=TextFormat.InMultiLine(IntroductionTxt.Text,255);
			if(IntroductionTxt.Text!="")
			{
				IntroductionStr=IntroductionTxt.Text;
			}

			// 25 placeholders, one for each column in Field.
			string Value="?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?";
			strsql="Insert Into Member ("+Field+") Values("+Value+")";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("@MemberName",MemberNameTxt.Text);
			cmd.Parameters.AddWithValue("@MemberPass",MemberPassTxt.Text);
			cmd.Parameters.AddWithValue("@Email",EmailTxt.Text);
			cmd.Parameters.AddWithValue("@HideEmail",HideEmailChk.Checked);
			cmd.Parameters.AddWithValue("@QQ",QQStr);
			cmd.Parameters.AddWithValue("@ICQ",IcqStr);
			cmd.Parameters.AddWithValue("@MSN",MsnStr);
			cmd.Parameters.AddWithValue("@Question",QuestionTxt.Text);
			cmd.Parameters.AddWithValue("@Answer",AnswerTxt.Text);
			// Sex, Job and Edu always take the selected value and are never replaced with NULL.
			cmd.Parameters.AddWithValue("@Sex",SexRadl.SelectedValue);
			cmd.Parameters.AddWithValue("@Birthday",BirthdayStr);
			cmd.Parameters.AddWithValue("@RealName",RealNameStr);
			cmd.Parameters.AddWithValue("@Country",CountryStr);
			cmd.Parameters.AddWithValue("@Province",ProvinceStr);
			cmd.Parameters.AddWithValue("@City",CityStr);
			cmd.Parameters.AddWithValue("@Phone",PhoneStr);
			cmd.Parameters.AddWithValue("@Address",AddressStr);
			cmd.Parameters.AddWithValue("@Postcode",PostcodeStr);
			cmd.Parameters.AddWithValue("@BloodType",BloodTypeStr);
			cmd.Parameters.AddWithValue("@Job",JobDrop.SelectedValue);
			cmd.Parameters.AddWithValue("@Edu",EduDrop.SelectedValue);
			cmd.Parameters.AddWithValue("@School",SchoolStr);
			cmd.Parameters.AddWithValue("@Remarks",RemarksStr);
			cmd.Parameters.AddWithValue("@Photo",PhotoStr);
			cmd.Parameters.AddWithValue("@Introduction",IntroductionStr);
			cmd.ExecuteNonQuery();
			myconn.Close();

			// No Expires is set, so these are session cookies holding the name and the transformed
			// password.
			Response.Cookies["MemberName"].Value=MemberNameTxt.Text;
			Response.Cookies["MemberPass"].Value=MemberPassTxt.Text;
			Response.Redirect("index.aspx");
		}

		#endregion

	}
}
