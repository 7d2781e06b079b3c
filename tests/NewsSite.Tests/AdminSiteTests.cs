/*
 * Drives the admin home, rights checks, image upload, settings and maintenance pages through a
 * logged-in Browser. Each result is checked both in the returned HTML and in what is left behind:
 * config XML files read through Conf, files under images, and rows read with site.Sql. The tests
 * share one Site, so the one that closes the site reopens it in a finally block before any other
 * test can load a page.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

public class AdminSiteTests : IClassFixture<Site>
{
    readonly Site site;
    public AdminSiteTests(Site site) { this.site = site; }

    /// <summary>
    /// Loads an XML file from the site's config folder and returns the value attribute of the first
    /// element with the tag, or that element's inner text when it has no such attribute.
    /// </summary>
    string Conf(string file, string tag)
    {
        var doc = new XmlDocument();
        doc.Load(Path.Combine(site.Root, "config", file));
        var node = doc.GetElementsByTagName(tag)[0];
        return node.Attributes["value"]?.Value ?? node.InnerText;
    }

    [Fact]
    public void TheAdminHomeShowsFullRightsServerFiguresAndVersionAndLogoutEndsTheAdminSession()
    {
        var b = Login.Admin(site);
        var page = b.Get("admin_main.aspx");
        Assert.Contains("欢迎您，admin！", page);
        Assert.Contains("您是系统超级管理员", page);
        Assert.Contains(".NET&nbsp;CLR&nbsp;4.", page);
        Assert.Contains("Beta1&nbsp;1.5.2.0902", page);
        Assert.Contains("用户注销", b.Get("admin_logout.aspx"));
        b.Get("admin_main.aspx");
        // After logout, opening the admin home must redirect to the admin login page.
        Assert.EndsWith("admin/admin_login.aspx", b.Url.AbsolutePath);
    }

    [Fact]
    public void AMemberWhoseGroupLacksMaintainSeesItsRightsAndIsRefusedMaintenance()
    {
        // Group 2 holds only the Article right, so both maintenance and upload must be refused.
        site.Sql("Insert Into Groups (Groupid,GroupName,Article,Bulletin,Class,Member,Link,Maintain) Values (2,'编辑组',1,0,0,0,0,0)");
        site.Sql("Insert Into Member (MemberName,MemberPass,Groupid) Values ('editor',?,2)", Login.Hash("editor"));
        var b = Login.Admin(site, "editor", "editor");
        var home = b.Get("admin_main.aspx");
        Assert.Contains("所属用户组：编辑组", home);
        // The home page marks the missing Maintain right with a red cross.
        Assert.Contains("系统维护：<FONT color='red'>×", home);
        var page = b.Get("admin_maintain.aspx");
        Assert.Contains("没有管理此页面的权限。", page);
        Assert.Contains("charset=utf-8", b.ContentType);
        Assert.DoesNotContain("数据库大小", page);
        Assert.Contains("没有管理此页面的权限。", b.Get("admin_upfiles.aspx"));
    }

    [Fact]
    public void AVisitorWhoIsNoMemberIsSentFromTheImageGalleryToTheAdminError()
    {
        var b = new Browser(site);
        Assert.Contains("请先以会员身份登录", b.Get("admin/ftb_imagegallery.aspx"));
        Assert.EndsWith("admin/admin_error.aspx", b.Url.AbsolutePath);
    }

    [Fact]
    public void AnAdministratorUploadsAnImageThatTheGalleryListsAndTheSiteServes()
    {
        var images = Path.Combine(site.Root, "images");
        var gif = File.ReadAllBytes(Path.Combine(images, "logo.gif"));
        int count = Directory.GetFiles(images).Length;
        var b = Login.Admin(site);
        Assert.Contains("images/logo.gif", b.Get("admin_upfiles.aspx"));
        b.Submit("ImageGallery$UploadBtn");
        Assert.Equal(count, Directory.GetFiles(images).Length);
        // The pair posts the bytes of logo.gif as a file named upload.gif, which must be saved
        // byte for byte and served at /images/upload.gif.
        b.Submit("ImageGallery$UploadBtn", ("upload.gif", gif));
        Assert.Contains("images/upload.gif", b.Html);
        Assert.Equal(gif, File.ReadAllBytes(Path.Combine(images, "upload.gif")));
        Assert.Equal(gif, b.Bytes("/images/upload.gif"));
    }

    [Fact]
    public void AnAdministratorChangesTheSettingsTheAdsAndTheAboutText()
    {
        var b = Login.Admin(site);
        Assert.Contains("webmaster@localhost", b.Get("admin_config.aspx"));
        Assert.Contains("关于我们", b.Html);
        b.Submit("ConfBtn", ("EmailTxt", "editor@news.example"), ("HeadCodeTxt", "<b>头部广告</b>"), ("AboutTxt", "本站简介"));
        Assert.EndsWith("admin/admin_main.aspx", b.Url.AbsolutePath);
        Assert.Equal("editor@news.example", Conf("conf.config", "email"));
        // The logo was not posted, so it keeps its old value.
        Assert.Equal("images/logo.gif", Conf("conf.config", "logo"));
        Assert.Equal("<b>头部广告</b>", Conf("ad.xml", "headcode"));
        Assert.Equal("本站简介", Conf("about.xml", "about"));
        // A fresh visitor's error page already links the new email.
        Assert.Contains("mailto:editor@news.example", new Browser(site).Get("error.aspx"));
    }

    [Fact]
    public void AnAdministratorWhoseGroupLosesMaintainWhileTheSettingsAreOpenChangesNoSetting()
    {
        var staff = new Staff(site).Open("admin_config.aspx", "Maintain");
        Assert.Contains("没有管理此页面的权限", staff.Submit("ConfBtn", ("EmailTxt", "staff@news.example")));
        Assert.NotEqual("staff@news.example", Conf("conf.config", "email"));
    }

    [Fact]
    public void AnAdministratorCompactsTheDatabase()
    {
        // Writing then deleting a 2,000,000-character log leaves about 2 MB of free space in the
        // database file. The page reports more than 1900 kb before compacting and under 200 kb
        // after.
        site.Sql("Insert Into Logs (MemberName,LogContent) Values ('admin',?)", new string('x', 2000000));
        site.Sql("Delete From Logs Where length(LogContent)>1000");
        var b = Login.Admin(site);
        // Size reparses b.Html on every call, so it reads whichever maintenance page was loaded
        // last.
        int Size() => int.Parse(Regex.Match(b.Html, "数据库大小：(\\d+)kb").Groups[1].Value);
        b.Get("admin_maintain.aspx");
        int before = Size();
        Assert.True(before > 1900, before + "kb");
        b.Submit("CompactDB");
        Assert.EndsWith("admin/admin_maintain.aspx", b.Url.AbsolutePath);
        Assert.True(Size() < 200, Size() + "kb");
        Assert.Equal(1L, site.Sql("Select Count(*) From Logs Where LogContent='压缩数据库'"));
        Assert.Equal("admin", site.Sql("Select MemberName From Member Where Memberid=1"));
    }

    [Fact]
    public void AnAdministratorClosesTheSiteWithAMessageForVisitorsAndReopensIt()
    {
        var b = Login.Admin(site);
        b.Get("admin_maintain.aspx");
        b.Submit("CloseBtn", ("MessageTxt", "今晚升级，明早开放。"));
        // The finally block posts CloseBtn again with no message to reopen the site even when an
        // assertion fails, so later tests on the shared site are not sent to the close message.
        try
        {
            Assert.Equal("close", Conf("conf.config", "state"));
            Assert.Contains("value=\"开放\"", b.Html);
            var visitor = new Browser(site);
            Assert.Contains("今晚升级，明早开放。", visitor.Get("index.aspx"));
            Assert.Contains("error=close", visitor.Url.Query);
        }
        finally { b.Submit("CloseBtn"); }
        Assert.Equal("open", Conf("conf.config", "state"));
        Assert.Contains("value=\"关闭\"", b.Html);
        // Two log rows are expected, one for closing and one for reopening.
        Assert.Equal(2L, site.Sql("Select Count(*) From Logs Where LogContent In ('关闭站点','开放站点')"));
    }

    [Fact]
    public void TheStatisticsCountWhatTheDatabaseHolds()
    {
        // One bulletin ends in ten days and one in 2001, giving a total of 2 with 1 expired; only
        // one of the two members is VIP.
        site.Sql("Insert Into aBulletin (BulletinTitle,EndDate) Values ('新',datetime('now','+10 days')),('旧','2001-01-01 00:00:00')");
        site.Sql("Insert Into Member (MemberName,MemberPass,Vip) Values ('vip1','x',1),('plain','x',0)");
        var page = Login.Admin(site).Get("admin_resetnum.aspx");
        Assert.Contains("公告数量：2", page);
        Assert.Contains("过期公告：1", page);
        Assert.Contains("VIP会员：1", page);
    }
}
