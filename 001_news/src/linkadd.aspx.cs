/*
 * Lets a logged-in member propose a friendly link. Every load, including the button's postback,
 * first checks the MemberName and MemberPass cookies against the Member table. A visitor whose
 * cookies are missing or match no row is sent to index.aspx. The same check creates the connection
 * that the button handler later reuses. The handler cleans the form values through TextFormat and
 * inserts them as a new aLink row.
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

    public class linkadd : Page
    {
        protected HtmlForm LinkAddForm;
        protected Button LinkAddBtn;
        protected RequiredFieldValidator LinkLogoValidator;
        protected RequiredFieldValidator LinkNameValidator;
        protected TextBox LinkNameTxt;
        protected TextBox LinkLogoTxt;
        protected RequiredFieldValidator LinkRemarkValidator;
        protected TextBox LinkRemarkTxt;
        protected RegularExpressionValidator LinkUrlValidator;
        protected TextBox LinkUrlTxt;
        protected string Banner;
        private OleDbCommand cmd;
        protected Literal CopyRight;
        protected string Email;
        protected string htmlTitle;
        protected CheckBox LinkIndexChk;
        protected string Logo;
        private OleDbDataReader dr;
        private OleDbConnection myconn;
        private string strconn;
        private string strsql;
        protected string Style;
        private TextFormat TxtFormat = new TextFormat();
        protected string Url;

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

        /// <summary>
        /// OleDb binds ? placeholders by position and ignores the parameter names, so the
        /// parameters must be added in query order. A matching row only needs to exist; its columns
        /// are never read.
        /// </summary>
        private void CheckLogin()
        {
            if ((base.Request.Cookies["MemberName"] != null) && (base.Request.Cookies["MemberPass"] != null))
            {
                // Site settings are loaded only for visitors carrying both cookies; others are
                // redirected before this.
                this.BasicInfo();
                this.strconn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + base.Server.MapPath(ConfigurationSettings.AppSettings["ConnectionString"]);
                this.myconn = new OleDbConnection(this.strconn);
                this.strsql = "Select * From Member Where MemberName=? And MemberPass=?";
                this.cmd = new OleDbCommand(this.strsql, this.myconn);
                this.cmd.Parameters.Add(new OleDbParameter("@MemberName", this.TxtFormat.InSingleLine(base.Request.Cookies["MemberName"].Value)));
                this.cmd.Parameters.Add(new OleDbParameter("@MemberPass", this.TxtFormat.InSingleLine(base.Request.Cookies["MemberPass"].Value)));
                this.myconn.Open();
                this.dr = this.cmd.ExecuteReader();
                if (this.dr.Read())
                {
                    this.myconn.Close();
                }
                else
                {
                    this.myconn.Close();
                    // Redirect ends the response, so a visitor whose cookies match no member never
                    // reaches the click handler.
                    base.Response.Redirect("index.aspx");
                }
            }
            else
            {
                base.Response.Redirect("index.aspx");
            }
        }

        private void InitializeComponent()
        {
            this.LinkAddBtn.Click += new EventHandler(this.LinkAddBtn_Click);
            base.Load += new EventHandler(this.Page_Load);
        }

        /// <summary>
        /// ASP.NET raises the click event after Load, so CheckLogin has already created myconn by
        /// the time this handler uses it.
        /// </summary>
        private void LinkAddBtn_Click(object sender, EventArgs e)
        {
            // Cleaned values are written back into the text boxes, so they are both stored and
            // shown in cleaned form. The remark goes through InMultiLine with 255.
            this.LinkNameTxt.Text = this.TxtFormat.InSingleLine(this.LinkNameTxt.Text);
            this.LinkUrlTxt.Text = this.TxtFormat.InSingleLine(this.LinkUrlTxt.Text);
            this.LinkLogoTxt.Text = this.TxtFormat.InSingleLine(this.LinkLogoTxt.Text);
            this.LinkRemarkTxt.Text = this.TxtFormat.InMultiLine(this.LinkRemarkTxt.Text, 255);
            // An empty logo is stored as a database null rather than an empty string.
            object linkLogo;
            if (this.LinkLogoTxt.Text == "")
            {
                linkLogo = DBNull.Value;
            }
            else
            {
                linkLogo = this.LinkLogoTxt.Text;
            }
            // Values must follow the column order LinkName, LinkUrl, LinkLogo, LinkRemark,
            // MemberName, LinkIndex because the placeholders are positional. MemberName comes from
            // the cookie already matched in CheckLogin. LinkPassed is not set here, while the home
            // page lists only links with LinkPassed=1.
            this.strsql = "Insert Into aLink (LinkName,LinkUrl,LinkLogo,LinkRemark,MemberName,LinkIndex) Values";
            this.strsql = this.strsql + "(?,?,?,?,?,?)";
            this.cmd = new OleDbCommand(this.strsql, this.myconn);
            this.cmd.Parameters.Add(new OleDbParameter("@LinkName", this.LinkNameTxt.Text));
            this.cmd.Parameters.Add(new OleDbParameter("@LinkUrl", this.LinkUrlTxt.Text));
            this.cmd.Parameters.Add(new OleDbParameter("@LinkLogo", linkLogo));
            this.cmd.Parameters.Add(new OleDbParameter("@LinkRemark", this.LinkRemarkTxt.Text));
            this.cmd.Parameters.Add(new OleDbParameter("@MemberName", base.Request.Cookies["MemberName"].Value));
            this.cmd.Parameters.Add(new OleDbParameter("@LinkIndex", this.LinkIndexChk.Checked));
            this.myconn.Open();
            this.cmd.ExecuteNonQuery();
            this.myconn.Close();
            // The script shows the notice and then navigates to links.aspx, so the form is not
            // shown again.
            base.Response.Write("<script>alert('提交成功，请等待管理员审核。');location.href='links.aspx'</script>");
        }

        private void Page_Load(object sender, EventArgs e)
        {
            this.CheckLogin();
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }
    }
}
