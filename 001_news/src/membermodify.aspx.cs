/*
 * A member profile edit page that only opens when both MemberName and MemberPass cookies are
 * present. On the first request, DataLoad finds the Member row matching those cookies and fills
 * the form by column position. On save, EditBtn_Click refuses an email that another member already
 * uses, then builds one UPDATE with positional placeholders. Optional fields left blank are saved
 * as NULL through DbValue. Every path ends in a redirect to index.aspx, apart from a validation
 * failure or an email conflict, which leave the form shown.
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

	public class membermodify : System.Web.UI.Page
	{
		#region 服务器控件申明区域

		/// <summary>
		/// These are rebuilt for each request in CheckLoad and reused by DataLoad and EditBtn_Click
		/// on the same connection.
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

		protected System.Web.UI.WebControls.TextBox MemberPassTxt;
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
		protected System.Web.UI.WebControls.RegularExpressionValidator PostcodeValidator;
		protected System.Web.UI.WebControls.DropDownList JobDrop;
		protected System.Web.UI.WebControls.DropDownList EduDrop;
		protected System.Web.UI.WebControls.TextBox SchoolTxt;
		protected System.Web.UI.WebControls.TextBox RemarksTxt;
		protected System.Web.UI.WebControls.Button EditBtn;
		protected System.Web.UI.HtmlControls.HtmlForm EditForm;
		protected System.Web.UI.WebControls.Label MemberNameLbl;
		protected System.Web.UI.WebControls.RegularExpressionValidator EmailRegularExpressionValidator;
		protected System.Web.UI.WebControls.TextBox IntroductionTxt;

		protected System.Web.UI.WebControls.DataList NavMenuList;
		protected System.Web.UI.WebControls.Literal CopyRight;
		#endregion

		private HtmlTextFormat.TextFormat TxtFormat =new HtmlTextFormat.TextFormat();

		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLoad();					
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
			this.EditBtn.Click += new System.EventHandler(this.EditBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// The two cookies are the only gate; without both, nothing loads and the visitor is
		/// redirected.
		/// </summary>
		private void CheckLoad()
		{
			if (Request.Cookies["MemberName"]!=null && Request.Cookies["MemberPass"]!=null)
			{
				BasicInfo();
				MenuLoad();

				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);			
				// The form is filled only on the first request, so values posted back by the user
				// are not overwritten before EditBtn_Click reads them.
				if (!(this.Page.IsPostBack))
				{
					DataLoad();
				}
			}
			else
			{
				Response.Redirect("index.aspx");
			}
		}

		private void DataLoad()		
		{
			// The reads below go by column position, so they depend on the Member table's column
			// order: 1 is the name, 4 the group id, 8 the email, and so on up to 30. Reordering
			// the columns breaks the mapping.
			strsql="Select * From Member Where MemberName=? And MemberPass=?";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@MemberName",TxtFormat.InSingleLine(Request.Cookies["MemberName"].Value)));
			cmd.Parameters.Add(new OleDbParameter("@MemberPass",TxtFormat.InSingleLine(Request.Cookies["MemberPass"].Value)));
			myconn.Open();
			dr=cmd.ExecuteReader();
			// If no row matches the name and password cookies, for example a stale password
			// cookie, the visitor is redirected to index.
			if (dr.Read())
			{
				MemberNameLbl.Text=dr.GetString(1);
				int iGroupid=Convert.ToInt32(dr.GetValue(4));
				EmailTxt.Text=dr.GetString(8);
				HideEmailChk.Checked=Convert.ToBoolean(dr.GetValue(9));
				QQTxt.Text=dr.GetValue(10).ToString();
				IcqTxt.Text=dr.GetValue(11).ToString();
				MsnTxt.Text=dr.GetValue(12).ToString();
				QuestionTxt.Text=TxtFormat.OutString(dr.GetString(13));
				AnswerTxt.Text=TxtFormat.OutString(dr.GetString(14));
				// Sex is stored as a boolean: true selects item 1 and false selects item 0, so
				// SexRadl's item order must follow that.
				if (Convert.ToBoolean(dr.GetValue(15)))
				{
					SexRadl.SelectedIndex=1;
				}
				else
				{
					SexRadl.SelectedIndex=0;
				}
				// A null birthday shows today's date. On save, a date that is not at least one
				// whole day in the past is stored as NULL, so an untouched null birthday stays
				// NULL.
				if (dr.GetValue(16)!=DBNull.Value)
				{
					BirthdayTxt.Text=Convert.ToDateTime(dr.GetValue(16)).ToShortDateString();
				}
				else
				{
					BirthdayTxt.Text=DateTime.Now.ToShortDateString();
				}				
				RealNameTxt.Text=TxtFormat.OutString(dr.GetValue(17).ToString());
				CountryTxt.Text=TxtFormat.OutString(dr.GetValue(18).ToString());
				ProvinceTxt.Text=TxtFormat.OutString(dr.GetValue(19).ToString());
				CityTxt.Text=TxtFormat.OutString(dr.GetValue(20).ToString());
				PhoneTxt.Text=TxtFormat.OutString(dr.GetValue(21).ToString());
				AddressTxt.Text=TxtFormat.OutString(dr.GetValue(22).ToString());
				PostcodeTxt.Text=TxtFormat.OutString(dr.GetValue(23).ToString());
                // The item whose value matches the stored text is selected. If none matches, the
                // control's default selection stays.
                if (dr.GetValue(24) != DBNull.Value)
                {
                    for (int i = 0; i < BloodTypeDrop.Items.Count; i++)
                    {
                        if (BloodTypeDrop.Items[i].Value == dr.GetString(24))
                        {
                            BloodTypeDrop.SelectedIndex = i;
                        }
                    }
                }
                for (int i = 0; i < JobDrop.Items.Count; i++)
                {
                    if (JobDrop.Items[i].Value == dr.GetString(25))
                    {
                        JobDrop.SelectedIndex = i;
                    }
                }
                for (int i = 0; i < EduDrop.Items.Count; i++)
                {
                    if (EduDrop.Items[i].Value == dr.GetString(26))
                    {
                        EduDrop.SelectedIndex = i;
                    }
                }
				SchoolTxt.Text=TxtFormat.OutString(dr.GetValue(27).ToString());
				RemarksTxt.Text=TxtFormat.OutString(dr.GetValue(28).ToString());
				PhotoTxt.Text=TxtFormat.OutString(dr.GetValue(29).ToString());
				IntroductionTxt.Text=TxtFormat.OutString(dr.GetValue(30).ToString());
				// The reader must be closed before the still-open connection runs the group query.
				dr.Close();
				// A group id of 0 or below gets the fixed ordinary-member label. GroupDrop only
				// displays the group and is not part of the update.
				if (iGroupid>0)
				{
					strsql="Select GroupName From Groups Where Groupid="+iGroupid;
					cmd=new OleDbCommand(strsql,myconn);
					dr=cmd.ExecuteReader();
					if (dr.Read())
					{
						GroupDrop.Items.Add(dr.GetString(0));
					}
				}
				else
				{
					GroupDrop.Items.Add("普通会员");
				}
				myconn.Close();
			}
			else
			{
				myconn.Close();
				Response.Redirect("index.aspx");
			}
		}

		private void BasicInfo()
		{
			htmlTitle=ConfigurationSettings.AppSettings["NewsName"]+" - 修改资料";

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

		/// <summary>
		/// Turns a null string into DBNull.Value so optional fields left blank reach the database
		/// as NULL.
		/// </summary>
		private static object DbValue(string value)
		{
			if (value==null)
			{
				return DBNull.Value;
			}
			return value;
		}

		private void EditBtn_Click(object sender, System.EventArgs e)
		{
			// Nothing is checked or written unless every validator on the page passed.
			if (!Page.IsValid) return;
			EmailTxt.Text=TxtFormat.InSingleLine(EmailTxt.Text);

			// This looks for a different member with the same email. MemberNameLbl holds the name
			// loaded on the first request, because label text is kept across postbacks.
			strsql="Select Email From Member Where Email=? And MemberName<>?";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add(new OleDbParameter("@Email",EmailTxt.Text));
			cmd.Parameters.Add(new OleDbParameter("@MemberName",MemberNameLbl.Text));
			myconn.Open();
			dr=cmd.ExecuteReader();
			// On a conflict the email box shows a message, the connection closes and nothing is
			// saved.
			if (dr.Read())
			{
				if (dr.GetString(0)==EmailTxt.Text)
				{
					EmailTxt.Text="邮箱已被别人使用";
				}
				myconn.Close();
			}
			else
			{
				dr.Close();
				// Each optional value starts as null and only takes the formatted text when that
				// text is not empty, so clearing a box stores NULL.
				string strMemberPass=null;
				string strQQ=null;
				string strIcq=null;
				string strMsn=null;
				string strBirthday=null;
				string strRealName=null;
				string strCountry=null;
				string strProvince=null;
				string strCity=null;
				string strPhone=null;
				string strAddress=null;
				string strPostcode=null;
				string strBloodType=null;				
				string strSchool=null;
				string strRemarks=null;
				string strPhoto=null;
				string strIntroduction=null;

				// An empty confirm box keeps the current password. A new password also replaces
				// the cookie, so the next CheckLoad and DataLoad still find the row.
				if (MemberPassOkTxt.Text!="")
				{					
					strMemberPass=TxtFormat.InPassWord(MemberPassOkTxt.Text);					
					Response.Cookies["MemberPass"].Value=strMemberPass;
				}
				QQTxt.Text=TxtFormat.InSingleLine(QQTxt.Text);
				if (QQTxt.Text!="")
				{
					strQQ=QQTxt.Text;
				}
				IcqTxt.Text=TxtFormat.InSingleLine(IcqTxt.Text);
				if (IcqTxt.Text!="")
				{
					strIcq=IcqTxt.Text;
				}
				MsnTxt.Text=TxtFormat.InSingleLine(MsnTxt.Text);
				if (MsnTxt.Text!="")
				{
					strMsn=MsnTxt.Text;
				}
				QuestionTxt.Text=TxtFormat.InSingleLine(QuestionTxt.Text);
				AnswerTxt.Text=TxtFormat.InSingleLine(AnswerTxt.Text);
				DateTime Birthday;
				// Unparsable text gives TimeSpan.Zero and is dropped. Yesterday gives Days = 1 and
				// is kept; today or a future date gives 0 or less and is stored as NULL.
				TimeSpan ts=DateTime.TryParse(BirthdayTxt.Text,out Birthday) ? System.DateTime.Now-Birthday : TimeSpan.Zero;
				if (ts.Days>0)
				{
					strBirthday=BirthdayTxt.Text;
				}
				RealNameTxt.Text=TxtFormat.InSingleLine(RealNameTxt.Text);
				if (RealNameTxt.Text!="")
				{
					strRealName=RealNameTxt.Text;
				}
				CountryTxt.Text=TxtFormat.InSingleLine(CountryTxt.Text);
				if (CountryTxt.Text!="")
				{
					strCountry=CountryTxt.Text;
				}
				ProvinceTxt.Text=TxtFormat.InSingleLine(ProvinceTxt.Text);
				if (ProvinceTxt.Text!="")
				{
					strProvince=ProvinceTxt.Text;
				}
				CityTxt.Text=TxtFormat.InSingleLine(CityTxt.Text);
				if (CityTxt.Text!="")
				{
					strCity=CityTxt.Text;
				}
				PhoneTxt.Text=TxtFormat.InSingleLine(PhoneTxt.Text);
				if (PhoneTxt.Text!="")
				{
					strPhone=PhoneTxt.Text;
				}
				AddressTxt.Text=TxtFormat.InSingleLine(AddressTxt.Text);
				if (AddressTxt.Text!="")
				{
					strAddress=AddressTxt.Text;
				}
				PostcodeTxt.Text=TxtFormat.InSingleLine(PostcodeTxt.Text);
				if (PostcodeTxt.Text!="")
				{
					strPostcode=PostcodeTxt.Text;
				}
				// Item 0 of the blood type list counts as no choice.
				if (BloodTypeDrop.SelectedIndex!=0)
				{
					strBloodType=BloodTypeDrop.SelectedValue;
				}
				SchoolTxt.Text=TxtFormat.InSingleLine(SchoolTxt.Text);
				if (SchoolTxt.Text!="")
				{
					strSchool=SchoolTxt.Text;
				}
				RemarksTxt.Text=TxtFormat.InMultiLine(RemarksTxt.Text,255);
				if (RemarksTxt.Text!="")
				{
					strRemarks=RemarksTxt.Text;
				}
				PhotoTxt.Text=TxtFormat.InSingleLine(PhotoTxt.Text);
				if (PhotoTxt.Text!="")
				{
					strPhoto=PhotoTxt.Text;
				}
				IntroductionTxt.Text=TxtFormat.InMultiLine(IntroductionTxt.Text,255);
				if (IntroductionTxt.Text!="")
				{
					strIntroduction=IntroductionTxt.Text;
				}
				// With no new password, MemberPass=MemberPass keeps the stored value and no
				// @MemberPass parameter is added. OLE DB placeholders are matched by position, so
				// the Add calls below must follow the order of the ? marks here exactly. Sex is
				// put into the text directly and has no placeholder.
				string strsql2="MemberPass="+(strMemberPass==null ? "MemberPass" : "?")+",Email=?,HideEmail=?,QQ=?,ICQ=?,MSN=?";				
				strsql2=strsql2+",Question=?,Answer=?,Sex="+SexRadl.SelectedValue+",Birthday=?,RealName=?";
				strsql2=strsql2+",Country=?,Province=?,City=?,Phone=?,Address=?,Postcode=?,BloodType=?";
				strsql2=strsql2+",Job=?,Edu=?,School=?,Remarks=?,Photo=?,Introduction=?";
				strsql="Update Member Set "+strsql2+" Where MemberName=?";
				cmd=new OleDbCommand(strsql,myconn);
				// This matches the placeholder that is only present when a new password was given.
				if (strMemberPass!=null)
				{
					cmd.Parameters.Add(new OleDbParameter("@MemberPass",strMemberPass));
				}
				cmd.Parameters.Add(new OleDbParameter("@Email",EmailTxt.Text));
				cmd.Parameters.Add(new OleDbParameter("@HideEmail",HideEmailChk.Checked));
				cmd.Parameters.Add(new OleDbParameter("@QQ",DbValue(strQQ)));
				cmd.Parameters.Add(new OleDbParameter("@ICQ",DbValue(strIcq)));
				cmd.Parameters.Add(new OleDbParameter("@MSN",DbValue(strMsn)));
				cmd.Parameters.Add(new OleDbParameter("@Question",QuestionTxt.Text));
				cmd.Parameters.Add(new OleDbParameter("@Answer",AnswerTxt.Text));
				// The birthday text already parsed during the check above, so it converts back to
				// a date here.
				if (strBirthday!=null)
				{
					cmd.Parameters.Add(new OleDbParameter("@Birthday",Convert.ToDateTime(strBirthday)));
				}
				else
				{
					cmd.Parameters.Add(new OleDbParameter("@Birthday",DBNull.Value));
				}
				cmd.Parameters.Add(new OleDbParameter("@RealName",DbValue(strRealName)));
				cmd.Parameters.Add(new OleDbParameter("@Country",DbValue(strCountry)));
				cmd.Parameters.Add(new OleDbParameter("@Province",DbValue(strProvince)));
				cmd.Parameters.Add(new OleDbParameter("@City",DbValue(strCity)));
				cmd.Parameters.Add(new OleDbParameter("@Phone",DbValue(strPhone)));
				cmd.Parameters.Add(new OleDbParameter("@Address",DbValue(strAddress)));
				cmd.Parameters.Add(new OleDbParameter("@Postcode",DbValue(strPostcode)));
				cmd.Parameters.Add(new OleDbParameter("@BloodType",DbValue(strBloodType)));
				cmd.Parameters.Add(new OleDbParameter("@Job",JobDrop.SelectedValue));
				cmd.Parameters.Add(new OleDbParameter("@Edu",EduDrop.SelectedValue));
				cmd.Parameters.Add(new OleDbParameter("@School",DbValue(strSchool)));
				cmd.Parameters.Add(new OleDbParameter("@Remarks",DbValue(strRemarks)));
				cmd.Parameters.Add(new OleDbParameter("@Photo",DbValue(strPhoto)));
				cmd.Parameters.Add(new OleDbParameter("@Introduction",DbValue(strIntroduction)));
				// The last parameter fills the WHERE placeholder, so it must stay at the end.
				cmd.Parameters.Add(new OleDbParameter("@MemberName",MemberNameLbl.Text));
				cmd.ExecuteNonQuery();
				myconn.Close();
				Response.Redirect("index.aspx");
			}
		}
	}
}
