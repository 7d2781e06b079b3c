/*
 * Lets a member logged in by cookie edit one row of the aLink table in a Jet database file.
 * Page_Load checks that both member cookies exist, fills page settings through BasicInfo, builds
 * the connection and calls DataLoad. DataLoad matches the cookie name and password against Member
 * and allows the link named by the id query value only to its owner or to a member whose group id
 * is 1. On first view the form is filled from the row. On postback LinkEditBtn_Click, which runs
 * after Load, normalizes the fields and writes them back. Every method opens and closes the shared
 * myconn itself.
 */
namespace news
{
    using FreeTextBoxControls;
    using HtmlTextFormat;
    using JRO;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.OleDb;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Xml;

    public class linkedit : Page
    {
        protected RequiredFieldValidator LinkNameValidator;
        protected TextBox LinkNameTxt;
        protected CheckBox LinkIndexChk;
        protected RegularExpressionValidator LinkUrlValidator;
        protected TextBox LinkUrlTxt;
        protected TextBox LinkLogoTxt;
        protected RequiredFieldValidator LinkRemarkValidator;
        protected TextBox LinkRemarkTxt;
        protected Button LinkEditBtn;
        protected HtmlForm LinkEditForm;
        protected string Banner;
        protected Literal CopyRight;
        protected string htmlTitle;
        protected string Email;
        protected string Logo;
        private OleDbCommand cmd;
        private OleDbDataReader dr;
        private OleDbConnection myconn;
        private string strconn;
        private string strsql;
        private TextFormat TxtFormat = new TextFormat();
        protected string Url;
        protected string Style;


        /// <summary>
        /// Response.Redirect with one argument ends the request, so a closed site never reaches the
        /// field assignments below.
        /// </summary>
        private void BasicInfo()
        {
            this.htmlTitle = ConfigurationSettings.AppSettings["NewsName"] + " - 友情链接";
            ConfInfo info = new ConfInfo();
            info.Info();
            if (info.SysState == "close")
            {
                info.Dispose();
                base.Response.Redirect("error.aspx?error=close");
            }
            this.Url = info.Url;
            this.Email = info.Email;
            this.Logo = info.Logo;
            this.Banner = info.Banner;
            this.Style = info.StyleFilePath;
            info.Dispose();
            this.CopyRight.Visible = true;
            CopyRightInfo copyRightInfo = new CopyRightInfo();
            this.CopyRight.Text = copyRightInfo.CopyRight();
        }

        private void DataLoad()
        {
            // OleDb binds the ? placeholders by position, so the two parameters must be added in
            // this order; their names are not matched.
            this.strsql = "Select MemberName,Groupid From Member Where MemberName=? And MemberPass=?";
            this.cmd = new OleDbCommand(this.strsql, this.myconn);
            this.cmd.Parameters.Add(new OleDbParameter("@MemberName", this.TxtFormat.InSingleLine(base.Request.Cookies["MemberName"].Value)));
            this.cmd.Parameters.Add(new OleDbParameter("@MemberPass", this.TxtFormat.InSingleLine(base.Request.Cookies["MemberPass"].Value)));
            this.myconn.Open();
            this.dr = this.cmd.ExecuteReader();
            if (this.dr.Read())
            {
                string memberName = this.dr.GetString(0);
                // Convert.ToByte throws for group values outside 0 to 255.
                byte groupid = Convert.ToByte(this.dr.GetValue(1));
                this.dr.Close();
                // A missing id converts to 0 and falls to the error branch; text that is not a
                // number throws.
                if (Convert.ToInt32(base.Request.QueryString["id"]) > 0)
                {
                    this.strsql = "Select * From aLink Where Linkid=" + Convert.ToInt32(base.Request.QueryString["id"]);
                    this.cmd = new OleDbCommand(this.strsql, this.myconn);
                    this.dr = this.cmd.ExecuteReader();
                    if (this.dr.Read())
                    {
                        // Reading by ordinal depends on the aLink column order: 1 name, 2 url, 3
                        // remark, 4 logo, 5 owner name, 6 index flag. A row passes when its owner
                        // equals the cookie member or the member's group id is 1.
                        if ((this.dr.GetString(5) == memberName) || (groupid == 1))
                        {
                            // Filling only on first view keeps what the user typed on a postback,
                            // so the click handler saves the edited values rather than the stored
                            // ones.
                            if (!this.Page.IsPostBack)
                            {
                                // Name and remark are stored HTML-encoded by TextFormat, so
                                // OutString decodes them for the text boxes.
                                this.LinkNameTxt.Text = this.TxtFormat.OutString(this.dr.GetValue(1).ToString());
                                this.LinkUrlTxt.Text = this.dr.GetValue(2).ToString();
                                this.LinkRemarkTxt.Text = this.TxtFormat.OutString(this.dr.GetValue(3).ToString());
                                this.LinkLogoTxt.Text = this.dr.GetValue(4).ToString();
                                this.LinkIndexChk.Checked = Convert.ToBoolean(this.dr.GetValue(6));
                            }
                            this.myconn.Close();
                        }
                        else
                        {
                            this.myconn.Close();
                            base.Response.Write("<script>alert('无权修改此站点。');location.href='index.aspx'</script>");
                            // On first view the page still renders and the script sends the
                            // browser away; on postback Response.End stops the request before the
                            // button event, so a refused member never reaches the update.
                            if (this.Page.IsPostBack)
                                base.Response.End();
                        }
                    }
                    else
                    {
                        this.myconn.Close();
                        base.Response.Write("<script>alert('错误的路径信息。');location.href='index.aspx'</script>");
                        if (this.Page.IsPostBack)
                            base.Response.End();
                    }
                }
                else
                {
                    this.myconn.Close();
                    base.Response.Write("<script>alert('错误的路径信息。');location.href='index.aspx'</script>");
                    if (this.Page.IsPostBack)
                        base.Response.End();
                }
            }
            else
            {
                this.myconn.Close();
                base.Response.Write("<script>alert('无权修改此站点。');location.href='index.aspx'</script>");
                if (this.Page.IsPostBack)
                    base.Response.End();
            }
        }

