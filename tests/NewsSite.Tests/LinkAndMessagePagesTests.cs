/*
 * Seeds members and links with site.Sql and drives the guestbook and link pages through Browser,
 * checking what they list and what they store. A member's session comes from Login.Member. The two
 * edit forms are then posted after the stored password changed, to show that nothing is saved.
 */
using System;
using System.Net.Http;
using Xunit;

/// <summary>The guestbook and the link pages.</summary>
public class LinkAndMessagePagesTests : IClassFixture<Site>
{
    const string PassMd5 = "1A1DC91C907325C69271DDF0C944BC72"; // "pass"
    readonly Site site;
    public LinkAndMessagePagesTests(Site site) { this.site = site; }

    /// <summary>
    /// Stores the member with PassMd5 and logs a new Browser in with "pass", returning it signed
    /// in.
    /// </summary>
    Browser Member(string name)
    {
        site.Sql("Insert Into Member (MemberName,MemberPass) Values (?,?)", name, PassMd5);
        var b = new Browser(site);
        Login.Member(b, name, "pass");
        return b;
    }

    /// <summary>
    /// The URL and logo are built from the name, LinkIndex is 0, and the id comes from
    /// last_insert_rowid in the second statement.
    /// </summary>
    int Link(string name, string owner, bool passed) => Convert.ToInt32(site.Sql(
        "Insert Into aLink (LinkName,LinkUrl,LinkRemark,LinkLogo,MemberName,LinkIndex,LinkPassed) Values (?,?,'简介',?,?,0,?); Select last_insert_rowid()",
        name, "http://" + name + ".example/", "http://" + name + ".example/logo.gif", owner, passed));

    [Fact]
    public void MessagePostsAreStoredAndListedNewestFirst()
    {
        var b = new Browser(site);
        b.Get("message.aspx");
        b.Submit("MessageAddBtn", ("TitleTxt", "建议一"), ("UserNameTxt", "小王"), ("EmailTxt", "w@x.example"), ("ContentTxt", "字体太小"));
        b.Submit("MessageAddBtn", ("TitleTxt", "建议二"), ("UserNameTxt", "小李"), ("EmailTxt", "l@x.example"), ("ContentTxt", "更新太慢"));
        // Entries are numbered and listed newest first, so entry 2 precedes entry 1.
        Assert.Matches("第2条 <b>建议二</b>\\s*留言人：小李 l@x.example<br>\\s*更新太慢[\\s\\S]*第1条 <b>建议一</b>", b.Html);
        Assert.Equal("字体太小", site.Sql("Select Content From GuestBook Where UserName='小王'"));
    }

    [Fact]
    public void LinksListsPassedLinksWithAnEditLinkForTheOwnerOnly()
    {
        var dan = Member("dan");
        int own = Link("alpha", "dan", true), other = Link("beta", "eve", true);
        // A link not yet passed must not be listed, even to its owner.
        Link("gamma", "dan", false);
        var page = dan.Get("links.aspx");
        Assert.Matches("alpha.example/logo.gif[\\s\\S]*>alpha</a>[\\s\\S]*>beta</a>", page);
        Assert.DoesNotContain("gamma", page);
        // The closing quote keeps id=1 from also matching id=12.
        Assert.Contains($"linkedit.aspx?id={own}'", page);
        Assert.DoesNotContain($"linkedit.aspx?id={other}'", page);
    }

    [Fact]
    public void AMemberSubmitsALinkForReview()
    {
        var b = Member("fay");
        b.Get("linkadd.aspx");
        b.Submit("LinkAddBtn", ("LinkNameTxt", "fay site"), ("LinkUrlTxt", "http://fay.example/"), ("LinkLogoTxt", ""), ("LinkRemarkTxt", "个人站点"));
        Assert.Contains("提交成功，请等待管理员审核。", b.Html);
        // The empty logo field is stored as NULL, and the new link waits with LinkPassed 0.
        Assert.Equal(1L, site.Sql("Select Count(*) From aLink Where LinkName='fay site' And MemberName='fay' And LinkPassed=0 And LinkLogo Is Null"));

        // the password changed elsewhere while the form is open: the old login submits nothing
        b.Get("linkadd.aspx");
        // Changes the stored password while the form is open, so the old session's post must store
        // nothing.
        site.Sql("Update Member Set MemberPass=? Where MemberName='fay'", Login.Hash("new"));
        b.Submit("LinkAddBtn", ("LinkNameTxt", "fay two"), ("LinkUrlTxt", "http://fay2.example/"), ("LinkRemarkTxt", "第二个"));
        Assert.Equal(0L, site.Sql("Select Count(*) From aLink Where LinkName='fay two'"));
    }

    [Fact]
    public void LinkAddSendsAVisitorNotLoggedInToTheHomePage()
    {
        // Redirects are not followed, so the Location header of the reply can be read.
        var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        var reply = http.GetAsync(site.BaseUrl + "linkadd.aspx").Result;
        Assert.EndsWith("/index.aspx", reply.Headers.Location.ToString());
    }

    [Fact]
    public void TheOwnerEditsHisLinkAndAnotherMemberMayNot()
    {
        int id = Link("delta", "gus", false);
        var gus = Member("gus");
        gus.Get("linkedit.aspx?id=" + id);
        Assert.Contains("value=\"http://delta.example/\"", gus.Html);
        gus.Submit("LinkEditBtn", ("LinkNameTxt", "delta2"), ("LinkRemarkTxt", "改过的简介"));
        Assert.EndsWith("/links.aspx", gus.Url.ToString());
        Assert.Equal("delta2", site.Sql("Select LinkName From aLink Where Linkid=?", id));
        Assert.Equal("改过的简介", site.Sql("Select LinkRemark From aLink Where Linkid=?", id));
        // A different member, hal, is refused the edit page for gus's link.
        Assert.Contains("无权修改此站点。", Member("hal").Get("linkedit.aspx?id=" + id));

        gus.Get("linkedit.aspx?id=" + id);
        site.Sql("Update Member Set MemberPass=? Where MemberName='gus'", Login.Hash("new"));
        gus.Submit("LinkEditBtn", ("LinkNameTxt", "delta3"));   // his password changed elsewhere: nothing is saved
        Assert.Equal("delta2", site.Sql("Select LinkName From aLink Where Linkid=?", id));
    }
}
