/*
 * Checks the public news pages: class listings with paging, the class sidebar, the weekly hot
 * list, single articles with hits, previous/next and related links, comments and VIP withholding,
 * and the site map. A single Data fixture builds classes, articles and remarks before any page is
 * served, because the pages cache the menu and site map the first time they show them. News holds
 * the insert helpers used here and in other test classes, plus Part, which cuts one region out of
 * a page so that counts and matches see only that region. The facts read the shared Data, and only
 * one of them changes hit counts on its own articles.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Data for the news pages' tests, and the part of a page between two markers.</summary>
static class News
{
    /// <summary>
    /// Depth is derived from the parent: 0 at the top level and 1 under any parent. This is enough
    /// for the two-level trees built here. CanAdd is always 1.
    /// </summary>
    public static void Class(Site s, int id, string name, int parent, int order, int child, bool last) =>
        s.Sql("Insert Into aClass (Classid,ClassName,Parentid,Orderid,Depth,Child,LastNode,CanAdd,ImgClass) Values (?,?,?,?,?,?,?,1,0)",
            id, name, parent, order, parent == 0 ? 0 : 1, child, last);

    /// <summary>An article as admin_articleadd stores it; age in days, flags as "IndexTop,HeadLine,HighLight,ImgNews,VipNews".</summary>
    public static int Article(Site s, int cid, string title, string content, string nkey = "", string flags = "0,0,0,0,0", int age = 0, int hits = 0)
    {
        // The flags string maps by position: "0,0,0,0,1" gives f[4]=1, which is VipNews.
        var f = Array.ConvertAll(flags.Split(','), int.Parse);
        // TitleImg is filled only when ImgNews is 1. Age 30 becomes the SQLite date modifier "-30
        // days", so DateTime is 30 days before local now. The trailing select returns the new
        // Articleid.
        return Convert.ToInt32(s.Sql("Insert Into Article (Classid,Title,Content,Summary,Nkey,IndexTop,HeadLine,HighLight,SortTop,ImgNews,TitleImg,"
            + "AddUserName,Source,SourceUrl,Author,AuthorEmail,ReMark,VipNews,Hits,DateTime) Values (?,?,?,?,?,?,?,?,0,?,?,'admin','本站','http://src.example/','记者','a@b.example',1,?,?,"
            + "datetime('now','localtime',?)); Select last_insert_rowid()",
            cid, title, content, "摘要" + title, nkey, f[0], f[1], f[2], f[3], f[3] == 1 ? "images/t.gif" : "", f[4], hits, -age + " days"));
    }

    /// <summary>
    /// Returns html from the first occurrence of from up to, but not including, the first to found
    /// after it. The result runs to the end of the page if to is absent, and the test fails if from
    /// is absent.
    /// </summary>
    public static string Part(string html, string from, string to)
    {
        int start = html.IndexOf(from, StringComparison.Ordinal);
        Assert.True(start >= 0, from + " not found");
        int end = html.IndexOf(to, start, StringComparison.Ordinal);
        // For html "a<X>b<Y>c" with from "<X>" and to "<Y>", start is 1 and end is 5, giving
        // "<X>b".
        return html.Substring(start, (end < 0 ? html.Length : end) - start);
    }
}

/// <summary>newslist.aspx, shownews.aspx and sitemap.aspx over classes and articles set up before
/// any page is served (the menu and the site map are cached at their first showing).</summary>
public class NewsPagesTests : IClassFixture<NewsPagesTests.Data>
{
    /// <summary>
    /// Built once for the whole class. The site starts in Site's constructor, and every row is
    /// inserted before any fact fetches a page.
    /// </summary>
    public sealed class Data : IDisposable
    {
        public readonly Site Site = new Site();
        public readonly int Old, First, Second, Vip;
        public Data()
        {
            News.Class(Site, 1, "国内新闻", 0, 1, 1, false);
            News.Class(Site, 2, "国际新闻", 0, 2, 0, true);
            News.Class(Site, 3, "北京", 1, 1, 0, true);
            // A recursive CTE inserts 22 class-1 articles titled with 1 to 22, where article i has
            // i hits. At 20 per page this gives two list pages.
            Site.Sql("Insert Into Article (Classid,Title,Content,Summary,IndexTop,HeadLine,HighLight,SortTop,ImgNews,AddUserName,Source,SourceUrl,ReMark,Hits) "
                + "With Recursive n(i) As (Select 1 Union All Select i+1 From n Where i<22) Select 1,'国内'||i,'x<caption>y','摘要国内'||i,0,0,0,0,0,'admin','本站','',1,i From n");
            Old = News.Article(Site, 2, "国际旧闻", "旧<caption>旧文", age: 30, hits: 99);
            // Pinning the 30-day-old article makes it lead class 2's list despite its age.
            Site.Sql("Update Article Set SortTop=1 Where Articleid=?", Old);
            // Two pages separated by the page marker, each being a title, the caption marker and a
            // body. Nkey is shared with the next article.
            First = News.Article(Site, 2, "国际甲", "第一页<caption>甲文正文<page>第二页<caption>甲文续", "国际");
            Second = News.Article(Site, 2, "国际乙", "乙<caption>乙文", "国际");
            Vip = News.Article(Site, 2, "国际丙", "丙<caption>丙文", flags: "0,0,0,0,1");
            // Both remarks are inserted in one statement, and the second gets the higher id. The
            // article page is expected to show it first.
            Site.Sql("Insert Into Remark (Articleid,MemberName,RemarkBody,Face,IP) Values (?,'admin','说得好','微笑','127.0.0.1'),(?,'admin','不同意','生气','127.0.0.1')", First, First);
        }
        public void Dispose() => Site.Dispose();
    }

    readonly Data data;
    public NewsPagesTests(Data data) { this.data = data; }

    [Fact]
    public void NewsListPagesAClassWithItsClassesAndTheWeeksHotList()
    {
        var b = new Browser(data.Site);
        var page = b.Get("newslist.aspx?cid=1");
        Assert.Contains("<title>国内新闻 - 示例新闻</title>", page);
        // Page 1 holds 20 links: titles 22 down to 3. That is why title 2 is absent and title 1
        // shows up on page 2.
        Assert.Equal(20, Regex.Matches(News.Part(page, "id=\"NewsList\"", "id=\"lnkFirst\""), "shownews.aspx").Count);
        Assert.Contains(">国内22<", page);
        Assert.DoesNotContain(">国内2<", page);
        Assert.Contains("<font color=gray>[1]</font>&nbsp;<a href='newslist.aspx?cid=1&page=2'>[2]</a>", page);
        Assert.Contains("共2页", page);
        Assert.Contains("id=\"lnkNext\" href=\"newslist.aspx?cid=1&amp;page=2\"", page);
        var side = News.Part(page, "id=\"pClassList\"", "id=\"WeekHitsList\"");
        Assert.Matches("folder_open.gif\" align=\"absmiddle\"><a href=\"newslist.aspx\\?cid=1\">国内新闻</a>\\s*<table id=\"pClassList_ctl00_cClassList_0\"[\\s\\S]*folder_close.gif\" align=\"absmiddle\"><a href=\"newslist.aspx\\?cid=3\">北京", side);
        Assert.Contains("cid=2\">国际新闻", side);
        var week = News.Part(page, "id=\"WeekHitsList\"", "</table>");
        // The week list has 10 entries ranked by hits, with title 22 (22 hits) among them. The old
        // article's 99 hits do not count because it is 30 days old.
        Assert.Equal(10, Regex.Matches(week, "shownews.aspx").Count);
        Assert.Contains(">国内22<", week);
        Assert.DoesNotContain("国际旧闻", week);

        page = b.Get("newslist.aspx?cid=1&page=2");
        Assert.Equal(2, Regex.Matches(News.Part(page, "id=\"NewsList\"", "id=\"lnkFirst\""), "shownews.aspx").Count);
        Assert.Contains(">国内1<", page);
        Assert.Contains("id=\"lnkPrev\" href=\"newslist.aspx?cid=1&amp;page=1\"", page);

        // a pinned (SortTop) article leads its class's list
        page = b.Get("newslist.aspx?cid=2");
        Assert.True(page.IndexOf("国际旧闻") < page.IndexOf("国际乙"));

        // a class with no children: the trail passes through its parent, the sidebar is the parent's level
        page = b.Get("newslist.aspx?cid=3");
        // Class 3 has no children, so the trail runs through its parent class 1, and the sidebar
        // shows class 1's level with class 3 opened.
        Assert.Contains("<a href=newslist.aspx?cid=1>国内新闻</a>&nbsp;→&nbsp;北京</p>", page);
        Assert.Contains("folder_open.gif\" align=\"absmiddle\"><a href=\"newslist.aspx?cid=3\">北京", page);

        // no such class: an empty list, no sidebar
        page = b.Get("newslist.aspx?cid=99");
        // An unknown cid renders neither the sidebar nor the list control.
        Assert.DoesNotContain("id=\"pClassList\"", page);
        Assert.DoesNotContain("id=\"NewsList\"", page);
    }

    [Fact]
    public void ShowNewsShowsAnArticleRaisesItsHitsAndOffersCommentsToMembers()
    {
        var b = new Browser(data.Site);
        // page=2 selects the second stored page. Its title goes in h2 and its body in a div, with
        // a link back to Page=1.
        var page = b.Get("shownews.aspx?newsid=" + data.First + "&page=2");
        Assert.Contains("<title>国际甲 - 示例新闻</title>", page);
        Assert.Contains("<h2>第二页</h2>", page);
        Assert.Contains("<div>甲文续</div>", page);
        Assert.Contains("[<a href='shownews.aspx?newsid=" + data.First + "&Page=1'>上一页</a>]", page);
        // This is the first view of this article in the run, so the counter shown and stored goes
        // from 0 to 1.
        Assert.Contains("点击：1</p>", page);
        Assert.Equal(1, Convert.ToInt32(data.Site.Sql("Select Hits From Article Where Articleid=?", data.First)));
        Assert.Contains("当前位置：<a href=\"index.aspx\">首页</a>&nbsp;&rarr;&nbsp;<a href=newslist.aspx?cid=2>国际新闻</a></p>", page);
        // Previous and next follow Articleid order within the class: the older pinned article,
        // then the one inserted right after this one.
        Assert.Contains("上一篇：<a href=\"shownews.aspx?newsid=" + data.Old + "\">国际旧闻</a>", page);
        Assert.Contains("下一篇：<a href=\"shownews.aspx?newsid=" + data.Second + "\">国际乙</a>", page);
        var related = News.Part(page, "id=\"CorrelaList\"", "</table>");
        Assert.Contains(">国际丙<", related);
        Assert.Contains(">国际乙<", related);
        // The related list leaves out the article being shown.
        Assert.DoesNotContain(">国际甲<", related);
        Assert.Matches("admin \\[生气\\] [^<]*<br>\\s*不同意[\\s\\S]*admin \\[微笑\\]", page);
        // A visitor who is not logged in gets no comment form.
        Assert.DoesNotContain("action=\"remark.aspx\"", page);

        Login.Member(b, Login.AdminName, Login.AdminPass);
        page = b.Get("shownews.aspx?newsid=" + data.First);
        Assert.Contains("<div>甲文正文</div>", page);
        Assert.Matches("<form method=\"post\" action=\"remark.aspx\">\\s*<input type=\"hidden\" name=\"id\" value=\"" + data.First + "\">", page);
        Assert.Contains("<select name=\"face\">", page);
        Assert.Contains("<textarea name=\"body\"", page);
        // The second view, this time logged in as admin, raises Hits to 2.
        Assert.Equal(2, Convert.ToInt32(data.Site.Sql("Select Hits From Article Where Articleid=?", data.First)));

        // a VIP article to a visitor who is no VIP: its text is withheld and no hit counted
        page = new Browser(data.Site).Get("shownews.aspx?newsid=" + data.Vip);
        Assert.Contains("限VIP会员查看", page);
        Assert.DoesNotContain("丙文", page);
        // Withholding the text also skips the hit count, so Hits stays at its inserted 0.
        Assert.Equal(0, Convert.ToInt32(data.Site.Sql("Select Hits From Article Where Articleid=?", data.Vip)));

        // to a VIP it is shown while the login holds, and withheld once the password has changed elsewhere
        data.Site.Sql("Insert Into Member (MemberName,MemberPass,Vip) Values ('vip',?,1)", Login.Hash("pw"));
        var vip = new Browser(data.Site);
        Login.Member(vip, "vip", "pw");
        Assert.Contains("丙文", vip.Get("shownews.aspx?newsid=" + data.Vip));
        data.Site.Sql("Update Member Set MemberPass=? Where MemberName='vip'", Login.Hash("new"));
        // The login cookie still carries the old password hash, so after the stored hash changes
        // the VIP is treated as not logged in.
        Assert.Contains("限VIP会员查看", vip.Get("shownews.aspx?newsid=" + data.Vip));
    }

    [Fact]
    public void SiteMapDrawsTheClassTree()
    {
        var page = new Browser(data.Site).Get("sitemap.aspx");
        // Each class becomes one line of tree images. A child line starts with a vertical line
        // image because its parent is not the last node, and the last node at each level gets the
        // bottom image.
        Assert.Contains("<p><img src='images/tree_minusmiddle.gif' align='absmiddle'><img src='images/tree_folder.gif' align='absmiddle'><a href='newslist.aspx?cid=1'>国内新闻</a><BR>"
            + "<img src='images/tree_line.gif' align='absmiddle'><img src='images/tree_minusbottom.gif' align='absmiddle'><img src='images/tree_folder.gif' align='absmiddle'><a href='newslist.aspx?cid=3'>北京</a><BR>"
            + "<img src='images/tree_minusbottom.gif' align='absmiddle'><img src='images/tree_folder.gif' align='absmiddle'><a href='newslist.aspx?cid=2'>国际新闻</a><BR></p>", page);
        // Checks that the tree image is served as a real GIF file by reading its leading signature
        // bytes.
        Assert.StartsWith("GIF", System.Text.Encoding.ASCII.GetString(new Browser(data.Site).Bytes("images/tree_line.gif")));
    }
}