        private void InitializeComponent()
        {
            this.LinkEditBtn.Click += new EventHandler(this.LinkEditBtn_Click);
            base.Load += new EventHandler(this.Page_Load);
        }

        /// <summary>
        /// Runs only when DataLoad let the postback continue; DataLoad closed the connection, so it
        /// is reopened here.
        /// </summary>
        private void LinkEditBtn_Click(object sender, EventArgs e)
        {
            this.LinkNameTxt.Text = this.TxtFormat.InSingleLine(this.LinkNameTxt.Text);
            this.LinkUrlTxt.Text = this.TxtFormat.InSingleLine(this.LinkUrlTxt.Text);
            this.LinkLogoTxt.Text = this.TxtFormat.InSingleLine(this.LinkLogoTxt.Text);
            // The remark is cut to 255 characters after encoding, without leaving half an entity
            // at the end.
            this.LinkRemarkTxt.Text = this.TxtFormat.InMultiLine(this.LinkRemarkTxt.Text, 255);
            object linkLogo;
            // An empty logo box stores a database null instead of an empty string.
            if (this.LinkLogoTxt.Text == "")
            {
                linkLogo = DBNull.Value;
            }
            else
            {
                linkLogo = this.LinkLogoTxt.Text;
            }
            this.strsql = "Update aLink Set LinkName=?,LinkUrl=?,LinkLogo=?,";
            // The id is converted to an integer before it is concatenated, and every save sets
            // LinkPassed to true.
            this.strsql = this.strsql + "LinkRemark=?,LinkIndex=?,LinkPassed=true Where Linkid=" + Convert.ToInt32(base.Request.QueryString["id"]);
            this.cmd = new OleDbCommand(this.strsql, this.myconn);
            this.cmd.Parameters.Add(new OleDbParameter("@LinkName", this.LinkNameTxt.Text));
            this.cmd.Parameters.Add(new OleDbParameter("@LinkUrl", this.LinkUrlTxt.Text));
            this.cmd.Parameters.Add(new OleDbParameter("@LinkLogo", linkLogo));
            this.cmd.Parameters.Add(new OleDbParameter("@LinkRemark", this.LinkRemarkTxt.Text));
            // Parameter order matches the five placeholders in the Update text.
            this.cmd.Parameters.Add(new OleDbParameter("@LinkIndex", this.LinkIndexChk.Checked));
            this.myconn.Open();
            this.cmd.ExecuteNonQuery();
            this.myconn.Close();
            base.Response.Redirect("links.aspx");
        }

        private void Page_Load(object sender, EventArgs e)
        {
            if ((base.Request.Cookies["MemberName"] != null) && (base.Request.Cookies["MemberPass"] != null))
            {
                this.BasicInfo();
                // The ConnectionString setting holds a path relative to the site, mapped to a
                // physical file for the Jet provider.
                this.strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + base.Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
                this.myconn = new OleDbConnection(this.strconn);
                this.DataLoad();
            }
            else
            {
                base.Response.Redirect("index.aspx");
            }
        }

        /// <summary>
        /// Handlers must be attached here, before Load fires.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }
    }
}
