/*
 * Drives the member pages through a real browser session and checks the results both in the
 * returned HTML and directly in the Member and Article tables. The pages covered are registration,
 * login and logout, the lost-password question, editing your own details, the member list and
 * profiles, and submitting articles. AddMember seeds rows the way the registration page would
 * store them. Every fact here shares one Site, and with it one database, so each test uses member
 * names that no other test uses. Several steps post back the form from the previous response, so
 * the order of calls on one Browser matters.
 */
using System;
using System.Linq;
using System.Net;
using Xunit;

public class MemberPagesTests : IClassFixture<Site>
{
    /// <summary>
    /// One Site per test class through IClassFixture: rows added by one fact are still there for
    /// the others.
    /// </summary>
    readonly Site site;
    public MemberPagesTests(Site site) { this.site = site; }

    /// <summary>
    /// Returns the cookies the container would send to the site root, so tests can read the login
    /// cookies' value, HttpOnly flag and expiry.
    /// </summary>
    CookieCollection Cookies(Browser b) => b.Cookies.GetCookies(new Uri(site.BaseUrl));

    // the answer Tom's is stored as memberreg stores it (TextFormat.InSingleLine)
    int AddMember(string name, string pass, bool hideEmail = false, bool locked = false)
    {
        site.Sql("Insert Into Member (MemberName,MemberPass,Email,HideEmail,Question,Answer,Sex,Job,Edu,MemberLock) Values (?,?,?,?,'宠物名字','Tom&#39;s',1,'','',?)",
            name, Login.Hash(pass), name + "@example.com", hideEmail, locked);
        // Looks the new id up by name, so this only works while member names stay unique in the
        // shared database.
        return Convert.ToInt32(site.Sql("Select Memberid From Member Where MemberName=?", name));
    }

    [Fact]
    public void AVisitorAgreesRegistersAndIsLoggedInButATakenNameIsRefused()
    {
        // A first visit offers only the agreement link. The form itself appears at Agree=1.
        var b = new Browser(site);
        Assert.Contains("memberreg.aspx?Agree=1", b.Get("memberreg.aspx"));
        b.Get("memberreg.aspx?Agree=1");
        // HideEmailChk "on" should become HideEmail=1, and an empty BirthdayTxt should be stored
        // as NULL. The query below checks both.
        var form = new[] { ("MemberNameTxt", "newbie"), ("MemberPassTxt", "pw1"), ("MemberPassOkTxt", "pw1"), ("EmailTxt", "newbie@example.com"),
            ("HideEmailChk", "on"), ("QuestionTxt", "最喜欢的颜色"), ("AnswerTxt", "蓝色"), ("CityTxt", "杭州"), ("BirthdayTxt", "") };
        b.Submit("RegBtn", form);
        // Every expectation is in one Where clause. If any of them fails, no row matches, Sql
        // returns null and Equal fails.
        Assert.Equal(Login.Hash("pw1"), site.Sql("Select MemberPass From Member Where MemberName='newbie' And Groupid=0 And HideEmail=1 And Answer='蓝色' And City='杭州' And Birthday Is Null"));
        Assert.True(Cookies(b)["MemberPass"].HttpOnly);
        Assert.Contains("欢迎您，newbie！", b.Get("login.aspx"));

        var other = new Browser(site);
        other.Get("memberreg.aspx?Agree=1");
        // Append adds a second EmailTxt entry. Submit removes earlier fields of the same name
        // before adding each change, so only the new address is sent and only the name collides.
        Assert.Contains("用户名已被其它人注册", other.Submit("RegBtn", form.Append(("EmailTxt", "other@example.com")).ToArray()));
        Assert.Equal(1L, site.Sql("Select Count(*) From Member Where MemberName='newbie'"));
    }

