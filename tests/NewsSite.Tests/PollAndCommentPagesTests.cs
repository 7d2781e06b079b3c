/*
 * Covers the smaller public pages: bulletins, about, the poll list, voting through pollview.aspx,
 * and reading and posting comments through remark.aspx. Poll and Article seed the rows these pages
 * read. Vote counts are stored as one newline-separated string per poll, so each vote test
 * compares the whole string after posting. Comment posting depends on the login cookie still
 * matching the stored password hash, and the last checks show that a stale or missing login stores
 * nothing.
 */
using System;
using Xunit;

/// <summary>The bulletin, about, poll and comment pages.</summary>
public class PollAndCommentPagesTests : IClassFixture<Site>
{
    readonly Site site;
    public PollAndCommentPagesTests(Site site) { this.site = site; }

    /// <summary>
    /// Items and counts are parallel newline-separated lists: "a\nb" with "2\n3" means 2 votes for
    /// a and 3 for b. Returns the new Voteid.
    /// </summary>
    int Poll(string title, string items, string nums, bool multiple) => Convert.ToInt32(site.Sql(
        "Insert Into aPoll (VoteTitle,VoteItems,VoteNum,Multiple,inIndex) Values (?,?,?,?,1); Select last_insert_rowid()",
        title, items, nums, multiple));

    [Fact]
    public void BulletinShowsTheBulletinNamedById()
    {
        // The rowid comes back as an object and is concatenated into the URL as it is.
        var id = site.Sql("Insert Into aBulletin (BulletinTitle,BulletinBody,MemberName,EndDate) Values (?,?,?,?); Select last_insert_rowid()",
            "停电通知", "周六机房停电", "admin", new DateTime(2030, 1, 2));
        var page = new Browser(site).Get("bulletin.aspx?id=" + id);
        Assert.Contains("停电通知", page);
        Assert.Contains("周六机房停电", page);
        // The end date is expected in the server's short date form, which this assumes matches the
        // test process's culture.
        Assert.Contains(new DateTime(2030, 1, 2).ToShortDateString(), page);
    }

    [Fact]
    public void AboutShowsTheTextOfAboutXml()
    {
        Assert.Contains("关于我们", new Browser(site).Get("about.aspx"));
    }

    [Fact]
    public void PollsListsEachPollWithItsTotalVotes()
    {
        // The totals are the sums of the stored counts: 2+3 gives 5 for the first poll and 4+0
        // gives 4 for the second.
        int a = Poll("喜欢哪个栏目", "新闻\n图片", "2\n3", false), b = Poll("每天上网多久", "一小时\n更久", "4\n0", false);
        var page = new Browser(site).Get("polls.aspx");
        Assert.Matches($"pollview.aspx\\?id={a}\">喜欢哪个栏目</a></td><td>5<", page);
        Assert.Matches($"pollview.aspx\\?id={b}\">每天上网多久</a></td><td>4<", page);
    }

    [Fact]
    public void AVoteFromTheHomePageBoxCountsOnceADay()
    {
        int id = Poll("喜欢本站吗", "喜欢\n一般\n不喜欢", "1\n0\n0", false);
        var b = new Browser(site);
        Assert.Contains("type='radio' value='1' name='item'/>一般", b.Get("pollview.aspx?id=" + id));
        // A plain post, like the home page's vote box, without postback fields. Item 1 is the
        // second choice.
        b.Post("pollview.aspx", ("id", id.ToString()), ("item", "1"));
        Assert.Contains("投票结果", b.Html);
        Assert.Contains("总投票数：2", b.Html);
        Assert.Contains("images/voteBar_m.gif' height=20 width=150", b.Html);
        // Counts "1\n0\n0" become "1\n1\n0", matching the total of 2 shown above.
        Assert.Equal("1\n1\n0", site.Sql("Select VoteNum From aPoll Where Voteid=?", id));
        b.Post("pollview.aspx", ("id", id.ToString()), ("item", "0"));
        // A second vote from the same browser changes nothing, even though it picks a different
        // item.
        Assert.Equal("1\n1\n0", site.Sql("Select VoteNum From aPoll Where Voteid=?", id));
        Assert.StartsWith("GIF", System.Text.Encoding.ASCII.GetString(b.Bytes("images/voteBar_m.gif")));
    }

