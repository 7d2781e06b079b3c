using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;

/// <summary>Logs a browser in as a person does: on login.aspx, then for an administrator on
/// admin/admin_login.aspx with the verification code read off its image.</summary>
public static class Login
{
    public const string AdminName = "admin", AdminPass = "admin";

    public static string Member(Browser b, string name, string pass)
    {
        b.Get("login.aspx");
        return b.Submit("LoginBtn", ("MemberNameTxt", name), ("MemberPassTxt", pass));
    }

    public static string Admin(Browser b, string name = AdminName, string pass = AdminPass, string code = null)
    {
        Member(b, name, pass);
        for (int i = 0; ; i++)   // a person whose reading of the image was wrong tries again
        {
            b.Get("/admin/admin_login.aspx");
            var read = ReadCode(b.Bytes("validatecode.aspx"));
            var page = b.Submit("LoginBtn", ("AdminNameTxt", name), ("AdminPwdTxt", pass), ("ValidateTxt", code ?? read));
            if (code != null || i == 2 || !page.Contains("验证码错误")) return page;
        }
    }

    /// <summary>A new browser logged in as an administrator.</summary>
    public static Browser Admin(Site site, string name = AdminName, string pass = AdminPass)
    {
        var b = new Browser(site);
        Admin(b, name, pass);
        return b;
    }

    /// <summary>A password as TextFormat.InPassWord stores it.</summary>
    public static string Hash(string pass) => string.Concat(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(pass)).Select(x => x.ToString("X2")));

    /// <summary>Reads the digits of a verification image with tesseract.</summary>
    public static string ReadCode(byte[] image)
    {
        string png = Path.GetTempFileName() + ".png";
        using (var source = new Bitmap(new MemoryStream(image)))
        using (var big = new Bitmap(source.Width * 4, source.Height * 4))
        using (var g = Graphics.FromImage(big))
        {
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.DrawImage(source, 0, 0, big.Width, big.Height);
            big.Save(png);
        }
        var ocr = Process.Start(new ProcessStartInfo("tesseract", png + " stdout --psm 7 -c tessedit_char_whitelist=0123456789")
        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        string text = ocr.StandardOutput.ReadToEnd().Trim();
        ocr.WaitForExit();
        File.Delete(png);
        return text;
    }
}
