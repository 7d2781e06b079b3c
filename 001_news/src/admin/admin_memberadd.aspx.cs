/*
 * Lets an administrator create a member account. Page_Load runs CheckLogin, which opens the shared
 * connection and checks that the admin's group holds the Member permission. On the first request,
 * DataLoad fills the group list and pre-fills the birthday box. On submit, MemberAddBtn_Click
 * normalizes every text field through TxtFormat and rejects a name or email already in use. It
 * then inserts the row with blank optional fields as DBNull, raises the group's MemberNum, logs
 * the action and redirects to the member list.
 */
namespace news.admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using System.Configuration;

	public class admin_memberadd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.RequiredFieldValidator MemberNameValidator;
		protected System.Web.UI.WebControls.TextBox MemberNameTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator MemberPassValidator;
		protected System.Web.UI.WebControls.TextBox MemberPassTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator MemberPassOkValidator;
		protected System.Web.UI.WebControls.TextBox MemberPassOkTxt;
		protected System.Web.UI.WebControls.CompareValidator MemberPassCompareValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator EmailValidator;
		protected System.Web.UI.WebControls.TextBox EmailTxt;
		protected System.Web.UI.WebControls.RegularExpressionValidator EmailRegularExpressionValidator;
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
		protected System.Web.UI.WebControls.RegularExpressionValidator PostcodeValidator;
		protected System.Web.UI.WebControls.DropDownList JobDrop;
		protected System.Web.UI.WebControls.DropDownList EduDrop;
		protected System.Web.UI.WebControls.TextBox SchoolTxt;
		protected System.Web.UI.WebControls.TextBox RemarksTxt;
		protected System.Web.UI.WebControls.TextBox IntroductionTxt;
		protected System.Web.UI.WebControls.Button MemberAddBtn;
		protected System.Web.UI.HtmlControls.HtmlForm MemberAddForm;

		private void Page_Load(object sender, System.EventArgs e)
		{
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
			this.MemberAddBtn.Click += new System.EventHandler(this.MemberAddBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// This is per-request state. myconn is assigned only by CheckLogin, which runs during Load
		/// before the click handler uses it.
		/// </summary>
		private string strconn,strsql;
		private OleDbConnection myconn;
		private OleDbDataAdapter da;
		private DataSet ds;
		private OleDbCommand cmd;
		private OleDbDataReader dr;

		private void CheckLogin()
		{
			// Without both an admin session and the MemberName cookie, the request goes to the
			// login page. The log insert at the end reads the cookie with no further check.
			if(Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath("../" + ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);

				bool member=false;
				// The session's group id selects that group's Member flag. No matching row means
				// no permission.
				strsql="Select Member From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if(dr.Read()) member=Convert.ToBoolean(dr.GetValue(0));
				myconn.Close();

				// Without permission, an alert sends the browser to the main page. On postback,
				// Response.End ends the request, so the Click handler never inserts.
				if(member){if(!this.IsPostBack) DataLoad();}
				else{Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>"); if(this.IsPostBack) Response.End();}
			}
			else{Response.Redirect("admin_login.aspx");}
		}

		private void DataLoad()
		{
			ds=new DataSet();

			// Today's date is only a placeholder. The click handler keeps a birthday only when it
			// is at least a full day in the past, so submitting this value unchanged stores no
			// birthday.
			BirthdayTxt.Text=DateTime.Now.ToShortDateString();

			strsql="Select Groupid,GroupName From Groups Order By Groupid";
			da=new OleDbDataAdapter(strsql,myconn);
			da.Fill(ds,"Group");
			for(int i=0;i<ds.Tables["Group"].Rows.Count;i++)
			{
				// Each group is listed by name, with its id as the value, in id order, so the
				// lowest id is the initial selection.
				ListItem li=new ListItem(ds.Tables["Group"].Rows[i]["GroupName"].ToString(),ds.Tables["Group"].Rows[i]["Groupid"].ToString());
				GroupDrop.Items.Add(li);
			}

			ds.Dispose();
		}

		private void MemberAddBtn_Click(object sender, EventArgs e)
		{
			HtmlTextFormat.TextFormat TxtFormat=new HtmlTextFormat.TextFormat();

			// Name and email are normalized before the uniqueness check, so the lookup compares
			// the values that will actually be stored.
			MemberNameTxt.Text=TxtFormat.InSingleLine(MemberNameTxt.Text);
			EmailTxt.Text=TxtFormat.InSingleLine(EmailTxt.Text);

			// One query catches a clash on either field, and only its first row is read.
			strsql="Select MemberName,Email From Member Where MemberName=? Or Email=?";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("?",MemberNameTxt.Text);
			cmd.Parameters.AddWithValue("?",EmailTxt.Text);
			myconn.Open();
			dr=cmd.ExecuteReader();
			if(dr.Read())
			{
				// If that row's name equals the input, the name is the clash; otherwise the email
				// is. The message is written into that text box, and the method returns without
				// inserting.
				if(dr.GetString(0)==MemberNameTxt.Text)
				{
					MemberNameTxt.Text="用户名已存在";
				}
				else
				{
					EmailTxt.Text="邮箱已被别人使用";
				}
				myconn.Close();
				return;
			}
			dr.Close();

			// There are twenty-six columns, and the two placeholder strings below add 14 + 12 = 26
			// markers. OleDb binds ? markers by position, so the parameters must be added in
			// exactly this column order.
			string strdbadd="MemberName,MemberPass,Groupid,Email,HideEmail,QQ,ICQ,MSN,Question,Answer,Sex,Birthday,RealName,Country,Province,City,Phone,Address,Postcode,BloodType,Job,Edu,School,Remarks,Photo,Introduction";
			// Optional values start as DBNull and change only when their normalized input is
			// non-empty. Blank boxes therefore become NULL rather than empty strings.
			object QQStr=DBNull.Value;//qq
			object IcqStr=DBNull.Value;//icq
			object MsnStr=DBNull.Value;//msn
			object BirthdayStr=DBNull.Value;//Birthday
			object RealNameStr=DBNull.Value;//RealName
			object CountryStr=DBNull.Value;//Country
			object ProvinceStr=DBNull.Value;//Province
			object CityStr=DBNull.Value;//City
			object PhoneStr=DBNull.Value;//Phone
			object AddressStr=DBNull.Value;//Address
			object PostcodeStr=DBNull.Value;//Postcode
			object BloodTypeStr=DBNull.Value;//BloodType
			object SchoolStr=DBNull.Value;//SchoolTxt
			object RemarksStr=DBNull.Value;//RemarksTxt
			object PhotoStr=DBNull.Value;//Photo
			object IntroductionStr=DBNull.Value;//Introduction
 
			// The password is stored in whatever form InPassWord returns.
			MemberPassTxt.Text=TxtFormat.InPassWord(MemberPassTxt.Text);
			
			QQTxt.Text=TxtFormat.InSingleLine(QQTxt.Text);
			if(QQTxt.Text!=""){QQStr=QQTxt.Text;}
			IcqTxt.Text=TxtFormat.InSingleLine(IcqTxt.Text);
			if(IcqTxt.Text!=""){IcqStr=IcqTxt.Text;}
			MsnTxt.Text=TxtFormat.InSingleLine(MsnTxt.Text);
			if(MsnTxt.Text!=""){MsnStr=MsnTxt.Text;}
			QuestionTxt.Text=TxtFormat.InSingleLine(QuestionTxt.Text);
			AnswerTxt.Text=TxtFormat.InSingleLine(AnswerTxt.Text);
			DateTime Birthday;
			// A birthday is kept only if it parses and lies at least one whole day before now.
			// Yesterday's date gives Days 1 and is kept. Today's date gives Days 0, and a future
			// date gives a negative value, so both become NULL.
			if(DateTime.TryParse(BirthdayTxt.Text,out Birthday) && (DateTime.Now-Birthday).Days>0)
			{
				BirthdayStr=Convert.ToDateTime(BirthdayTxt.Text);
			}
			RealNameTxt.Text=TxtFormat.InSingleLine(RealNameTxt.Text);
			if(RealNameTxt.Text!=""){RealNameStr=RealNameTxt.Text;}
			CountryTxt.Text=TxtFormat.InSingleLine(CountryTxt.Text);
			if(CountryTxt.Text!=""){CountryStr=CountryTxt.Text;}
			ProvinceTxt.Text=TxtFormat.InSingleLine(ProvinceTxt.Text);
			if(ProvinceTxt.Text!=""){ProvinceStr=ProvinceTxt.Text;}
			CityTxt.Text=TxtFormat.InSingleLine(CityTxt.Text);
			if(CityTxt.Text!=""){CityStr=CityTxt.Text;}
			PhoneTxt.Text=TxtFormat.InSingleLine(PhoneTxt.Text);
			if(PhoneTxt.Text!=""){PhoneStr=PhoneTxt.Text;}
			AddressTxt.Text=TxtFormat.InSingleLine(AddressTxt.Text);
			if(AddressTxt.Text!=""){AddressStr=AddressTxt.Text;}
			PostcodeTxt.Text=TxtFormat.InSingleLine(PostcodeTxt.Text);
			if(PostcodeTxt.Text!=""){PostcodeStr=PostcodeTxt.Text;}
			// Index 0 of the blood type list counts as no choice. Job and Edu have no such test
			// and always store their selected value.
			if(BloodTypeDrop.SelectedIndex!=0){BloodTypeStr=BloodTypeDrop.SelectedValue;}
			SchoolTxt.Text=TxtFormat.InSingleLine(SchoolTxt.Text);
			if(SchoolTxt.Text!=""){SchoolStr=SchoolTxt.Text;}
			// Remarks pass through InMultiLine with a limit argument of 255. Introduction is first
			// normalized as a single line, and only the stored value goes through InMultiLine.
			RemarksTxt.Text=TxtFormat.InMultiLine(RemarksTxt.Text,255);
			if(RemarksTxt.Text!=""){RemarksStr=RemarksTxt.Text;}
			PhotoTxt.Text=TxtFormat.InSingleLine(PhotoTxt.Text);
			if(PhotoTxt.Text!=""){PhotoStr=PhotoTxt.Text;}
			IntroductionTxt.Text=TxtFormat.InSingleLine(IntroductionTxt.Text);
			if(IntroductionTxt.Text!=""){IntroductionStr=TxtFormat.InMultiLine(IntroductionTxt.Text,255);}

			string strsqlvalue="?,?,?,?,?,?,?,?,?,?,?,?,?,?";

			strsqlvalue+=",?,?,?,?,?,?,?,?,?,?,?,?";

			strsql="Insert Into Member (" + strdbadd + ") Values(" + strsqlvalue + ")";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.AddWithValue("?",MemberNameTxt.Text);
			cmd.Parameters.AddWithValue("?",MemberPassTxt.Text);
			// The group id is parsed from the drop-down value. The same value picks the group
			// whose MemberNum is raised after the insert.
			cmd.Parameters.AddWithValue("?",Convert.ToInt32(GroupDrop.SelectedValue));
			cmd.Parameters.AddWithValue("?",EmailTxt.Text);
			cmd.Parameters.AddWithValue("?",HideEmailChk.Checked);
			cmd.Parameters.AddWithValue("?",QQStr);
			cmd.Parameters.AddWithValue("?",IcqStr);
			cmd.Parameters.AddWithValue("?",MsnStr);
			cmd.Parameters.AddWithValue("?",QuestionTxt.Text);
			cmd.Parameters.AddWithValue("?",AnswerTxt.Text);
			cmd.Parameters.AddWithValue("?",SexRadl.SelectedValue);
			cmd.Parameters.AddWithValue("?",BirthdayStr);
			cmd.Parameters.AddWithValue("?",RealNameStr);
			cmd.Parameters.AddWithValue("?",CountryStr);
			cmd.Parameters.AddWithValue("?",ProvinceStr);
			cmd.Parameters.AddWithValue("?",CityStr);
			cmd.Parameters.AddWithValue("?",PhoneStr);
			cmd.Parameters.AddWithValue("?",AddressStr);
			cmd.Parameters.AddWithValue("?",PostcodeStr);
			cmd.Parameters.AddWithValue("?",BloodTypeStr);
			cmd.Parameters.AddWithValue("?",JobDrop.SelectedValue);
			cmd.Parameters.AddWithValue("?",EduDrop.SelectedValue);
			cmd.Parameters.AddWithValue("?",SchoolStr);
			cmd.Parameters.AddWithValue("?",RemarksStr);
			cmd.Parameters.AddWithValue("?",PhotoStr);
			cmd.Parameters.AddWithValue("?",IntroductionStr);
			cmd.ExecuteNonQuery();

			// MemberNum rises by one to match the new row. The delete command in admin_member
			// lowers it again.
			strsql="Update Groups Set MemberNum=MemberNum+1 Where Groupid=" + Convert.ToInt32(GroupDrop.SelectedValue);
			cmd=new OleDbCommand(strsql,myconn);
			cmd.ExecuteNonQuery();

			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql+="(?,'添加会员')";
			cmd=new OleDbCommand(strsql,myconn);
			// The acting admin is recorded through the MemberName cookie that CheckLogin required.
			cmd.Parameters.AddWithValue("?",Request.Cookies["MemberName"].Value);
			cmd.ExecuteNonQuery();

			myconn.Close();
			Response.Redirect("admin_member.aspx");
		}
	}
}