    [Fact]
    public void AMultipleChoiceVoteCountsEveryItemTicked()
    {
        int id = Poll("常看哪些新闻", "国内\n国际\n体育", "0\n0\n0", true);
        var b = new Browser(site);
        Assert.Contains("type='checkbox' value='2' name='item'/>体育", b.Get("pollview.aspx?id=" + id));
        // The item field is sent twice, and each value counts: items 0 and 2 each rise by one.
        b.Post("pollview.aspx", ("id", id.ToString()), ("item", "0"), ("item", "2"));
        Assert.Equal("1\n0\n1", site.Sql("Select VoteNum From aPoll Where Voteid=?", id));
    }

    [Fact]
    public void AVoteWithNothingChosenCountsNothingAndAsksAgain()
    {
        int id = Poll("支持改版吗", "支持\n反对", "0\n0", false);
        var b = new Browser(site);
        // With no item field at all, the page shows the voting form again and leaves the counts
        // untouched.
        b.Post("pollview.aspx", ("id", id.ToString()));
        Assert.Contains("参与投票", b.Html);
        Assert.Equal("0\n0", site.Sql("Select VoteNum From aPoll Where Voteid=?", id));
    }

    /// <summary>
    /// Each call adds a fresh article with two remarks, so the tests can rely on a count of exactly
    /// 2 before they post.
    /// </summary>
    int Article()
    {
        int id = News.Article(site, 1, "油价下调", "正文");
        site.Sql("Insert Into Remark (Articleid,MemberName,RemarkBody,Face,IP) Values (?,'amy','第一条评论','微笑','1.1.1.1'),(?,'ben','第二条评论','惊讶','1.1.1.2')", id, id);
        return id;
    }

    [Fact]
    public void RemarkListsTheCommentsAndStoresAMembersComment()
    {
        int id = Article();
        site.Sql("Insert Into Member (MemberName,MemberPass) Values ('carl',?)", Login.Hash("pass"));
        var b = new Browser(site);
        Login.Member(b, "carl", "pass");
        var page = b.Get("remark.aspx?id=" + id);
        Assert.Contains("油价下调", page);
        // Floors are numbered by posting order but listed newest first: floor 2 appears before
        // floor 1.
        Assert.Matches("第2楼 ben \\[惊讶\\][^<]*<br>\\s*第二条评论[\\s\\S]*第1楼 amy", page);
        Assert.Contains("name=\"body\"", page);
        b.Post("remark.aspx", ("id", id.ToString()), ("body", "降得好"), ("face", "生气"));
        Assert.Contains("第3楼 carl [生气]", b.Html);
        Assert.Equal("降得好", site.Sql("Select RemarkBody From Remark Where Articleid=? And MemberName='carl'", id));
        b.Post("remark.aspx", ("id", id.ToString()), ("body", "再说一句"), ("face", "微笑"));
        // Class 1 is inserted only here, just before hot.aspx is fetched. No other fact in this
        // class inserts it, so the key stays free.
        News.Class(site, 1, "财经", 0, 1, 0, true);
        Assert.Contains("评论：2", b.Get("hot.aspx"));

        // once carl's password has changed elsewhere, his old login stores no comment
        site.Sql("Update Member Set MemberPass=? Where MemberName='carl'", Login.Hash("new"));
        b.Post("remark.aspx", ("id", id.ToString()), ("body", "旧密码的评论"), ("face", "微笑"));
        // The post made with the stale cookie is dropped, so only the two earlier comments by this
        // member remain.
        Assert.Equal(2L, site.Sql("Select Count(*) From Remark Where Articleid=? And MemberName='carl'", id));
    }

    [Fact]
    public void RemarkFromAVisitorNotLoggedInStoresNothing()
    {
        int id = Article();
        var b = new Browser(site);
        // Without a login there is no comment box on the page, and a direct post below is ignored
        // as well.
        Assert.DoesNotContain("name=\"body\"", b.Get("remark.aspx?id=" + id));
        b.Post("remark.aspx", ("id", id.ToString()), ("body", "匿名评论"), ("face", "微笑"));
        Assert.Equal(2L, site.Sql("Select Count(*) From Remark Where Articleid=?", id));
    }
}
