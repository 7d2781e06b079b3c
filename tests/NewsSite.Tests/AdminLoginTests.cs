/*
 * Logs in through the admin login page with the image's code, checks the landing page and the log
 * row, and checks that a wrong code is refused.
 */
using Xunit;

public class AdminLoginTests : IClassFixture<Site>
{
    readonly Site site;
    public AdminLoginTests(Site site) { this.site = site; }

    [Fact]
    public void AnAdministratorLogsInWithTheCodeOfTheImageAndLandsOnTheAdminHome()
    {
        var b = new Browser(site);
        Assert.Contains("admin_main.aspx", Login.Admin(b));
        Assert.EndsWith("admin/index.htm", b.Url.AbsolutePath);
        Assert.Equal("登陆后台管理", site.Sql("Select LogContent From Logs Where MemberName='admin'"));
    }

    [Fact]
    public void AWrongVerificationCodeIsRefused()
    {
        var b = new Browser(site);
        Assert.Contains("验证码错误", Login.Admin(b, code: "0"));
    }
}
