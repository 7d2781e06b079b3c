/*
 * Seeds classes, articles and topics directly with site.Sql, then loads the image list, photo,
 * hot, topic and search pages anonymously. The checks cover paging, filtering and ranking. Count
 * counts literal matches, which gives the number of thumbnails on a page.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

public class ImageAndTopicPagesTests : IClassFixture<Site>
{
    readonly Site site;
    public ImageAndTopicPagesTests(Site site) { this.site = site; }

    /// <summary>
    /// Inserts a class with Orderid 1 and the given parent, depth, child flag and image flag, and
    /// returns the new Classid.
    /// </summary>
    int Class(string name, int parent, int depth, int child, int img) => Convert.ToInt32(site.Sql(
        "Insert Into aClass (ClassName,Parentid,Orderid,Depth,Child,ImgClass) Values (?,?,1,?,?,?) Returning Classid", name, parent, depth, child, img));

    /// <summary>
    /// age goes into a datetime modifier after a minus sign, so "3 days" dates the article at now
    /// minus three days in local time.
    /// </summary>
    void Article(int cid, string title, int img, int hits = 0, int topic = 0, string age = "0 days") => site.Sql(
        "Insert Into Article (Classid,Title,Summary,Content,Author,HighLight,SortTop,ImgNews,TitleImg,Hits,Topicid,DateTime) " +
        "Values (?,?,'摘要','正文','作者',0,0,?,'images/logo.gif',?,?,datetime('now','localtime','-'||?))", cid, title, img, hits, topic, age);

    /// <summary>
    /// The text is escaped so it is counted literally, not as a pattern.
    /// </summary>
    static int Count(string html, string text) => Regex.Matches(html, Regex.Escape(text)).Count;

    [Fact]
    public void ImageListPagesTheImageNewsOfALeafClassBesideItsParentsLevel()
    {
        int parent = Class("图片父类", 0, 0, 1, 0), leaf = Class("图片子类", parent, 1, 0, 0), other = Class("图片邻类", 0, 0, 0, 0);
        // The recursive CTE yields i from 1 to 21, inserting 组图1 to 组图21 as image articles of the
        // leaf class.
        site.Sql("With Recursive n(i) As (Select 1 Union All Select i+1 From n Where i<21) " +
            "Insert Into Article (Classid,Title,HighLight,SortTop,ImgNews,TitleImg,Hits) Select ?,'组图'||i,0,0,1,'images/logo.gif',0 From n", leaf);
        Article(leaf, "子类文字稿", 0);
        var b = new Browser(site);
        var first = b.Get("imgnewslist.aspx?cid=" + leaf);
        // 20 of the 21 thumbnails fill page one, leaving one for page two.
        Assert.Equal(20, Count(first, "width=\"120\""));
        // Only the part from NewsList onward is searched, so the text article may appear in side
        // lists without failing the check.
        Assert.DoesNotContain("子类文字稿", first.Substring(first.IndexOf("id=\"NewsList\"")));
        Assert.Contains("imgnewslist.aspx?cid=" + leaf + "&amp;page=2\">下一页", first);
        Assert.Contains("<a href=newslist.aspx?cid=" + parent + ">图片父类</a>&nbsp;→&nbsp;图片子类", first);
        // a leaf subclass lists its parent's level: the parent's siblings, the parent's children under it
        Assert.Contains("folder_close.gif\"> <a href=\"imgnewslist.aspx?cid=" + other + "\">图片邻类", first);
        Assert.Contains("folder_open.gif\"> <a href=\"imgnewslist.aspx?cid=" + leaf + "\">", first);
        var second = b.Get("imgnewslist.aspx?cid=" + leaf + "&page=2");
        Assert.Equal(1, Count(second, "width=\"120\""));
        // The single article left on page two is 组图1, the first one inserted.
        Assert.Contains("组图1<img", second);
        Assert.Contains("<font color=gray>[2]</font>&nbsp;&nbsp;共2页", second);
    }

    [Fact]
    public void PictureShowsOnlyImageNewsOfEachPhotoClass()
    {
        int a = Class("摄影甲", 0, 0, 0, 1), c = Class("摄影乙", 0, 0, 0, 1);
        Article(a, "甲组图", 1); Article(a, "甲文字", 0); Article(c, "乙组图", 1); Article(c, "乙文字", 0);
        var page = new Browser(site).Get("picture.aspx");
        Assert.Matches("imgnewslist.aspx\\?cid=" + a + "\">摄影甲[\\s\\S]*甲组图[\\s\\S]*imgnewslist.aspx\\?cid=" + c + "\">摄影乙[\\s\\S]*乙组图", page);
        Assert.DoesNotContain("甲文字", page);
        Assert.DoesNotContain("乙文字", page);
    }

    [Fact]
    public void HotRanksTodayWeekAndEachTopClassByHits()
    {
        int cid = Class("热点类", 0, 0, 0, 0);
        Article(cid, "今日少看", 0, 5); Article(cid, "今日多看", 0, 90); Article(cid, "三天前稿", 0, 50, 0, "3 days"); Article(cid, "旧闻稿", 0, 99, 0, "30 days");
        var page = new Browser(site).Get("hot.aspx");
        // The page is split at its headings into a today part and a week part for separate checks.
        string today = page.Substring(0, page.IndexOf("本周热门")), week = page.Substring(page.IndexOf("本周热门"), page.IndexOf("栏目热点") - page.IndexOf("本周热门"));
        Assert.Matches("今日多看<img src='images/new1.gif'[\\s\\S]*今日少看", today);
        Assert.DoesNotContain("三天前稿", today);
        Assert.Matches("今日多看[\\s\\S]*三天前稿[\\s\\S]*今日少看", week);
        Assert.DoesNotContain("旧闻稿", week);
        // The per-class list ranks all time, so the 30-day-old article with 99 hits comes first.
        Assert.Matches("热点类</a>[\\s\\S]*旧闻稿[\\s\\S]*点击：99[\\s\\S]*今日多看", page.Substring(page.IndexOf("栏目热点")));
    }

    [Fact]
    public void TopicListsEachTopicsArticles()
    {
        int t1 = Convert.ToInt32(site.Sql("Insert Into aTopic (Topic) Values ('奥运专题') Returning Topicid"));
        int t2 = Convert.ToInt32(site.Sql("Insert Into aTopic (Topic) Values ('选举专题') Returning Topicid"));
        int cid = Class("专题类", 0, 0, 0, 0);
        Article(cid, "奥运稿一", 0, 0, t1); Article(cid, "选举稿一", 0, 0, t2); Article(cid, "奥运稿二", 0, 0, t1); Article(cid, "无专题稿", 0);
        var list = new Browser(site).Get("topic.aspx");
        list = list.Substring(0, list.IndexOf("本周热门"));
        // Within each topic the later article comes first, and the article with no topic is not
        // listed.
        Assert.Matches("奥运专题[\\s\\S]*奥运稿二[\\s\\S]*奥运稿一[\\s\\S]*选举专题[\\s\\S]*选举稿一", list);
        Assert.DoesNotContain("无专题稿", list);
    }

    [Fact]
    public void SearchFindsTitlesInAClassAndAsksForAKeywordWhenNoneIsGiven()
    {
        int a = Class("搜索甲", 0, 0, 0, 0), c = Class("搜索乙", 0, 0, 0, 0);
        Article(a, "长江大桥通车", 0); Article(a, "长江水位上涨", 0); Article(c, "长江游轮", 0); Article(a, "黄河新闻", 0);
        var b = new Browser(site);
        var page = b.Get("search.aspx?keyword=" + Uri.EscapeDataString("长江") + "&where=title&cid=" + a);
        Assert.Contains("共搜索到新闻&nbsp;<font color='black'>2</font>&nbsp;条", page);
        Assert.Contains("<FONT color='red'>长江</FONT>大桥通车", page);
        Assert.Contains("<FONT color='red'>长江</FONT>水位上涨", page);
        Assert.DoesNotContain("游轮", page);
        // The other class still appears in the class drop-down with its └ prefix.
        Assert.Contains("<OPTION value='" + c + "'>└搜索乙</OPTION>", page);
        // An empty keyword shows a prompt and no result list.
        var empty = b.Get("search.aspx?keyword=&where=title");
        Assert.Contains("请输入搜索内容", empty);
        Assert.DoesNotContain("id=\"NewsList\"", empty);
    }
}
