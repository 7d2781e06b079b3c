/*
 * Requests error.aspx with an error name in its query string and checks the text the page shows,
 * using one Site that both tests share.
 */
using Xunit;

/// <summary>
/// IClassFixture makes xUnit create one Site for this class and pass it to every test's
/// constructor.
/// </summary>
public class ErrorPageTests : IClassFixture<Site>
{
    readonly Site site;
    public ErrorPageTests(Site site) { this.site = site; }

    [Fact]
    public void ShowsTheErrorNamedInTheQueryWithTheCopyright()
    {
        var page = new Browser(site).Get("error.aspx?error=dataload");
        Assert.Contains("数据读取错误。", page);
        Assert.Contains("Copyright", page);
    }

    [Fact]
    public void ShowsTheMessageOfAClosedSite()
    {
        Assert.Contains("网站维护中，请稍后访问。", new Browser(site).Get("error.aspx?error=close"));
    }
}
