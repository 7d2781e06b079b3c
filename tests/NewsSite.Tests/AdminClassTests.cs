/*
 * Drives the admin class pages and reads the aClass rows back to check the shape of the tree:
 * parent, order among siblings, depth, child count and the last-node flag. Trees are either built
 * through the add page or inserted by AdminPages.Class with a chosen order, depth and flags. The
 * tree page's buttons are reached through Click.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The admin's class pages: the class tree with its ordering, adding, editing and moving, deleting.</summary>
public class AdminClassTests : IClassFixture<Site>
{
    readonly Site site;
    readonly Browser b;
    public AdminClassTests(Site site) { this.site = site; b = Login.Admin(site); }

    /// <summary>
    /// The column is put into the SQL as written, so callers can pass expressions such as
    /// Orderid||'|'||LastNode; the class is found by its name.
    /// </summary>
    string Of(string column, string name) => Convert.ToString(site.Sql($"Select {column} From aClass Where ClassName=?", name));

    /// <summary>Clicks a link button of the class tree in the row that shows the class.</summary>
    void Click(string name, string button)
    {
        b.Get("/admin/admin_class.aspx");
        // The angle brackets match the name as the whole text of an element, so 删栏 does not pick
        // the row of 删栏下级.
        b.Submit(Browser.InRow(b.Html, ">" + name + "<", button));
    }

    [Fact]
    public void BuildsATreeOfAClassWithTwoSubclasses()
    {
        b.Get("/admin/admin_classadd.aspx");
        // With no parent chosen, the class becomes top-level with Parentid 0.
        b.Submit("ClassAddBtn", ("ClassNameTxt", "新闻中心"), ("BannerTxt", "banner.gif"));
        int root = Convert.ToInt32(Of("Classid", "新闻中心"));
        foreach (var name in new[] { "本地新闻", "外地新闻" })
        {
            b.Get("/admin/admin_classadd.aspx");
            b.Submit("ClassAddBtn", ("aClassddl", root.ToString()), ("ClassNameTxt", name), ("AddNews", "on"));
        }
        Assert.EndsWith("admin_class.aspx", b.Url.AbsolutePath);
        // Whitespace is removed so that the three names can be found in tree order across the
        // markup.
        Assert.Matches("新闻中心.*本地新闻.*外地新闻", Regex.Replace(b.Html, "\\s", ""));
        Assert.Contains("admin_classedit.aspx?id=" + root + "'", b.Html);
        Assert.Equal("0", Of("Parentid", "新闻中心"));
        Assert.Equal("2", Of("Child", "新闻中心"));
        // Children are numbered 1 and 2 in the order they were added; only the later one is the
        // last node, and the root counts 2 children.
        Assert.Equal("1|1|0|0|banner.gif", site.Sql("Select Orderid||'|'||Depth||'|'||LastNode||'|'||CanAdd||'|'||BannerUrl From aClass Where ClassName='本地新闻' And Parentid=?", root));
        Assert.Equal("2|1", site.Sql("Select Orderid||'|'||LastNode From aClass Where ClassName='外地新闻'"));
    }

    [Fact]
    public void MovesAClassUpAndDownAmongItsSiblings()
    {
        int root = AdminPages.Class(site, "排序", 0, 80, child: 2);
        AdminPages.Class(site, "甲栏", root, 1, false, 1);
        AdminPages.Class(site, "乙栏", root, 2, true, 1);
        // Moving 乙栏 up swaps the two orders and hands the last-node flag to 甲栏; moving it down
        // undoes both.
        Click("乙栏", "UpBtn");
        Assert.Equal("1|0", Of("Orderid||'|'||LastNode", "乙栏"));
        Assert.Equal("2|1", Of("Orderid||'|'||LastNode", "甲栏"));
        Click("乙栏", "DownBtn");
        Assert.Equal("2|1", Of("Orderid||'|'||LastNode", "乙栏"));
        Assert.Equal("1|0", Of("Orderid||'|'||LastNode", "甲栏"));
    }

    [Fact]
    public void EditsAClassAndMovesItUnderAnotherButNotUnderItsOwnChild()
    {
        int from = AdminPages.Class(site, "原父", 0, 70, child: 2), to = AdminPages.Class(site, "新父", from, 1, false, 1);
        int id = AdminPages.Class(site, "被改", from, 2, true, 1, 1);
        AdminPages.Class(site, "被改之子", id, 1, true, 2);
        b.Get("/admin/admin_classedit.aspx?id=" + id);
        // The value of the option that lists the class's own child.
        string own = Regex.Match(b.Html, "<option value=\"(\\d+)\">[^<]*被改之子").Groups[1].Value;
        b.Submit("ClassEditBtn", ("ClassNameTxt", "已改"), ("aClassddl", own), ("PicClass", "on"));   // under its own child: only edited
        Assert.Equal("1|" + from, site.Sql("Select ImgClass||'|'||Parentid From aClass Where ClassName='已改'"));
        b.Get("/admin/admin_classedit.aspx?id=" + id);
        // Moved under 新父, the class gets order 1 as its first child, depth 2 and the last-node
        // flag; 原父 is left with one child, and 新父 gains one and becomes the last node under 原父.
        b.Submit("ClassEditBtn", ("aClassddl", to.ToString()));
        Assert.Equal(to + "|1|2|1", site.Sql("Select Parentid||'|'||Orderid||'|'||Depth||'|'||LastNode From aClass Where Classid=?", id));
        Assert.Equal("1|1|1", site.Sql("Select (Select Child From aClass Where Classid=?)||'|'||Child||'|'||LastNode From aClass Where Classid=?", from, to));
        // The child's depth follows its parent's move, going from 2 to 3.
        Assert.Equal("3", Of("Depth", "被改之子"));
    }

    [Fact]
    public void DeletesAClassWithItsSubclassesAndTheirArticles()
    {
        int root = AdminPages.Class(site, "删父", 0, 60, child: 2);
        AdminPages.Class(site, "留栏", root, 1, false, 1);
        int gone = AdminPages.Class(site, "删栏", root, 2, true, 1, 1), sub = AdminPages.Class(site, "删栏下级", gone, 1, true, 2);
        site.Sql("Insert Into Article (Classid,Title) Values (?,'下级新闻')", sub);
        // Deleting 删栏 also removes its subclass and the article in that subclass; 留栏 becomes the
        // last node and 删父 counts one child.
        Click("删栏", "DelBtn");
        Assert.Equal(0L, site.Sql("Select Count(*) From aClass Where Classid In (?,?)", gone, sub));
        Assert.Equal(0L, site.Sql("Select Count(*) From Article Where Title='下级新闻'"));
        Assert.Equal("1|1", Of("LastNode||'|'||(Select Child From aClass Where ClassName='删父')", "留栏"));
        Assert.DoesNotContain("删栏", b.Html);
    }

    [Fact]
    public void AGroupWithoutTheClassRightIsRefusedTheClassPages()
    {
        site.Sql("Insert Into Groups (Groupid,GroupName,Article,Bulletin,Class,Member,Link,Maintain) Values (2,'编辑',1,0,0,0,0,0)");
        site.Sql("Insert Into Member (MemberName,MemberPass,Groupid) Values ('editor',?,2)", Login.Hash(Login.AdminPass));
        // editor uses the administrator's password, so only the group's rights differ.
        var editor = Login.Admin(site, "editor");
        Assert.Contains("没有管理此页面的权限", editor.Get("/admin/admin_class.aspx"));
        Assert.Contains("没有管理此页面的权限", editor.Get("/admin/admin_classadd.aspx"));
        Assert.DoesNotContain("没有管理此页面的权限", editor.Get("/admin/admin_article.aspx"));

        // a group that loses the right while the edit page is open: the class stays as it was
        int id = AdminPages.Class(site, "不改", 0, 50);
        // Open shows the edit page and then takes the Class right away before the edit is
        // submitted.
        var staff = new Staff(site).Open("/admin/admin_classedit.aspx?id=" + id, "Class");
        Assert.Contains("没有管理此页面的权限", staff.Submit("ClassEditBtn", ("ClassNameTxt", "改了")));
        Assert.Equal("不改", Of("ClassName", "不改"));
    }
}
