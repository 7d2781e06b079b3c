// The admin pages for members, groups, comments, the guestbook and the admin log, used by an administrator.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class AdminPeopleTests : IClassFixture<Site>
{
    readonly Site site;
    public AdminPeopleTests(Site site) { this.site = site; }

    int NewMember(string name, int group = 0) =>
        Convert.ToInt32(site.Sql("Insert Into Member (MemberName,MemberPass,Groupid,Email,HideEmail,Question,Answer,Sex,Job,Edu) Values (?,?,?,?,0,'q','a',1,'','') Returning Memberid",
            name, Login.Hash("secret"), group, name + "@example.com"));

    [Fact]
    public void MemberListSearchesLocksMakesVipAndDeletesButNeverTheFirstAdministrator()
    {
        // The two names differ after their first two characters, so searching on the partial name
        // 张三 must match only the first.
        int zhang = NewMember("张三丰"), li = NewMember("李四光");
        var b = Login.Admin(site);
        var page = b.Get("admin_member.aspx");
        Assert.Contains("张三丰", page);
        Assert.Contains("李四光", page);
        Assert.Contains("普通会员", page);
        page = b.Get("admin_member.aspx?who=" + Uri.EscapeDataString("张三"));
        Assert.Contains("张三丰", page);
        Assert.DoesNotContain("李四光", page);

        // Reloads the unfiltered list so that b.Html holds both rows before buttons are picked
        // from it.
        b.Get("admin_member.aspx");
        // InRow finds the LockBtn in the row holding this name, and Submit posts that button.
        Assert.Contains("已冻结", b.Submit(Browser.InRow(b.Html, "张三丰", "LockBtn")));
        Assert.Equal(true, site.Sql("Select MemberLock From Member Where Memberid=?", zhang));
        b.Submit(Browser.InRow(b.Html, "张三丰", "VipBtn"));
        Assert.Equal(true, site.Sql("Select Vip From Member Where Memberid=?", zhang));
        b.Submit(Browser.InRow(b.Html, "李四光", "DelBtn"));
        Assert.Null(site.Sql("Select Memberid From Member Where Memberid=?", li));
        Assert.DoesNotContain("李四光", b.Html);
        // The row is found by its edit link with the closing quote, so "id=1\"" cannot match a row
        // whose link is id=12. The row is member 1, whose delete must leave the account in place.
        b.Submit(Browser.InRow(b.Html, "admin_memberedit.aspx?id=1\"", "DelBtn"));
        Assert.Equal("admin", site.Sql("Select MemberName From Member Where Memberid=1"));
        // The count is 3, one each for the lock, the VIP change and the delete of 李四光; the refused
        // delete of member 1 adds none of these.
        Assert.Equal(3L, site.Sql("Select Count(*) From Logs Where LogContent In ('冻结会员帐号','修改VIP会员','删除会员帐号')"));
    }

    [Fact]
    public void AddMemberStoresTheFormInTheChosenGroupAndRefusesATakenName()
    {
        var b = Login.Admin(site);
        b.Get("admin_memberadd.aspx");
        var form = new[] { ("MemberNameTxt", "王小五"), ("MemberPassTxt", "pw123"), ("MemberPassOkTxt", "pw123"), ("EmailTxt", "wang@example.com"),
            ("QuestionTxt", "问题"), ("AnswerTxt", "答案"), ("GroupDrop", "1"), ("CityTxt", "北京"), ("JobDrop", "教师"), ("BirthdayTxt", "") };
        b.Submit("MemberAddBtn", form);
        Assert.EndsWith("admin_member.aspx", b.Url.AbsolutePath);
        Assert.Contains("王小五", b.Html);
        // One concatenated query checks several columns at once. Sex comes back as 1 although the
        // form sends no sex field.
        Assert.Equal(Login.Hash("pw123") + "|1|北京|教师|1", site.Sql("Select MemberPass||'|'||Groupid||'|'||City||'|'||Job||'|'||Sex From Member Where MemberName='王小五'"));
        // The empty BirthdayTxt must be stored as NULL, not as an empty string.
        Assert.Equal(1L, site.Sql("Select Birthday Is Null From Member Where MemberName='王小五'"));
        Assert.Equal(2, site.Sql("Select MemberNum From Groups Where Groupid=1"));

        b.Get("admin_memberadd.aspx");
        Assert.Contains("用户名已存在", b.Submit("MemberAddBtn", form.Select(f => f.Item1 == "EmailTxt" ? (f.Item1, "other@example.com") : f).ToArray()));
        Assert.Equal(1L, site.Sql("Select Count(*) From Member Where MemberName='王小五'"));
    }

    [Fact]
    public void EditMemberShowsAndSavesTheRecordMovesItsGroupAndRefusesAnotherMembersName()
    {
        site.Sql("Insert Into Groups (Groupid,GroupName,MemberNum,Article,Bulletin,Class,Member,Link,Maintain) Values (20,'编辑甲',1,1,0,0,0,0,0)");
        int id = NewMember("赵六六", 20);
        var b = Login.Admin(site);
        var page = b.Get("admin_memberedit.aspx?id=" + id);
        Assert.Contains("value=\"赵六六@example.com\"", page);
        // The edit page must preselect the member's current group, 20, in the drop-down.
        Assert.Matches("<option selected=\"selected\" value=\"20\">编辑甲", page);

        Assert.Contains("已有同名帐号存在", b.Submit("EditBtn", ("MemberNameTxt", "admin")));
        Assert.Equal("赵六六", site.Sql("Select MemberName From Member Where Memberid=?", id));

        // Reloads the edit page, since the refused post left the error page in b.Html.
        b.Get("admin_memberedit.aspx?id=" + id);
        // BirthdayTxt gets text that is not a date; only the other columns are asserted
        // afterwards.
        b.Submit("EditBtn", ("MemberNameTxt", "赵七七"), ("GroupDrop", "0"), ("RealNameTxt", "赵真名"), ("SexRadl", "0"), ("MemberPassTxt", "newpw"), ("MemberPassOkTxt", "newpw"), ("BirthdayTxt", "不详"));
        Assert.EndsWith("admin_member.aspx", b.Url.AbsolutePath);
        Assert.Equal("赵七七|0|赵真名|0|" + Login.Hash("newpw"), site.Sql("Select MemberName||'|'||Groupid||'|'||RealName||'|'||Sex||'|'||MemberPass From Member Where Memberid=?", id));
        Assert.Equal(0, site.Sql("Select MemberNum From Groups Where Groupid=20"));
    }

    [Fact]
    public void AGroupIsAddedAndEditedWithItsRightsWhichTheAdminPagesCheck()
    {
        var b = Login.Admin(site);
        b.Get("admin_groupadd.aspx");
        // Only Article and Maintain are sent as on, so the four other rights must be stored as 0,
        // giving 1|0|0|0|0|1.
        b.Submit("GroupAddBtn", ("GroupNameTxt", "审稿组"), ("ArticleChk", "on"), ("MaintainChk", "on"));
        Assert.Contains("审稿组", b.Html);
        int gid = Convert.ToInt32(site.Sql("Select Groupid From Groups Where GroupName='审稿组'"));
        Assert.Equal("1|0|0|0|0|1", site.Sql("Select Article||'|'||Bulletin||'|'||Class||'|'||Member||'|'||Link||'|'||Maintain From Groups Where Groupid=?", gid));

        var page = b.Get("admin_groupedit.aspx?id=" + gid);
        // The regex accepts the checked attribute on either side of the id, whichever order the
        // markup uses.
        Assert.Matches("id=\"MaintainChk\"[^>]*checked|checked[^>]*id=\"MaintainChk\"", page);
        Assert.DoesNotMatch("id=\"MemberChk\"[^>]*checked|checked[^>]*id=\"MemberChk\"", page);
        // A null value unchecks Maintain and Link is turned on, while Article, not named here,
        // keeps its 1 from the page.
        b.Submit("GroupEditBtn", ("GroupNameTxt", "审稿二组"), ("MaintainChk", null), ("LinkChk", "on"));
        Assert.Equal("审稿二组|1|0|0|0|1|0", site.Sql("Select GroupName||'|'||Article||'|'||Bulletin||'|'||Class||'|'||Member||'|'||Link||'|'||Maintain From Groups Where Groupid=?", gid));

        // a member of the group gets past the admin login but not into pages that need rights it lacks
        NewMember("editor1", gid);
        // A separate Browser keeps the editor's session apart from the administrator's.
        var editor = new Browser(site);
        Login.Admin(editor, "editor1", "secret");
        // The group has Article and Link but not Member, so the member list is refused while the
        // remark page is not.
        Assert.Contains("没有管理此页面的权限", editor.Get("admin_member.aspx"));
        Assert.DoesNotContain("没有管理此页面的权限", editor.Get("admin_remark.aspx"));
    }

    [Fact]
    public void GroupListDeletesAGroupMovingItsMembersToOrdinaryButKeepsTheAdministrators()
    {
        // Group 30 is seeded holding one member so the effect of deleting it on that member can be
        // checked.
        site.Sql("Insert Into Groups (Groupid,GroupName,MemberNum,Article,Bulletin,Class,Member,Link,Maintain) Values (30,'临时组',1,0,0,0,0,0,0)");
        int id = NewMember("钱八八", 30);
        var b = Login.Admin(site);
        var page = b.Get("admin_group.aspx");
        Assert.Contains("系统管理员", page);
        Assert.Contains("临时组", page);
        b.Submit(Browser.InRow(page, "临时组", "DelBtn"));
        Assert.Null(site.Sql("Select Groupid From Groups Where Groupid=30"));
        // The member of the deleted group is moved to group 0, not deleted.
        Assert.Equal(0, site.Sql("Select Groupid From Member Where Memberid=?", id));
        b.Submit(Browser.InRow(b.Html, "系统管理员", "DelBtn"));
        Assert.Equal("系统管理员", site.Sql("Select GroupName From Groups Where Groupid=1"));

        // its edit form is disabled, and saving it changes nothing
        b.Get("admin_groupedit.aspx?id=1");
        b.Submit("GroupEditBtn", ("GroupNameTxt", "改名组"), ("MemberChk", null));
        Assert.Equal("系统管理员|1", site.Sql("Select GroupName||'|'||Member From Groups Where Groupid=1"));
    }

    [Fact]
    public void AnAdministratorWhoseGroupLosesItsRightsWhileAPageIsOpenChangesNoMemberGroupOrMessage()
    {
        int id = NewMember("孙九九");
        site.Sql("Insert Into GuestBook (Title,UserName,Content,Email,UserIP) Values ('留下的留言','丙','内容','c@example.com','10.0.0.3')");
        // Staff.Open opens a page for a staff account and takes the name of a right; each submit
        // afterwards must be refused or change nothing.
        var staff = new Staff(site);
        var b = staff.Open("admin_member.aspx", "Member");
        Assert.Contains("没有管理此页面的权限", b.Submit(Browser.InRow(b.Html, "孙九九", "DelBtn")));
        staff.Open("admin_memberedit.aspx?id=" + id, "Member").Submit("EditBtn", ("MemberNameTxt", "孙十十"));
        staff.Open("admin_memberadd.aspx", "Member").Submit("MemberAddBtn", ("MemberNameTxt", "无权加的"), ("MemberPassTxt", "pw"), ("MemberPassOkTxt", "pw"), ("EmailTxt", "no@example.com"), ("QuestionTxt", "问"), ("AnswerTxt", "答"));
        Assert.Equal("孙九九", site.Sql("Select Group_Concat(MemberName) From Member Where MemberName In ('孙九九','孙十十','无权加的')"));
        staff.Open("admin_group.aspx", "Member");
        b.Submit(Browser.InRow(b.Html, "全权组", "DelBtn"));
        // staff.Group is the staff account's group, which must survive the refused delete.
        Assert.Equal("全权组", site.Sql("Select GroupName From Groups Where Groupid=?", staff.Group));
        staff.Open("admin_message.aspx", "Maintain");
        // InRow returns the name of the checkbox in that row, and it is posted as on with
        // DeleteBtn.
        b.Submit("DeleteBtn", (Browser.InRow(b.Html, "留下的留言", "MessageChk"), "on"));
        Assert.Equal(1L, site.Sql("Select Count(*) From GuestBook Where Title='留下的留言'"));
        site.Sql("Delete From GuestBook Where Title='留下的留言'");   // the guestbook test counts what is there
    }

    [Fact]
    public void CommentsAreListedEditedAndTheCheckedOnesDeleted()
    {
        // Both comments belong to article 7 and differ only in body, which the later lookups use.
        site.Sql("Insert Into Remark (Articleid,MemberName,RemarkBody,Face,IP) Values (7,'访客甲','第一条评论','1','10.0.0.1')");
        site.Sql("Insert Into Remark (Articleid,MemberName,RemarkBody,Face,IP) Values (7,'访客乙','第二条评论','1','10.0.0.2')");
        int first = Convert.ToInt32(site.Sql("Select Remarkid From Remark Where RemarkBody='第一条评论'"));
        var b = Login.Admin(site);
        var page = b.Get("admin_remark.aspx");
        Assert.Contains("第二条评论", page);
        Assert.Contains("admin_remarkedit.aspx?id=" + first, page);

        // The edit page shows the current body inside the textarea.
        Assert.Contains("第一条评论</textarea>", b.Get("admin_remarkedit.aspx?id=" + first));
        b.Submit("RemarkEditBtn", ("RemarkBodyTxt", "改过的评论"));
        Assert.Contains("改过的评论", b.Html);
        Assert.Equal("改过的评论", site.Sql("Select RemarkBody From Remark Where Remarkid=?", first));

        // After the edit, b.Html is the comment list again, so the second comment's checkbox can
        // be taken from it.
        b.Submit("DeleteBtn", (Browser.InRow(b.Html, "第二条评论", "RemarkChk"), "on"));
        // group_concat runs over the whole Remark table, so exactly one comment may remain, the
        // edited one.
        Assert.Equal("改过的评论", site.Sql("Select group_concat(RemarkBody) From Remark"));
    }

    [Fact]
    public void GuestbookMessagesAreListedAndTheCheckedOnesDeleted()
    {
        site.Sql("Insert Into GuestBook (Title,UserName,Content,Email,UserIP) Values ('留言一','甲','内容一','a@example.com','10.0.0.1')");
        site.Sql("Insert Into GuestBook (Title,UserName,Content,Email,UserIP) Values ('留言二','乙','内容二','b@example.com','10.0.0.2')");
        var b = Login.Admin(site);
        var page = b.Get("admin_message.aspx");
        Assert.Contains("内容一", page);
        b.Submit("DeleteBtn", (Browser.InRow(page, "留言二", "MessageChk"), "on"));
        Assert.Contains("留言一", b.Html);
        Assert.DoesNotContain("留言二", b.Html);
        Assert.Equal("留言一", site.Sql("Select group_concat(Title) From GuestBook"));
    }

    [Fact]
    public void TheLogDeletesOnlyCheckedEntriesOlderThanTwoDays()
    {
        // The old entry is dated five days back; the new one takes the table's default DateTime.
        site.Sql("Insert Into Logs (MemberName,LogContent,DateTime) Values ('admin','旧的日志',datetime('now','localtime','-5 days'))");
        site.Sql("Insert Into Logs (MemberName,LogContent) Values ('admin','新的日志')");
        var b = Login.Admin(site);
        var page = b.Get("admin_logs.aspx");
        b.Submit("DeleteBtn", (Browser.InRow(page, "旧的日志", "LogChk"), "on"), (Browser.InRow(page, "新的日志", "LogChk"), "on"));
        Assert.EndsWith("admin_logs.aspx", b.Url.AbsolutePath);
        // The delete itself is logged, and the log page shows that entry.
        Assert.Contains("删除管理日志", b.Html);
        Assert.Contains("新的日志", b.Html);
        Assert.Null(site.Sql("Select Logid From Logs Where LogContent='旧的日志'"));
    }
}
