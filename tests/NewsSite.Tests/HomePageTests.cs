/*
 * Loads index.aspx twice with one Browser. The first load has only a popup menu seeded and checks
 * every empty-section message, the counters and the menu script. The second load follows classes,
 * articles, links, a poll and bulletins added through the News helpers and direct inserts. Each
 * section is cut out with News.Part between two markers, and the order of its entries is checked
 * with regexes.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>index.aspx on the fresh database, then with news of every kind that DataLoad places,
/// and the popup menu that its main menu calls.</summary>
public class HomePageTests : IClassFixture<Site>
{
    readonly Site site;
    public HomePageTests(Site site) { this.site = site; }

    [Fact]
    public void HomePageShowsEachKindOfNewsWhereDataLoadPutsIt()
    {
        // the menu is cached at its first showing: it is there before the first page
        site.Sql("Insert Into PopMenu (Menuid,MenuName,Parentid,Orderid,MenuUrl,MenuAlt) Values (1,'首页',0,1,'index.aspx','首页'),"
            + "(2,'新闻',0,2,'newslist.aspx?cid=1','新闻'),(3,'国内',2,1,'newslist.aspx?cid=1','国内'),(4,'国际',2,2,'newslist.aspx?cid=2','国际')");
        var b = new Browser(site);
        var page = b.Get("index.aspx");
        Assert.Contains("<title>示例新闻 - 首页</title>", page);
        // Each of these texts marks a section that is still empty on the fresh database.
        foreach (var empty in new[] { "暂时没有相关新闻", "暂时没有热门新闻", "本周没有热门新闻", "暂时没有图片新闻", "暂时没有调查", "no_picture.gif" })
            Assert.Contains(empty, page);
        Assert.Contains("新闻总数：0<br>", page);
        // Only one member exists on the fresh database, and the counter shows it.
        Assert.Contains("注册会员：1<br>", page);
        Assert.Contains("<script type=\"text/javascript\" src=\"js/menu.js\"></script>", page);
        // linkset[2] holds the children of menu 2, ordered by Orderid: 国内 at [0] and 国际 at [1].
        Assert.Contains("linkset[2][1]=\"<div class='menuitems'><a href='newslist.aspx?cid=2' title='国际'>国际</a></div>\"", page);
        Assert.Contains("<A onmouseover='showmenu(event,2,1,false)' onmouseout='delayhidemenu()' href='newslist.aspx?cid=1'", page);
        Assert.Contains("<A href='index.aspx' title='首页'>首页</A>", page);
        var script = new Browser(site).Get("js/menu.js");
        Assert.Contains("var linkset = new Array();", script);
        Assert.Contains("function showmenu(e, which)", script);
        Assert.Contains("function delayhidemenu()", script);

        News.Class(site, 1, "国内新闻", 0, 1, 1, false);
        News.Class(site, 2, "国际新闻", 0, 2, 0, true);
        News.Class(site, 3, "北京", 1, 1, 0, true);
        int home = News.Article(site, 1, "国内甲", "甲<caption>甲文", hits: 5);
        int old = News.Article(site, 3, "北京旧闻", "旧<caption>旧文", age: 30, hits: 9);
        int head = News.Article(site, 2, "国际头条", "头<caption>头条", flags: "0,1,1,0,0");
        int img = News.Article(site, 1, "图片新闻甲", "图<caption>图文", flags: "1,0,0,1,0");
        site.Sql("Insert Into aLink (LinkName,LinkUrl,LinkLogo,LinkIndex,LinkPassed) Values ('友站','http://friend.example/',NULL,1,1),"
            + "('图标站','http://logo.example/','http://logo.example/l.gif',1,1),('待审站','http://wait.example/',NULL,1,0)");
        int poll = System.Convert.ToInt32(site.Sql("Insert Into aPoll (VoteTitle,VoteItems,VoteNum,Multiple,inIndex) Values ('喜欢本站吗','喜欢\n一般','0\n0',0,1); Select last_insert_rowid()"));
        site.Sql("Insert Into aBulletin (BulletinTitle,BulletinBody,MemberName,EndDate) Values ('新版上线','正文','admin',datetime('now','+3 days')),"
            + "('旧公告','正文','admin',datetime('now','-3 days'))");
        site.Sql("Insert Into Article_nc (Classid,Title,Content) Values (1,'待审','x')");

        page = b.Get("index.aspx");
        Assert.DoesNotContain("暂时没有", page);
        var nav = News.Part(page, "id=\"dlNavList\"", "<h3>头条新闻");
        Assert.Matches("cid=1\">国内新闻</a>\\s*<table id=\"dlNavList_ctl00_cClassList_0\"[\\s\\S]*cid=3\">北京</a>[\\s\\S]*cid=2\">国际新闻</a>", nav);
        var top = News.Part(page, "id=\"IndexTopList\"", "<h3>图片新闻");
        // The \r characters are removed so the expected \n matches whatever line endings the page
        // uses.
        Assert.Contains("<span class=\"\">[<a href=\"newslist.aspx?cid=2\">国际新闻</a>]\n<a href=\"shownews.aspx?newsid=" + head + "\"><FONT Color=red>国际头条</FONT><img src='images/new1.gif'", top.Replace("\r", ""));
        Assert.Contains("<span class=\"fixed\">[<a href=\"newslist.aspx?cid=1\">国内新闻</a>]", top);
        Assert.DoesNotContain("国内甲", top);
        Assert.Contains("<a href=\"shownews.aspx?newsid=" + img + "\"><img src=\"images/t.gif\"", News.Part(page, "id=\"IndexTopImg\"", "id=\"IndexTopList\""));
        var pictures = News.Part(page, "id=\"ImgNewsList\"", "id=\"ClassList\"");
        Assert.Contains("newsid=" + img + "\"><img src=\"images/t.gif\" width=\"120\" height=\"100\" border=\"0\"><br>图片新闻甲", pictures);
        Assert.DoesNotContain("国内甲", pictures);
        var classes = News.Part(page, "id=\"ClassList\"", "<h3>网站公告");
        Assert.Matches("cid=1\">国内新闻</a></h3>\\s*<table id=\"ClassList_ctl00_ClassArticleList_0\"[\\s\\S]*newsid=" + img + "\"[\\s\\S]*newsid=" + home + "\"[\\s\\S]*cid=2\">国际新闻</a></h3>[\\s\\S]*newsid=" + head + "\"", classes);
        Assert.DoesNotContain("北京旧闻", classes);
        // The all-time hit list puts the 30-day-old article with 9 hits above 国内甲 with 5.
        Assert.Matches("newsid=" + old + "\">北京旧闻</a>[\\s\\S]*newsid=" + home + "\">国内甲", News.Part(page, "id=\"HitsList\"", "<h3>本周热门"));
        var week = News.Part(page, "id=\"WeekHitsList\"", "<h3>网站调查");
        Assert.DoesNotContain("北京旧闻", week);
        // The week list holds three of the four articles, leaving out the 30-day-old one.
        Assert.Equal(3, Regex.Matches(week, "shownews.aspx").Count);
        // The bulletin ending in three days is listed as id 1; the one that ended three days ago
        // is not shown.
        Assert.Contains("<a href=\"bulletin.aspx?id=1\">新版上线</a>", page);
        Assert.DoesNotContain("旧公告", page);
        Assert.Matches("<form method=\"post\" action=\"pollview.aspx\">\\s*<input type=\"hidden\" name=\"id\" value=\"" + poll + "\">\\s*<b>喜欢本站吗</b><br>\\s*"
            + "<input type='radio' value='0' name='item'/>喜欢<br/><input type='radio' value='1' name='item'/>一般<br/>\\s*<input type=\"submit\" value=\"投票\">", page);
        Assert.Contains("<A title='友站' href='http://friend.example/' target='_blank'>友站</A>", page);
        Assert.Contains("<A title='图标站' href='http://logo.example/' target='_blank'><IMG width='88'height='31' src='http://logo.example/l.gif' border='0'></A>", page);
        Assert.DoesNotContain("待审站", page);
        // The totals are four articles, one image article and one waiting article.
        Assert.Contains("新闻总数：4<br>\n图片新闻：1<br>\n待审新闻：1<br>", page.Replace("\r", ""));
    }
}
