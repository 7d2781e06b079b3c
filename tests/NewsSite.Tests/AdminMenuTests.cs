// The admin pages for the main menu and its popup items, and the menu that the public pages show.
using System;
using Xunit;

/// <summary>
/// Menus are made either directly in PopMenu through Menu or through the admin pages, and the
/// public index page is read by a visitor Browser to see the rendered menu.
/// </summary>
public class AdminMenuTests : IClassFixture<Site>
{
    /// <summary>
    /// The public page on which every test checks the menu.
    /// </summary>
    const string Public = "/index.aspx";
    readonly Site site;
    public AdminMenuTests(Site site) { this.site = site; }

    /// <summary>
    /// Inserts a menu at the end of its parent's items, with order one past the highest there (1
    /// when there are none), URL name.aspx and alt name说明, and returns its id.
    /// </summary>
    int Menu(string name, int parent) =>
        Convert.ToInt32(site.Sql("Insert Into PopMenu (MenuName,Parentid,Orderid,MenuUrl,MenuAlt) Values (?,?,(Select Coalesce(Max(Orderid),0)+1 From PopMenu Where Parentid=?),?,?) Returning Menuid",
            name, parent, parent, name + ".aspx", name + "说明"));

    /// <summary>
    /// The edit link of a menu, closed by its quote so that id 1 does not also match id 12.
    /// </summary>
    static string Row(int id) => "admin_navmenuedit.aspx?id=" + id + "'";

    [Fact]
    public void AddedMenusAndTheirPopupItemsShowOnThePublicPages()
    {
        var visitor = new Browser(site);
        Assert.DoesNotContain("国内频道", visitor.Get(Public));
        var b = Login.Admin(site);
        b.Get("admin_navmenuadd.aspx");
        // With no parent chosen, the menu becomes a main menu with Parentid 0.
        Assert.Contains("国内频道", b.Submit("MenuAddBtn", ("MenuNameTxt", "国内频道"), ("MenuUrlTxt", "newslist.aspx?cid=1"), ("MenuAltTxt", "国内新闻")));
        int main = Convert.ToInt32(site.Sql("Select Menuid From PopMenu Where MenuName='国内频道' And Parentid=0"));
        b.Get("admin_navmenuadd.aspx");
        b.Submit("MenuAddBtn", ("MenuTypeDrop", main.ToString()), ("MenuNameTxt", "北京新闻"), ("MenuUrlTxt", "newslist.aspx?cid=2"));
        int child = Convert.ToInt32(site.Sql("Select Menuid From PopMenu Where MenuName='北京新闻' And Parentid=? And Orderid=1", main));
        // Popup items are listed under their menu with a ├ mark.
        Assert.Contains("├<a href='" + Row(child) + ">北京新闻</a>", b.Html);

        var page = visitor.Get(Public);
        // The main menu opens its popup items by its own id; its only item is linkset entry 0,
        // with an empty title because no alt was given.
        Assert.Contains("showmenu(event," + main + ",1,false)' onmouseout='delayhidemenu()' href='newslist.aspx?cid=1' title='国内新闻'>国内频道</A>", page);
        Assert.Contains("linkset[" + main + "][0]=\"<div class='menuitems'><a href='newslist.aspx?cid=2' title=''>北京新闻</a></div>\"", page);
    }

    [Fact]
    public void TheMenuListMovesItemsDownAndUpButNotTheFirstUpAndDeletesAnItemWithItsPopups()
    {
        int a = Menu("甲菜单", 0), b1 = Menu("乙菜单", 0), child = Menu("甲子项", a);
        var visitor = new Browser(site);
        var b = Login.Admin(site);
        var page = b.Get("admin_navmenu.aspx");
        // The list shows a, then a's popup item, then b1.
        Assert.True(page.IndexOf(Row(a)) < page.IndexOf("├<a href='" + Row(child)) && page.IndexOf(Row(child)) < page.IndexOf(Row(b1)));

        int before = Convert.ToInt32(site.Sql("Select Orderid From PopMenu Where Menuid=?", a));
        // Down swaps a's order with b1's, which is one higher, and the public page then shows 乙菜单
        // first.
        b.Submit(Browser.InRow(page, Row(a), "DownBtn"));
        Assert.Equal(before + 1, site.Sql("Select Orderid From PopMenu Where Menuid=?", a));
        Assert.Equal(before, site.Sql("Select Orderid From PopMenu Where Menuid=?", b1));
        Assert.True(visitor.Get(Public).IndexOf("乙菜单") < visitor.Html.IndexOf("甲菜单"));

        // the first popup item can't move up
        b.Submit(Browser.InRow(b.Html, Row(child), "UpBtn"));
        // Up on the first item of its menu leaves its order at 1.
        Assert.Equal(1, site.Sql("Select Orderid From PopMenu Where Menuid=?", child));

        b.Submit(Browser.InRow(b.Html, Row(a), "DelBtn"));
        // Deleting a main menu also removes its popup items, and 删除导航菜单 is logged.
        Assert.Equal(0L, site.Sql("Select Count(*) From PopMenu Where Menuid In (?,?)", a, child));
        Assert.DoesNotContain("甲菜单", b.Html);
        Assert.DoesNotContain("甲菜单", visitor.Get(Public));
        Assert.Equal("删除导航菜单", site.Sql("Select LogContent From Logs Order By Logid Desc Limit 1"));
    }

    [Fact]
    public void EditingRenamesAnItemAndMovesItUnderAnotherMainMenu()
    {
        int c = Menu("丙菜单", 0), d = Menu("丁菜单", 0), c1 = Menu("丙一", c), c2 = Menu("丙二", c);
        var visitor = new Browser(site);
        visitor.Get(Public);
        var b = Login.Admin(site);
        var page = b.Get("admin_navmenuedit.aspx?id=" + c1);
        Assert.Contains("value=\"丙一说明\"", page);
        // The edit page preselects the item's parent menu.
        Assert.Matches("<option selected=\"selected\" value=\"" + c + "\">", page);

        b.Submit("MenuEditBtn", ("MenuTypeDrop", d.ToString()), ("MenuNameTxt", "丙一改"));
        // Moved to 丁菜单, the item becomes its first item with order 1, while 丙二 closes the gap and
        // becomes 1.
        Assert.Equal(d + "|1|丙一改", site.Sql("Select Parentid||'|'||Orderid||'|'||MenuName From PopMenu Where Menuid=?", c1));
        Assert.Equal(1, site.Sql("Select Orderid From PopMenu Where Menuid=?", c2));
        Assert.Contains("linkset[" + d + "][0]=\"<div class='menuitems'><a href='丙一.aspx' title='丙一说明'>丙一改</a>", visitor.Get(Public));

        b.Get("admin_navmenuedit.aspx?id=" + c2);
        b.Submit("MenuEditBtn", ("MenuUrlTxt", "topic.aspx"), ("MenuAltTxt", ""));
        // The parent was left unchanged; the emptied alt is read through Coalesce, so it reads as
        // empty whether stored empty or NULL.
        Assert.Equal(c + "|topic.aspx|", site.Sql("Select Parentid||'|'||MenuUrl||'|'||Coalesce(MenuAlt,'') From PopMenu Where Menuid=?", c2));
        Assert.Contains("<a href='topic.aspx' title=''>丙二</a>", visitor.Get(Public));
    }
}
