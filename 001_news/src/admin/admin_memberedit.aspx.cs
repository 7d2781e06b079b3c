/*
 * Lets an administrator edit one member record, chosen by the numeric "id" query value, in an
 * Access database reached through OLE DB. On every request Page_Load runs CheckLogin, which opens
 * the connection that the other handlers then reuse. CheckLogin also checks the admin group's
 * Member permission and, on the first visit only, calls DataLoad to fill the group list and the
 * form from the stored row. On postback EditBtn_Click checks that the name and email are not
 * taken, updates the row and carries a renamed member name into other tables. It then adjusts
 * group head counts, writes a log entry and redirects.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Data.OleDb;

namespace news.admin
{
	public class admin_memberedit : System.Web.UI.Page
	{
		/// <summary>
		/// Shared helper that formats every value: OutString is applied when stored text is shown
		/// in the form, and InSingleLine, InMultiLine and InPassWord are applied to input before it
		/// is stored.
		/// </summary>
		HtmlTextFormat.TextFormat TxtFormat = new HtmlTextFormat.TextFormat();

		/// <summary>
		/// Per-request state shared by CheckLogin, DataLoad and EditBtn_Click; myconn is assigned
		/// only in CheckLogin, so both later methods depend on it having run first in the same
		/// request.
		/// </summary>
		string strconn,strsql;
		OleDbConnection myconn;
		OleDbDataAdapter da;
		DataSet ds;
		OleDbCommand cmd;
		OleDbDataReader dr;

		protected System.Web.UI.WebControls.RequiredFieldValidator MemberNameValidator;
		protected System.Web.UI.WebControls.TextBox MemberNameTxt;
		protected System.Web.UI.WebControls.TextBox MemberPassTxt;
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
		protected System.Web.UI.HtmlControls.HtmlForm MemberEditForm;
		protected System.Web.UI.WebControls.Button EditBtn;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			CheckLogin();
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent wires EditBtn_Click and Page_Load before base.OnInit, so both
		/// handlers are in place when the page raises its events.
		/// </summary>
		override protected void OnInit(EventArgs e)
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
			this.EditBtn.Click += new System.EventHandler(this.EditBtn_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void CheckLogin()
		{
			// Requires an admin group id in the session and a MemberName cookie; otherwise the
			// request is sent to the login page.
			if (Session["Admin"]!=null && Request.Cookies["MemberName"]!=null && Request.Cookies["MemberName"]!=null)
			{
				// The database file path comes from the ConnectionString app setting and is
				// resolved one folder above this page.
				strconn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+Server.MapPath("../"+System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
				myconn=new OleDbConnection(strconn);
				bool rights=false;
				// Looks up the Member flag of the admin's group; if no group row is found, rights
				// stays false and access is refused.
				strsql="Select Member From Groups Where Groupid="+Convert.ToInt32(Session["Admin"]);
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
					// Fields are filled only on the first GET, so a postback keeps the values the
					// administrator typed.
					if (!this.Page.IsPostBack)
					{
						// Default birthday of today, which DataLoad overwrites when the member row
						// has one.
						BirthdayTxt.Text=DateTime.Now.ToShortDateString();
						DataLoad();
					}
				}
				else
				{
					// When access is refused on a postback, Response.End stops the request before
					// EditBtn_Click can run; on a first visit only the script is sent.
					Response.Write("<script>alert('没有管理此页面的权限。');location.href='admin_main.aspx'</script>");
					if (this.Page.IsPostBack)
						Response.End();
				}
			}
			else
			{
				Response.Redirect("admin_login.aspx");
			}
		}

		private void DataLoad()
		{
			// A missing id converts to 0, so nothing is loaded and the form stays empty; a
			// non-numeric id throws a FormatException.
			if (Convert.ToInt32(Request.QueryString["id"])>0)
			{
				ds = new DataSet();
				strsql="Select Groupid,GroupName From Groups Order By Groupid";
				// Fill opens and closes the still-closed connection on its own, so no explicit
				// Open is needed here.
				da=new OleDbDataAdapter(strsql,myconn);
				da.Fill(ds,"Group");
				for (int i=0;i<ds.Tables["Group"].Rows.Count;i++)
				{
					// Each item shows GroupName and carries Groupid as its value, which is later
					// compared with the member's group and posted back as the new group.
					System.Web.UI.WebControls.ListItem List=new System.Web.UI.WebControls.ListItem(ds.Tables["Group"].Rows[i]["GroupName"].ToString(),ds.Tables["Group"].Rows[i]["Groupid"].ToString());
					GroupDrop.Items.Add(List);
				}
				ds.Dispose();

				strsql="Select * From Member Where Memberid="+Convert.ToInt32(Request.QueryString["id"]);
				cmd=new OleDbCommand(strsql,myconn);
				myconn.Open();
				dr=cmd.ExecuteReader();
				if (dr.Read())
				{
					// Columns are read by position from Select *: 1 is the name, 4 the group id, 8
					// the email and so on up to 30. Changing the Member table's column order
					// changes what lands in each field.
					MemberNameTxt.Text=TxtFormat.OutString(dr.GetString(1));
					// The raw stored name is kept in ViewState so the click handler can tell
					// whether the name was changed and find the old name in other tables.
					ViewState["MemberName"]=dr.GetString(1);
					for (int i=0;i<GroupDrop.Items.Count;i++)
					{
						if (Convert.ToInt32(GroupDrop.Items[i].Value)==Convert.ToInt32(dr.GetValue(4)))
						{
							GroupDrop.SelectedIndex=i;
							// ViewState Groupid is set only when an item matches the stored group;
							// otherwise it stays unset and the list keeps its first item selected.
							ViewState["Groupid"]=dr.GetValue(4);
						}
					}
					EmailTxt.Text=dr.GetString(8);
					HideEmailChk.Checked=Convert.ToBoolean(dr.GetValue(9));
					QQTxt.Text=dr.GetValue(10).ToString();
					IcqTxt.Text=dr.GetValue(11).ToString();
					MsnTxt.Text=dr.GetValue(12).ToString();
					QuestionTxt.Text=TxtFormat.OutString(dr.GetString(13));
					AnswerTxt.Text=TxtFormat.OutString(dr.GetString(14));

					// A true value in column 15 selects the second radio item and false selects
					// the first.
					if (Convert.ToBoolean(dr.GetValue(15)))
					{
						SexRadl.SelectedIndex=1;
					}
					else
					{
						SexRadl.SelectedIndex=0;
					}
					// A NULL birthday falls back to today's date.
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
					// Blood type is matched only when the column is not NULL; otherwise the
					// dropdown keeps its default item.
					if (dr.GetValue(24)!=DBNull.Value)
					{
						for (int i=0;i<BloodTypeDrop.Items.Count;i++)
						{
							if (BloodTypeDrop.Items[i].Value==dr.GetString(24))
							{
								BloodTypeDrop.SelectedIndex=i;
							}
						}
					}
					// Columns 25 and 26 are read with GetString and no NULL check, so they must
					// hold text for the load to succeed.
					for (int i=0;i<JobDrop.Items.Count;i++)
					{
						if (JobDrop.Items[i].Value==dr.GetString(25))
						{
							JobDrop.SelectedIndex=i;
						}
					}
					for (int i=0;i<EduDrop.Items.Count;i++)
					{
						if (EduDrop.Items[i].Value==dr.GetString(26))
						{
							EduDrop.SelectedIndex=i;
						}
					}
					SchoolTxt.Text=TxtFormat.OutString(dr.GetValue(27).ToString());
					RemarksTxt.Text=TxtFormat.OutString(dr.GetValue(28).ToString());
					PhotoTxt.Text=TxtFormat.OutString(dr.GetValue(29).ToString());
					IntroductionTxt.Text=TxtFormat.OutString(dr.GetValue(30).ToString());
					myconn.Close();

					// The member with id 1 gets a disabled group list, so the page cannot move
					// that member to another group.
					if (Convert.ToInt32(Request.QueryString["id"])==1)
					{
						GroupDrop.Enabled=false;
					}
				}
				else
				{
					myconn.Close();
					// An unknown id sends the administrator back to the member list.
					Response.Redirect("admin_member.aspx");
				}
			}
		}

		private void EditBtn_Click(object sender, System.EventArgs e)
		{
			MemberNameTxt.Text=TxtFormat.InSingleLine(MemberNameTxt.Text);
			EmailTxt.Text=TxtFormat.InSingleLine(EmailTxt.Text);
			// Memberid<> leaves out the edited member, so keeping its own name or email is not a
			// conflict. OLE DB binds the ? markers by position, so the two parameters must be
			// added in this order.
			strsql="Select MemberName From Member Where Memberid<>"+Convert.ToInt32(Request.QueryString["id"])+" And (MemberName=? Or Email=?)";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add("@MemberName",OleDbType.VarWChar).Value=MemberNameTxt.Text;
			cmd.Parameters.Add("@Email",OleDbType.VarWChar).Value=EmailTxt.Text;
			myconn.Open();
			dr=cmd.ExecuteReader();
			if (dr.Read())
			{
				// If the returned row has the entered name, the clash is on the name; otherwise it
				// must be on the email. For example, another member with a different name but the
				// same email gets the email message. The message replaces the field's text and
				// nothing is updated.
				if (dr.GetString(0)==MemberNameTxt.Text)
				{
					MemberNameTxt.Text="已有同名帐号存在";
				}
				else
				{
					EmailTxt.Text="邮箱已被别人使用";
				}
				myconn.Close();
				return;
			}
			dr.Close();
			// MemberPass starts as the bare column name, so the SQL reads MemberPass=MemberPass
			// and leaves the stored password as it is. A non-empty confirmation box turns it into
			// a ? marker, and a hashed-input parameter is then added in the second position.
			string MemberPass="MemberPass",PassWord="";
			// Optional fields default to DBNull, so an empty input stores NULL and not an empty
			// string.
			object QQ=DBNull.Value,ICQ=DBNull.Value,MSN=DBNull.Value,Birthday=DBNull.Value,RealName=DBNull.Value,Country=DBNull.Value,Province=DBNull.Value,City=DBNull.Value,Phone=DBNull.Value,Address=DBNull.Value,Postcode=DBNull.Value,BloodType=DBNull.Value,School=DBNull.Value,Remarks=DBNull.Value,Photo=DBNull.Value,Introduction=DBNull.Value;
			if (MemberPassOkTxt.Text!="")
			{
				PassWord=TxtFormat.InPassWord(MemberPassOkTxt.Text);
				MemberPass="?";
			}
			QQTxt.Text=TxtFormat.InSingleLine(QQTxt.Text);
			if (QQTxt.Text!="")
			{
				QQ=QQTxt.Text;
			}
			IcqTxt.Text=TxtFormat.InSingleLine(IcqTxt.Text);
			if (IcqTxt.Text!="")
			{
				ICQ=IcqTxt.Text;
			}
			MsnTxt.Text=TxtFormat.InSingleLine(MsnTxt.Text);
			if (MsnTxt.Text!="")
			{
				MSN=MsnTxt.Text;
			}
			QuestionTxt.Text=TxtFormat.InSingleLine(QuestionTxt.Text);
			AnswerTxt.Text=TxtFormat.InSingleLine(AnswerTxt.Text);
			DateTime BirthdayDate;
			// An unparseable date gives a zero span. The birthday is stored only if it is at least
			// one whole day in the past, so today's date, a future date or bad text all store
			// NULL.
			TimeSpan ts=DateTime.TryParse(BirthdayTxt.Text,out BirthdayDate) ? DateTime.Now-BirthdayDate : TimeSpan.Zero;
			if (ts.Days>0)
			{
				Birthday=Convert.ToDateTime(BirthdayTxt.Text);
			}
			RealNameTxt.Text=TxtFormat.InSingleLine(RealNameTxt.Text);
			if (RealNameTxt.Text!="")
			{
				RealName=RealNameTxt.Text;
			}
			CountryTxt.Text=TxtFormat.InSingleLine(CountryTxt.Text);
			if (CountryTxt.Text!="")
			{
				Country=CountryTxt.Text;
			}
			ProvinceTxt.Text=TxtFormat.InSingleLine(ProvinceTxt.Text);
			if (ProvinceTxt.Text!="")
			{
				Province=ProvinceTxt.Text;
			}
			CityTxt.Text=TxtFormat.InSingleLine(CityTxt.Text);
			if (CityTxt.Text!="")
			{
				City=CityTxt.Text;
			}
			PhoneTxt.Text=TxtFormat.InSingleLine(PhoneTxt.Text);
			if (PhoneTxt.Text!="")
			{
				Phone=PhoneTxt.Text;
			}
			AddressTxt.Text=TxtFormat.InSingleLine(AddressTxt.Text);
			if (AddressTxt.Text!="")
			{
				Address=AddressTxt.Text;
			}
			PostcodeTxt.Text=TxtFormat.InSingleLine(PostcodeTxt.Text);
			if (PostcodeTxt.Text!="")
			{
				Postcode=PostcodeTxt.Text;
			}
			// Index 0 of the blood-type list counts as no choice and stores NULL.
			if (BloodTypeDrop.SelectedIndex!=0)
			{
				BloodType=BloodTypeDrop.SelectedValue;
			}
			SchoolTxt.Text=TxtFormat.InSingleLine(SchoolTxt.Text);
			if (SchoolTxt.Text!="")
			{
				School=SchoolTxt.Text;
			}
			RemarksTxt.Text=TxtFormat.InMultiLine(RemarksTxt.Text,255);
			if (RemarksTxt.Text!="")
			{
				Remarks=RemarksTxt.Text;
			}
			PhotoTxt.Text=TxtFormat.InSingleLine(PhotoTxt.Text);
			if (PhotoTxt.Text!="")
			{
				Photo=PhotoTxt.Text;
			}
			IntroductionTxt.Text=TxtFormat.InMultiLine(IntroductionTxt.Text,255);
			if (IntroductionTxt.Text!="")
			{
				Introduction=IntroductionTxt.Text;
			}
			// Only the ? markers take parameters. MemberPass and Sex are written straight into the
			// SQL text, so the Parameters.Add calls below must follow the order of the ? markers
			// only.
			strsql="MemberName=?,MemberPass="+MemberPass+",Groupid=?,Email=?,HideEmail=?,QQ=?,ICQ=?,MSN=?,Question=?,Answer=?,Sex="+SexRadl.SelectedValue+",Birthday=?,RealName=?,Country=?,Province=?,City=?,Phone=?,Address=?,Postcode=?,BloodType=?,Job=?,Edu=?,School=?,Remarks=?,Photo=?,Introduction=?";
			strsql="Update Member Set "+strsql+" Where Memberid="+Convert.ToInt32(Request.QueryString["id"]);
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add("@MemberName",OleDbType.VarWChar).Value=MemberNameTxt.Text;
			if (MemberPassOkTxt.Text!="")
			{
				cmd.Parameters.Add("@MemberPass",OleDbType.VarWChar).Value=PassWord;
			}
			cmd.Parameters.Add("@Groupid",OleDbType.Integer).Value=Convert.ToInt32(GroupDrop.SelectedValue);
			cmd.Parameters.Add("@Email",OleDbType.VarWChar).Value=EmailTxt.Text;
			cmd.Parameters.Add("@HideEmail",OleDbType.Boolean).Value=HideEmailChk.Checked;
			cmd.Parameters.Add("@QQ",OleDbType.VarWChar).Value=QQ;
			cmd.Parameters.Add("@ICQ",OleDbType.VarWChar).Value=ICQ;
			cmd.Parameters.Add("@MSN",OleDbType.VarWChar).Value=MSN;
			cmd.Parameters.Add("@Question",OleDbType.VarWChar).Value=QuestionTxt.Text;
			cmd.Parameters.Add("@Answer",OleDbType.VarWChar).Value=AnswerTxt.Text;
			cmd.Parameters.Add("@Birthday",OleDbType.Date).Value=Birthday;
			cmd.Parameters.Add("@RealName",OleDbType.VarWChar).Value=RealName;
			cmd.Parameters.Add("@Country",OleDbType.VarWChar).Value=Country;
			cmd.Parameters.Add("@Province",OleDbType.VarWChar).Value=Province;
			cmd.Parameters.Add("@City",OleDbType.VarWChar).Value=City;
			cmd.Parameters.Add("@Phone",OleDbType.VarWChar).Value=Phone;
			cmd.Parameters.Add("@Address",OleDbType.VarWChar).Value=Address;
			cmd.Parameters.Add("@Postcode",OleDbType.VarWChar).Value=Postcode;
			cmd.Parameters.Add("@BloodType",OleDbType.VarWChar).Value=BloodType;
			cmd.Parameters.Add("@Job",OleDbType.VarWChar).Value=JobDrop.SelectedValue;
			cmd.Parameters.Add("@Edu",OleDbType.VarWChar).Value=EduDrop.SelectedValue;
			cmd.Parameters.Add("@School",OleDbType.VarWChar).Value=School;
			cmd.Parameters.Add("@Remarks",OleDbType.VarWChar).Value=Remarks;
			cmd.Parameters.Add("@Photo",OleDbType.VarWChar).Value=Photo;
			cmd.Parameters.Add("@Introduction",OleDbType.VarWChar).Value=Introduction;
			cmd.ExecuteNonQuery();

			// After a rename, the author and member name columns in Article, Article_nc, aLink,
			// aBulletin and Remark are changed from the old name to the new one, so those rows
			// still refer to the member.
			if (MemberNameTxt.Text!=ViewState["MemberName"].ToString())
			{
				strsql="Update Article Set AddUserName=? Where AddUserName=?";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.Add("@NewName",OleDbType.VarWChar).Value=MemberNameTxt.Text;
				cmd.Parameters.Add("@OldName",OleDbType.VarWChar).Value=ViewState["MemberName"].ToString();
				cmd.ExecuteNonQuery();	
				strsql="Update Article_nc Set AddUserName=? Where AddUserName=?";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.Add("@NewName",OleDbType.VarWChar).Value=MemberNameTxt.Text;
				cmd.Parameters.Add("@OldName",OleDbType.VarWChar).Value=ViewState["MemberName"].ToString();
				cmd.ExecuteNonQuery();	
				strsql="Update aLink Set MemberName=? Where MemberName=?";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.Add("@NewName",OleDbType.VarWChar).Value=MemberNameTxt.Text;
				cmd.Parameters.Add("@OldName",OleDbType.VarWChar).Value=ViewState["MemberName"].ToString();
				cmd.ExecuteNonQuery();	
				strsql="Update aBulletin Set MemberName=? Where MemberName=?";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.Add("@NewName",OleDbType.VarWChar).Value=MemberNameTxt.Text;
				cmd.Parameters.Add("@OldName",OleDbType.VarWChar).Value=ViewState["MemberName"].ToString();
				cmd.ExecuteNonQuery();	
				strsql="Update Remark Set MemberName=? Where MemberName=?";
				cmd=new OleDbCommand(strsql,myconn);
				cmd.Parameters.Add("@NewName",OleDbType.VarWChar).Value=MemberNameTxt.Text;
				cmd.Parameters.Add("@OldName",OleDbType.VarWChar).Value=ViewState["MemberName"].ToString();
				cmd.ExecuteNonQuery();	
			}
			
			// On a group change the old group's MemberNum drops by one and the new group's rises
			// by one; moving a member from group 2 to group 3 gives group 2 -1 and group 3 +1.
			if (GroupDrop.SelectedValue!=Convert.ToString(ViewState["Groupid"]))
			{
				strsql="Update Groups Set MemberNum=MemberNum-1 Where Groupid="+Convert.ToInt32(ViewState["Groupid"]);
				cmd=new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();	
				strsql="Update Groups Set MemberNum=MemberNum+1 Where Groupid="+Convert.ToInt32(GroupDrop.SelectedValue);
				cmd=new OleDbCommand(strsql,myconn);
				cmd.ExecuteNonQuery();	
			}
			// The log row records the acting administrator taken from the cookie, not the edited
			// member.
			strsql="Insert Into Logs (MemberName,LogContent) Values";
			strsql=strsql+"(?,'修改会员资料')";
			cmd=new OleDbCommand(strsql,myconn);
			cmd.Parameters.Add("@MemberName",OleDbType.VarWChar).Value=Request.Cookies["MemberName"].Value;
			cmd.ExecuteNonQuery();	
			myconn.Close();
			// When the administrator edited someone else, the page returns to the list. When the
			// administrator edited their own record, both login cookies are expired a day in the
			// past and the page goes to the not-logged-in error page.
			if (Request.Cookies["MemberName"].Value!=ViewState["MemberName"].ToString())
			{
				Response.Redirect("admin_member.aspx");
			}
			else
			{
				Response.Cookies["MemberName"].Expires=DateTime.Now.AddDays(-1);
				Response.Cookies["MemberPass"].Expires=DateTime.Now.AddDays(-1);
				Response.Redirect("admin_error.aspx?error=notlog");
			}
		}
	}
}
