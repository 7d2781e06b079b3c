/*
 * Each test works the admin pages for one kind of content through a logged-in Browser, checks the
 * stored rows with site.Sql, and then reads the public page as a visitor through a fresh Browser.
 * Rows of a list are found either by splitting the HTML at <tr or by Browser.InRow, which gives
 * the checkbox or button in the row that shows a given text. The rights test uses Staff so that
 * the Bulletin right is lost after a page opens.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The admin pages for bulletins, polls, links, keywords and topics, used by a logged-in administrator.</summary>
public class AdminContentTests : IClassFixture<Site>
{
    readonly Site site;
    public AdminContentTests(Site site) { this.site = site; }

    [Fact]
    public void BulletinsAreAddedListedEditedAndDeletedAndShowOnTheBulletinPage()
    {
        var b = Login.Admin(site);
        foreach (var (title, end) in new[] { ("旧公告", "2000-01-01"), ("新公告", "2099-12-31") })
        {
            b.Get("/admin/admin_bulletinadd.aspx");
            // One bulletin ended in the past and one ends in the future; the body carries markup.
            b.Submit("BulletinAddBtn", ("BulletinTitleTxt", title), ("BulletinBodyTxt", "<b>" + title + "正文</b>"), ("EndDateTxt", end));
        }
        Assert.EndsWith("admin_bulletin.aspx", b.Url.AbsolutePath);
        // The row with the past end date shows Yes and the row with the future end date shows No.
        Assert.Contains("Yes", Regex.Split(b.Html, "<tr").First(r => r.Contains("旧公告")));
        Assert.Contains("No", Regex.Split(b.Html, "<tr").First(r => r.Contains("新公告")));
        long id = (long)site.Sql("Select Bulletinid From aBulletin Where BulletinTitle='新公告'");

        b.Get("/admin/admin_bulletinedit.aspx?id=" + id);
        // The edit page shows the body HTML-encoded, so it is decoded before the markup is looked
        // for.
        Assert.Contains("<b>新公告正文</b>", System.Net.WebUtility.HtmlDecode(b.Html));
        b.Submit("BulletinEditBtn", ("BulletinTitleTxt", "改过的公告"), ("BulletinBodyTxt", "改过的正文"));
        // The edit sends no new end date, and the stored one is kept.
        Assert.Equal("2099-12-31", site.Sql("Select date(EndDate) From aBulletin Where Bulletinid=?", id));

        b.Submit("DeleteBtn", (Browser.InRow(b.Html, "旧公告", "BulletinChk"), "on"));
        Assert.DoesNotContain("旧公告", b.Html);
        Assert.Equal(1L, site.Sql("Select Count(*) From aBulletin"));
        // A Browser that is not logged in reads the public bulletin page.
        var page = new Browser(site).Get("bulletin.aspx?id=" + id);
        Assert.Contains("改过的公告", page);
        Assert.Contains("改过的正文", page);
    }

    [Fact]
    public void PollsTakeOneItemALineAndTheirChoiceAndHomeFlagsAndShowOnThePollPage()
    {
        var b = Login.Admin(site);
        b.Get("/admin/admin_polladd.aspx");
        // Items go one per line, and each starts with a count of 0; the counts are stored joined
        // by newlines.
        b.Submit("PollAddBtn", ("VoteTitleTxt", "喜欢哪个"), ("VoteItemsTxt", "甲\r\n乙\r\n丙"), ("MultipleChk", "on"), ("inIndexChk", "on"));
        b.Get("/admin/admin_polladd.aspx");
        b.Submit("PollAddBtn", ("VoteTitleTxt", "第二个调查"), ("VoteItemsTxt", "是\r\n否"));
        long id = (long)site.Sql("Select Voteid From aPoll Where VoteTitle='喜欢哪个'");
        Assert.Equal("0\n0\n0", site.Sql("Select VoteNum From aPoll Where Voteid=?", id));
        // Multiple+inIndex-1 is 1 only when both flags are 1; the second poll, sent without the
        // checkboxes, sums to 0.
        Assert.Equal(1L, site.Sql("Select Multiple+inIndex-1 From aPoll Where Voteid=?", id));
        Assert.Equal(0L, site.Sql("Select Multiple+inIndex From aPoll Where VoteTitle='第二个调查'"));

        site.Sql("Update aPoll Set VoteNum='2\n3\n0' Where Voteid=?", id);
        b.Get("/admin/admin_poll.aspx");
        // The list shows the total of the counts: 2+3+0 gives 5.
        Assert.Contains(">5<", Regex.Split(b.Html, "<tr").First(r => r.Contains("喜欢哪个")));
        Assert.Contains("第二个调查", b.Html);

        b.Get("/admin/admin_polledit.aspx?id=" + id);
        Assert.Matches("name=\"MultipleChk\"[^>]*checked", b.Html);
        // Sending inIndexChk as null leaves the box unchecked, which clears the flag while the
        // counts stay.
        b.Submit("PollEditBtn", ("VoteTitleTxt", "最喜欢哪个"), ("inIndexChk", null));
        Assert.Equal(0L, site.Sql("Select inIndex+0 From aPoll Where Voteid=?", id));
        Assert.Equal("2\n3\n0", site.Sql("Select VoteNum From aPoll Where Voteid=?", id));
        Assert.Contains("最喜欢哪个", new Browser(site).Get("pollview.aspx?id=" + id));
        // an item added: one count more, the others kept; an item taken away: its count goes with it
        b.Get("/admin/admin_polledit.aspx?id=" + id);
        b.Submit("PollEditBtn", ("VoteItemsTxt", "甲\r\n乙\r\n丙\r\n丁"));
        // Four items against three counts: the three counts are kept in order and a 0 is added for
        // 丁.
        Assert.Equal("2\n3\n0\n0", site.Sql("Select VoteNum From aPoll Where Voteid=?", id));
        Assert.Contains("丁", new Browser(site).Get("pollview.aspx?id=" + id));
        b.Get("/admin/admin_polledit.aspx?id=" + id);
        b.Submit("PollEditBtn", ("VoteItemsTxt", "甲\r\n乙"));
        // Down to two items, the third count is dropped.
        Assert.Equal("2\n3", site.Sql("Select VoteNum From aPoll Where Voteid=?", id));

        b.Submit("DeleteBtn", (Browser.InRow(b.Html, "第二个调查", "PollChk"), "on"));
        Assert.Equal(1L, site.Sql("Select Count(*) From aPoll"));
    }

    [Fact]
    public void AnAdministratorWhoseGroupLosesTheBulletinRightWhileAPageIsOpenAddsOrChangesNoPoll()
    {
        long id = (long)site.Sql("Insert Into aPoll (VoteTitle,VoteItems,VoteNum,Multiple,inIndex) Values ('留下的调查','是\n否','0\n0',0,0); Select last_insert_rowid()");
        var staff = new Staff(site);
        // Open takes the Bulletin right away after showing the page, so the edit is refused.
        Assert.Contains("没有管理此页面的权限", staff.Open("/admin/admin_polledit.aspx?id=" + id, "Bulletin").Submit("PollEditBtn", ("VoteTitleTxt", "改过的调查")));
        staff.Open("/admin/admin_polladd.aspx", "Bulletin").Submit("PollAddBtn", ("VoteTitleTxt", "无权加的调查"), ("VoteItemsTxt", "甲"));
        // Both the edited and the added titles end in 的调查, so a match returning only 留下的调查 shows
        // that neither was stored.
        Assert.Equal("留下的调查", site.Sql("Select Group_Concat(VoteTitle) From aPoll Where VoteTitle Like '%的调查'"));
        site.Sql("Delete From aPoll Where Voteid=?", id);   // the poll test counts what is there
    }

    [Fact]
    public void SubmittedLinksAreApprovedAndShownOnTheLinksPageAndLinksAreAddedEditedAndDeleted()
    {
        // A submitted link that has not yet passed, which the public links page must not show.
        site.Sql("Insert Into aLink (LinkName,LinkUrl,LinkRemark,MemberName,LinkIndex,LinkPassed) Values ('申请站','http://apply.example/','申请的','admin',0,0)");
        var b = Login.Admin(site);
        b.Get("/admin/admin_linkadd.aspx");
        b.Submit("LinkAddBtn", ("LinkNameTxt", "管理员站"), ("LinkUrlTxt", "http://admin.example/"), ("LinkRemarkTxt", "加的"), ("LinkIndexChk", "on"));
        // The administrator's own link is passed and on the home list: both flags at 1 give 1.
        Assert.Equal(1L, site.Sql("Select LinkPassed+LinkIndex-1 From aLink Where LinkName='管理员站'"));
        Assert.Contains("申请站", b.Html);
        Assert.DoesNotContain("申请站", new Browser(site).Get("links.aspx"));

        // Approving sets LinkPassed, after which the public page lists the link.
        b.Submit("LinkChkBtn", (Browser.InRow(b.Html, "申请站", "LinkChk"), "on"));
        Assert.Equal(1L, site.Sql("Select LinkPassed+0 From aLink Where LinkName='申请站'"));
        Assert.Contains("http://apply.example/", new Browser(site).Get("links.aspx"));

        long id = (long)site.Sql("Select Linkid From aLink Where LinkName='管理员站'");
        b.Get("/admin/admin_linkedit.aspx?id=" + id);
        Assert.Contains("value=\"http://admin.example/\"", b.Html);
        b.Submit("LinkEditBtn", ("LinkNameTxt", "改名站"), ("LinkLogoTxt", "images/logo.gif"));
        Assert.Equal("images/logo.gif", site.Sql("Select LinkLogo From aLink Where Linkid=?", id));
        // The home flag was not sent in the edit and stays 1.
        Assert.Equal(1L, site.Sql("Select LinkIndex+0 From aLink Where Linkid=?", id));
        // The list is under /admin/, so the logo path is shown with ../ in front of it.
        Assert.Contains("src='../images/logo.gif'", b.Html);

        b.Submit("DeleteBtn", (Browser.InRow(b.Html, "改名站", "LinkChk"), "on"));
        Assert.Equal("申请站", site.Sql("Select Group_Concat(LinkName) From aLink"));
    }

    [Fact]
    public void KeywordsAreAddedWithUrlAndAltAndADuplicateNameUpdatesTheOneThere()
    {
        var b = Login.Admin(site);
        // The third entry repeats 新闻 with another URL and alt, so it updates that key instead of
        // adding a new one.
        foreach (var (name, url, alt) in new[] { ("新闻", "http://a.example/", "甲"), ("体育", "http://b.example/", ""), ("新闻", "http://c.example/", "丙") })
        {
            b.Get("/admin/admin_keyadd.aspx");
            b.Submit("KeyAddBtn", ("KeyNameTxt", name), ("KeyUrlTxt", url), ("KeyAltTxt", alt));
        }
        Assert.Equal(2L, site.Sql("Select Count(*) From aKey"));
        Assert.Equal("http://c.example/|丙", site.Sql("Select KeyUrl||'|'||KeyAlt From aKey Where KeyName='新闻'"));
        // An empty alt is stored as NULL.
        Assert.Equal(1L, site.Sql("Select KeyAlt Is Null From aKey Where KeyName='体育'"));
        Assert.Contains("http://c.example/", b.Html);

        long id = (long)site.Sql("Select Keyid From aKey Where KeyName='体育'");
        b.Get("/admin/admin_keyedit.aspx?id=" + id);
        Assert.Contains("value=\"http://b.example/\"", b.Html);
        b.Submit("KeyEditBtn", ("KeyNameTxt", "足球"), ("KeyAltTxt", "球"));
        Assert.Equal("足球|球", site.Sql("Select KeyName||'|'||KeyAlt From aKey Where Keyid=?", id));
        b.Get("/admin/admin_keyedit.aspx?id=" + id);
        // Renaming to a name another key already holds is refused, and the check below shows both
        // keys unchanged.
        Assert.Contains("关键字已存在", b.Submit("KeyEditBtn", ("KeyNameTxt", "新闻"), ("KeyUrlTxt", "http://d.example/")));   // another key's name
        Assert.Equal("新闻|http://c.example/|足球", site.Sql("Select (Select KeyName||'|'||KeyUrl From aKey Where KeyName='新闻')||'|'||KeyName From aKey Where Keyid=?", id));
        // The list is loaded so that the delete checkbox comes from it.
        b.Get("/admin/admin_key.aspx");

        b.Submit("DeleteBtn", (Browser.InRow(b.Html, "足球", "KeyChk"), "on"));
        Assert.Equal("新闻", site.Sql("Select Group_Concat(KeyName) From aKey"));
    }

    [Fact]
    public void TopicsAreAddedEditedAndDeletedAndTheirArticlesLoseThem()
    {
        var b = Login.Admin(site);
        foreach (var topic in new[] { "专题一", "专题二" })
        {
            b.Get("/admin/admin_topicadd.aspx");
            b.Submit("TopicAddBtn", ("TopicTxt", topic));
        }
        Assert.Contains("专题一", b.Html);
        long id = (long)site.Sql("Select Topicid From aTopic Where Topic='专题一'");
        // An article in the topic, so that removing the topic can be checked on it.
        site.Sql("Insert Into Article (Classid,Title,Topicid) Values (1,'专题文章',?)", id);

        b.Get("/admin/admin_topicedit.aspx?id=" + id);
        b.Submit("TopicEditBtn", ("TopicTxt", "改过的专题"));
        Assert.Contains("改过的专题", b.Html);

        // The topic's delete control is matched in its row by the ctl00 prefix of its name.
        b.Submit(Browser.InRow(b.Html, "改过的专题", "ctl00"));
        Assert.Equal("专题二", site.Sql("Select Group_Concat(Topic) From aTopic"));
        // Deleting the topic sets the article's Topicid to NULL.
        Assert.Equal(1L, site.Sql("Select Topicid Is Null From Article"));
    }
}