    [Fact]
    public void LoginKeepsTheCookiesForTheChosenTimeAndRefusesAWrongPasswordAndALockedMember()
    {
        AddMember("keeper", "pw");
        AddMember("frozen", "pw", locked: true);
        var b = new Browser(site);
        b.Get("login.aspx");
        // KeepLoginDrop value "2" is the choice that the expiry check below expects to last about
        // seven days.
        var page = b.Submit("LoginBtn", ("MemberNameTxt", "keeper"), ("MemberPassTxt", "pw"), ("KeepLoginDrop", "2"));
        Assert.Contains("欢迎您，keeper！", page);
        Assert.DoesNotContain("admin/admin_login.aspx", page);
        Assert.Equal(Login.Hash("pw"), Cookies(b)["MemberPass"].Value);
        Assert.True(Cookies(b)["MemberPass"].HttpOnly && Cookies(b)["MemberName"].HttpOnly);   // page scripts can't read them
        Assert.InRange(Cookies(b)["MemberName"].Expires, DateTime.Now.AddDays(6.9), DateTime.Now.AddDays(7.1));
        // LogTimes starts from the inserted row, so one successful login leaves it at 1.
        Assert.Equal(1, Convert.ToInt32(site.Sql("Select LogTimes From Member Where MemberName='keeper'")));

        // Each refusal uses a fresh Browser so that no login cookie from earlier steps is sent.
        Assert.Contains("用户名或密码错误", Login.Member(new Browser(site), "keeper", "wrong"));
        Assert.Contains("该帐号已被冻结", Login.Member(new Browser(site), "frozen", "pw"));
        Assert.Contains("admin/admin_login.aspx", Login.Member(new Browser(site), Login.AdminName, Login.AdminPass));
    }

    [Fact]
    public void LogoutEndsTheLogin()
    {
        AddMember("leaver", "pw");
        var b = new Browser(site);
        Assert.Contains("欢迎您，leaver！", Login.Member(b, "leaver", "pw"));
        Assert.Contains("安全注销", b.Get("logout.aspx"));
        Assert.Null(Cookies(b)["MemberName"]);
        Assert.Contains("LoginBtn", b.Get("login.aspx"));
    }

    [Fact]
    public void AMemberAnswersTheQuestionAndSetsANewPasswordButAWrongAnswerIsRefused()
    {
        AddMember("forgetful", "old");
        var b = new Browser(site);
        b.Get("memberlostpass.aspx");
        // Each step posts back the form that the previous response returned: first the name, then
        // the answer, then the new password.
        Assert.Contains("宠物名字", b.Submit("NewPassBtn", ("MemberNameTxt", "forgetful")));
        Assert.Contains("问题回答错误", b.Submit("NewPassBtn", ("AnswerTxt", "Tim")));
        // The stored answer is HTML-encoded with an apostrophe entity. The plain typed answer is
        // accepted, so the page must compare it in the same encoded form.
        Assert.Contains("NewPassTxt", b.Submit("NewPassBtn", ("AnswerTxt", "Tom's")));
        b.Submit("NewPassBtn", ("NewPassTxt", "new"));
        Assert.Equal(Login.Hash("new"), site.Sql("Select MemberPass From Member Where MemberName='forgetful'"));
        Assert.Contains("欢迎您，forgetful！", Login.Member(new Browser(site), "forgetful", "new"));
    }

    [Fact]
    public void AMemberChangesDetailsAndPasswordButNotToAnotherMembersEmail()
    {
        AddMember("editor", "pw");
        AddMember("taken", "pw");
        var b = new Browser(site);
        Login.Member(b, "editor", "pw");
        Assert.Contains("editor@example.com", b.Get("membermodify.aspx"));
        // The refusal page replaces Html, so the next line reloads the edit page to get a fresh
        // form before submitting again.
        Assert.Contains("邮箱已被别人使用", b.Submit("EditBtn", ("EmailTxt", "taken@example.com")));
        b.Get("membermodify.aspx");
        b.Submit("EditBtn", ("MemberPassTxt", "pw2"), ("MemberPassOkTxt", "pw2"), ("CityTxt", "苏州"), ("SexRadl", "0"), ("BirthdayTxt", ""));
        // The query also requires the email to still be the member's own address, proving the
        // refused change was not saved.
        Assert.Equal(Login.Hash("pw2"), site.Sql("Select MemberPass From Member Where MemberName='editor' And City='苏州' And Sex=0 And Email='editor@example.com' And Birthday Is Null"));
        // The login page still greets the member after the password change, so the stored login
        // survives it.
        Assert.Contains("欢迎您，editor！", b.Get("login.aspx"));
    }

