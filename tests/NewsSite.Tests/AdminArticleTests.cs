/*
 * Drives the admin article pages through a logged-in Browser and checks each outcome directly in
 * the database with site.Sql. Each test creates its own classes and articles by SQL through
 * AdminPages, so it checks only the rows it made. An article's content holds its pages in order as
 * caption<caption>text, joined by <page>. Staff shows a page to an administrator and then takes
 * the group's right away, so the next submit from that page runs without the right.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The admin's article pages: add, list and search, edit, move and delete, the review queue.</summary>
public class AdminArticleTests : IClassFixture<Site>
{
    readonly Site site;
    readonly Browser b;
    /// <summary>
    /// Each test gets a Browser logged in as the administrator; the Site fixture and its database
    /// are shared by every test of the class.
    /// </summary>
    public AdminArticleTests(Site site) { this.site = site; b = Login.Admin(site); }

    /// <summary>
    /// A top-level class with parent 0 and order 90, marked as the last node, at depth 0 with no
    /// children.
    /// </summary>
    int NewClass(string name) => AdminPages.Class(site, name, 0, 90);

    /// <summary>
    /// Inserts a row into Article or into the Article_nc queue, added by 'member', and returns its
    /// id; the default content is one page with the caption 页.
    /// </summary>
    int NewArticle(string table, int cid, string title, string content = "页<caption>正文") =>
        AdminPages.Id(site, $"Insert Into {table} (Classid,Title,Content,Summary,Nkey,IndexTop,HeadLine,HighLight,SortTop,ImgNews,Topicid,AddUserName,ReMark)"
            + " Values (?,?,?,'摘要',null,0,0,0,0,0,0,'member',1)", cid, title, content);

    [Fact]
    public void AddsAnArticleOfTwoPagesIntoTheChosenClass()
    {
        int cid = NewClass("国内");
        b.Get("/admin/admin_articleadd.aspx");
        var fields = new[] { ("TitleTxt", "两页新闻"), ("SummaryTxt", "两页的摘要"), ("PageTxt", "上"), ("PageContent", "第一页正文") };
        b.Submit("ArticleAddBtn", fields);   // no class chosen: nothing is stored
        Assert.Equal(0L, site.Sql("Select Count(*) From Article Where Title='两页新闻'"));
        // Choosing the class with PageAdd keeps the title, summary and first page sent before, and
        // opens a second page.
        b.Submit("PageAdd", ("aClassddl", cid.ToString()));
        Assert.Contains("第2页", b.Html);
        b.Submit("ArticleAddBtn", ("PageTxt", "下"), ("PageContent", "第二页正文"));
        Assert.EndsWith("admin_article.aspx", b.Url.AbsolutePath);
        Assert.Contains("两页新闻", b.Html);
        Assert.Equal("上<caption>第一页正文<page>下<caption>第二页正文", site.Sql("Select Content From Article Where Title='两页新闻' And Classid=?", cid));
        Assert.Equal("两页的摘要", site.Sql("Select Summary From Article Where Title='两页新闻'"));
        // Pages being written are staged in Article_temp, and saving the article empties it.
        Assert.Equal(0L, site.Sql("Select Count(*) From Article_temp"));

        // the first of three pages deleted: the other two stay, once each
        b.Get("/admin/admin_articleadd.aspx");
        b.Submit("PageAdd", ("aClassddl", cid.ToString()), ("TitleTxt", "删页新闻"), ("SummaryTxt", "摘要"), ("PageTxt", "甲"), ("PageContent", "甲文"));
        b.Submit("PageAdd", ("PageTxt", "乙"), ("PageContent", "乙文"));
        // Choosing page 1 while the third page is being typed keeps 丙 as the third page, so
        // deleting page 1 leaves 乙 and 丙, once each.
        b.Submit("Pageddl", ("Pageddl", "第1页"), ("PageTxt", "丙"), ("PageContent", "丙文"));
        b.Submit("PageDel");
        Assert.Equal("乙<caption>乙文<page>丙<caption>丙文", site.Sql("Select Content From Article_temp"));
        b.Submit("ArticleAddBtn");
        Assert.Equal("乙<caption>乙文<page>丙<caption>丙文", site.Sql("Select Content From Article Where Title='删页新闻'"));
    }

    [Fact]
    public void ListsArticlesAndSearchesThemByClassAndByKeyword()
    {
        int a = NewClass("体育"), c = NewClass("财经");
        NewArticle("Article", a, "足球联赛开幕");
        NewArticle("Article", a, "篮球决赛");
        NewArticle("Article", c, "股市上涨");
        var all = b.Get("/admin/admin_article.aspx");
        Assert.Contains("足球联赛开幕", all); Assert.Contains("股市上涨", all); Assert.Contains("财经", all);
        // A relative address resolves against the admin page just shown; cid limits the list to
        // class a.
        var byClass = b.Get("admin_article.aspx?cid=" + a);
        Assert.Contains("篮球决赛", byClass); Assert.DoesNotContain("股市上涨", byClass);
        // Both space-separated words occur in the first title and neither occurs in the second.
        var byWord = b.Get("admin_article.aspx?keyword=" + Uri.EscapeDataString("联赛 开幕"));
        Assert.Contains("足球联赛开幕", byWord); Assert.DoesNotContain("篮球决赛", byWord);
    }

    [Fact]
    public void MovesAndDeletesTheCheckedArticlesOfTheList()
    {
        int a = NewClass("旧栏"), c = NewClass("新栏");
        int move = NewArticle("Article", a, "要转移的"), del = NewArticle("Article", a, "要删除的"), keep = NewArticle("Article", a, "留下的");
        b.Get("/admin/admin_article.aspx?cid=" + a);
        b.Submit("ChangeClassBtn", (Browser.InRow(b.Html, "要转移的", "ArticleChk"), "on"));   // no target class: nothing moves
        Assert.Equal(a, Convert.ToInt32(site.Sql("Select Classid From Article Where Articleid=?", move)));
        // The list is loaded again before each submit so that the form and its checkbox names come
        // from the current page.
        b.Get("admin_article.aspx?cid=" + a);
        b.Submit("ChangeClassBtn", (Browser.InRow(b.Html, "要转移的", "ArticleChk"), "on"), ("aClassddl", c.ToString()));
        Assert.Equal(c, Convert.ToInt32(site.Sql("Select Classid From Article Where Articleid=?", move)));
        b.Get("admin_article.aspx?cid=" + a);
        b.Submit("DeleteBtn", (Browser.InRow(b.Html, "要删除的", "ArticleChk"), "on"));
        Assert.Equal(0L, site.Sql("Select Count(*) From Article Where Articleid=?", del));
        Assert.Equal(1L, site.Sql("Select Count(*) From Article Where Articleid=?", keep));
        // The deletion leaves exactly one log row with the text 删除新闻.
        Assert.Equal(1L, site.Sql("Select Count(*) From Logs Where LogContent='删除新闻'"));
    }

    [Fact]
    public void EditsAnArticleAndItsSecondPage()
    {
        int a = NewClass("编辑栏");
        int id = NewArticle("Article", a, "旧标题", "一<caption>甲文<page>二<caption>乙文");
        b.Get("/admin/admin_article.aspx?cid=" + a);
        // The edit link runs from the id to the closing quote and is HTML-encoded, so &amp; is
        // turned back into & before the request.
        b.Get(Regex.Match(b.Html, "admin_articleedit.aspx\\?id=" + id + "[^']*").Value.Replace("&amp;", "&"));
        Assert.Contains("甲文", b.Html);
        b.Submit("Pageddl", ("Pageddl", "第2页"));
        Assert.Contains("乙文", b.Html);
        // Only the second page's text and the title change; page one and both captions are kept as
        // they were.
        b.Submit("ArticleBtn", ("TitleTxt", "新标题"), ("PageContent", "乙文改"));
        Assert.Equal("新标题", site.Sql("Select Title From Article Where Articleid=?", id));
        Assert.Equal("一<caption>甲文<page>二<caption>乙文改", site.Sql("Select Content From Article Where Articleid=?", id));
    }

    [Fact]
    public void ReviewsTheQueueApprovingMovingAndDeleting()
    {
        int a = NewClass("待审"), c = NewClass("审后");
        NewArticle("Article_nc", a, "投稿一");
        int moved = NewArticle("Article_nc", a, "投稿二"), gone = NewArticle("Article_nc", a, "投稿三");
        b.Get("/admin/admin_articlechk.aspx");
        // Approving moves the article out of Article_nc into Article, keeping its class, content
        // and AddUserName and filling CheckUserName.
        b.Submit("ChkBtn", (Browser.InRow(b.Html, "投稿一", "ArticleChk"), "on"));
        Assert.Equal(0L, site.Sql("Select Count(*) From Article_nc Where Title='投稿一'"));
        Assert.Equal("admin ", site.Sql("Select CheckUserName From Article Where Title='投稿一' And Classid=? And Content='页<caption>正文' And AddUserName='member'", a));
        // The queue links to the edit page by id; the quote matched to end the id is trimmed off.
        b.Get(Regex.Match(b.Html, "admin_articleedit.aspx\\?id=" + moved + "'").Value.TrimEnd('\''));
        b.Submit("ArticleBtn", ("TitleTxt", "投稿二改"), ("AuthorTxt", "作者乙"));
        // Editing a queued article changes its row in Article_nc, so the article stays in the
        // queue.
        Assert.Equal("作者乙", site.Sql("Select Author From Article_nc Where Articleid=? And Title='投稿二改'", moved));
        b.Get("admin_articlechk.aspx");
        // 投稿二 still finds the row, whose title is now 投稿二改.
        b.Submit("ChangeClassBtn", (Browser.InRow(b.Html, "投稿二", "ArticleChk"), "on"), ("aClassddl", c.ToString()));
        Assert.Equal(c, Convert.ToInt32(site.Sql("Select Classid From Article_nc Where Articleid=?", moved)));
        // Delete is sent from the page returned by the class change, without reloading the queue.
        b.Submit("DeleteBtn", (Browser.InRow(b.Html, "投稿三", "ArticleChk"), "on"));
        Assert.Equal(0L, site.Sql("Select Count(*) From Article_nc Where Articleid=?", gone));
        Assert.Contains("投稿二", b.Html);
    }

    [Fact]
    public void AnAdministratorWhoseGroupLosesTheArticleRightWhileAPageIsOpenChangesNoArticleOrComment()
    {
        int a = NewClass("收权");
        int id = NewArticle("Article", a, "留下的新闻");
        // A comment on the article, so the test can check that the comment pages refuse changes
        // too.
        int remark = AdminPages.Id(site, "Insert Into Remark (Articleid,MemberName,RemarkBody,Face,IP) Values (?,'amy','留下的评论','1','1.1.1.1')", id);
        var staff = new Staff(site);
        // This b is the staff's Browser, and every later Open reuses it, so each submit below
        // posts the page that Open just showed after the Article right was removed.
        var b = staff.Open("/admin/admin_article.aspx?cid=" + a, "Article");
        Assert.Contains("没有管理此页面的权限", b.Submit("DeleteBtn", (Browser.InRow(b.Html, "留下的新闻", "ArticleChk"), "on")));
        staff.Open("/admin/admin_articleadd.aspx", "Article");
        b.Submit("ArticleAddBtn", ("aClassddl", a.ToString()), ("TitleTxt", "无权添加"), ("PageTxt", "页"), ("PageContent", "文"), ("SummaryTxt", "摘要"));
        staff.Open("/admin/admin_remark.aspx", "Article");
        b.Submit("DeleteBtn", (Browser.InRow(b.Html, "留下的评论", "RemarkChk"), "on"));
        staff.Open("/admin/admin_remarkedit.aspx?id=" + remark, "Article");
        b.Submit("RemarkEditBtn", ("RemarkBodyTxt", "改过的评论"));
        // A single article in the class means the refused delete left it in place and the refused
        // add stored nothing.
        Assert.Equal(1L, site.Sql("Select Count(*) From Article Where Classid=?", a));
        Assert.Equal("留下的评论", site.Sql("Select RemarkBody From Remark Where Remarkid=?", remark));
    }

    [Fact]
    public void MovesAllArticlesOfOneClassIntoAnother()
    {
        int a = NewClass("搬出"), c = NewClass("搬入");
        NewArticle("Article", a, "甲"); NewArticle("Article", a, "乙");
        b.Get("/admin/admin_articlemv.aspx");
        b.Submit("ArticleMvOk", ("oClassddl", a.ToString()));   // no target class: nothing moves
        Assert.Equal(2L, site.Sql("Select Count(*) From Article Where Classid=?", a));
        // oClassddl picks the class to empty and nClassddl the class that receives both articles.
        b.Submit("ArticleMvOk", ("oClassddl", a.ToString()), ("nClassddl", c.ToString()));
        Assert.Equal(2L, site.Sql("Select Count(*) From Article Where Classid=?", c));
    }
}

/// <summary>What the admin page tests share: classes and rows set up by SQL.</summary>
static class AdminPages
{
    /// <summary>
    /// Runs the insert and SQLite's last_insert_rowid in one call and returns the new row's id as
    /// an int.
    /// </summary>
    public static int Id(Site site, string sql, params object[] values) =>
        Convert.ToInt32(site.Sql(sql + "; Select last_insert_rowid()", values));

    /// <summary>
    /// Inserts a class row with CanAdd 1 and ImgClass 0; last sets LastNode, and depth and child
    /// let a test build a tree level by level.
    /// </summary>
    public static int Class(Site site, string name, int parent, int order, bool last = true, int depth = 0, int child = 0) =>
        Id(site, "Insert Into aClass (ClassName,Parentid,Orderid,Depth,Child,LastNode,CanAdd,ImgClass) Values (?,?,?,?,?,?,1,0)",
            name, parent, order, depth, child, last);

}

/// <summary>A browser logged in as the administrator of a new group with every right. Open shows a page, then
/// takes the named rights from the group, as another administrator may while the page is open.</summary>
sealed class Staff
{
    readonly Site site;
    public readonly int Group;
    public readonly Browser Browser;

    public Staff(Site site)
    {
        this.site = site;
        // The group id is 100 plus the number of groups, with all six rights at 1; the value Id
        // reads back becomes the member's Groupid and the key for Open's updates.
        Group = AdminPages.Id(site, "Insert Into Groups (Groupid,GroupName,Article,Bulletin,Class,Member,Link,Maintain) Values (100+(Select Count(*) From Groups),'全权组',1,1,1,1,1,1)");
        site.Sql("Insert Into Member (MemberName,MemberPass,Groupid) Values (?,?,?)", "staff" + Group, Login.Hash("staff"), Group);
        // The member name carries the group id, so each Staff logs in as a different
        // administrator.
        Browser = Login.Admin(site, "staff" + Group, "staff");
    }

    /// <summary>rights as "Member,Maintain"; they are given back before the page is shown.</summary>
    public Browser Open(string page, string rights)
    {
        // For rights "Member,Maintain" the Replace gives "Member=1,Maintain" and the suffix
        // completes it as Set Member=1,Maintain=1; the names go into the SQL exactly as given.
        site.Sql("Update Groups Set " + rights.Replace(",", "=1,") + "=1 Where Groupid=?", Group);
        Browser.Get(page);
        // Removing the rights after the page is shown means the next submit from that page runs
        // without them.
        site.Sql("Update Groups Set " + rights.Replace(",", "=0,") + "=0 Where Groupid=?", Group);
        return Browser;
    }
}