    [Fact]
    public void TheMemberListLinksProfilesThatListTheirArticlesAndHidesTheEmailsOfThoseWhoAsked()
    {
        // The second member sets hideEmail, so their address must be missing from the list and
        // from their profile.
        int open = AddMember("open", "pw"), shy = AddMember("shy", "pw", hideEmail: true);
        var list = new Browser(site).Get("memberlist.aspx");
        Assert.Contains($"memberprofile.aspx?id={open}\">open</a>", list);
        Assert.Contains($"memberprofile.aspx?id={shy}\">shy</a>", list);
        Assert.Contains("open@example.com", list);
        Assert.DoesNotContain("shy@example.com", list);

        // Both articles are inserted in order, so the later one gets the higher Articleid. The
        // profile must list it first.
        foreach (var title in new[] { "早先的稿", "新近的稿" })
            site.Sql("Insert Into Article (Classid,Title,Summary,HighLight,AddUserName) Values (1,?,'摘要',0,'open')", title);
        var profile = new Browser(site).Get($"memberprofile.aspx?id={open}");
        Assert.Contains("mailto:open@example.com", profile);
        Assert.True(profile.IndexOf("新近的稿") < profile.IndexOf("早先的稿") && profile.Contains("shownews.aspx?newsid="));
        Assert.DoesNotContain("shy@example.com", new Browser(site).Get($"memberprofile.aspx?id={shy}"));
    }

    [Fact]
    public void AMemberSubmitsAnArticleIntoTheReviewQueueButNotIntoAClassClosedToMembers()
    {
        // Two top-level classes: the first has CanAdd=1 and the second CanAdd=0. The closed class
        // must be marked as such on the submission page.
        site.Sql("Insert Into aClass (ClassName,Parentid,Orderid,Depth,LastNode,CanAdd,ImgClass) Values ('会员投稿',0,1,1,0,1,0)");
        site.Sql("Insert Into aClass (ClassName,Parentid,Orderid,Depth,LastNode,CanAdd,ImgClass) Values ('站务公告',0,2,1,1,0,0)");
        var open = site.Sql("Select Classid From aClass Where ClassName='会员投稿'").ToString();
        AddMember("writer", "pw");
        var b = new Browser(site);
        Login.Member(b, "writer", "pw");
        // The page entity-encodes the class list, so it is decoded before searching for the marked
        // name.
        Assert.Contains("站务公告(×)", WebUtility.HtmlDecode(b.Get("newsadd.aspx")));
        var article = new[] { ("TitleTxt", "会员来稿"), ("PageTxt", "第一节"), ("PageContent", "<p>正文</p>"), ("SummaryTxt", "<b>摘要</b>") };
        // Posting the list value "0" must store nothing in the review table Article_nc.
        b.Submit("ArticleAddBtn", article.Append(("aClassddl", "0")).ToArray());
        Assert.Equal(0L, site.Sql("Select Count(*) From Article_nc"));

        b.Get("newsadd.aspx");
        Assert.Contains("添加新闻成功", b.Submit("ArticleAddBtn", article.Append(("aClassddl", open)).ToArray()));
        // A one-page article is stored as page title, the caption marker, then the body. The
        // summary keeps its markup.
        Assert.Equal("第一节<caption><p>正文</p>", site.Sql("Select Content From Article_nc Where Classid=? And Title='会员来稿' And Summary='<b>摘要</b>' And AddUserName='writer'", open));
        // A successful submission raises the member's AddNum from its starting value to 1.
        Assert.Equal(1, Convert.ToInt32(site.Sql("Select AddNum From Member Where MemberName='writer'")));

        // a draft of three pages whose first page is deleted keeps the other two, once each
        b.Get("newsadd.aspx");
        b.Submit("PageAdd", article.Append(("aClassddl", open)).Append(("TitleTxt", "删页来稿")).ToArray());
        b.Submit("PageAdd", ("PageTxt", "第二节"), ("PageContent", "二文"));
        // Pageddl is not a submit input, so Submit sends it as __EVENTTARGET, as the list's
        // automatic postback would.
        b.Submit("Pageddl", ("Pageddl", "第1页"), ("PageTxt", "第三节"), ("PageContent", "三文"));
        b.Submit("PageDel");
        Assert.Equal("第二节<caption>二文<page>第三节<caption>三文", site.Sql("Select Content From Article_temp"));

        // the password changed elsewhere while the form is open: nothing is stored under the old one
        b.Get("newsadd.aspx");
        site.Sql("Update Member Set MemberPass=? Where MemberName='writer'", Login.Hash("changed"));
        b.Submit("ArticleAddBtn", article.Append(("aClassddl", open)).Append(("TitleTxt", "旧密码来稿")).ToArray());
        // The post ends on index.aspx after the redirect is followed, and Url records where it
        // landed.
        Assert.EndsWith("/index.aspx", b.Url.AbsolutePath);
        Assert.Equal(0L, site.Sql("Select Count(*) From Article_nc Where Title='旧密码来稿'"));
    }
}
