// Test host: a fresh copy of the news site with a new database, served by run.sh
// (fastcgi-mono-server4 behind nginx) on a free loopback port, and a browser for it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

public sealed class Site : IDisposable
{
    /// <summary>
    /// Walks up from the test binary's directory until it finds a folder that contains run.sh.
    /// </summary>
    public static readonly string Repo = FindRepo(AppDomain.CurrentDomain.BaseDirectory);
    /// <summary>
    /// Each Site gets its own temporary root, so separate fixtures never share files or a database.
    /// </summary>
    public readonly string Root = Path.Combine(Path.GetTempPath(), "newssite-" + Guid.NewGuid().ToString("N"));
    public readonly string BaseUrl;
    readonly Process host;

    public Site()
    {
        // The copy skips obj and News directories at every level, as Copy shows.
        Copy(Path.Combine(Repo, "001_news", "src"), Root);
        // The copied database is removed so that the schema script below builds an empty one.
        File.Delete(Path.Combine(Root, "App_Data", "news.db"));
        Shell("sqlite3 App_Data/news.db < App_Data/schema.sql");
        // Binding to port 0 lets the OS choose a free loopback port. The listener is stopped right
        // away so the server can take the port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        BaseUrl = "http://127.0.0.1:" + port + "/";
        // run.sh receives the port and the copied root. NOBUILD is set in its environment.
        var start = new ProcessStartInfo("bash", $"\"{Repo}/run.sh\" {port} \"{Root}\"") { UseShellExecute = false };
        start.EnvironmentVariables["NOBUILD"] = "1";
        host = Process.Start(start);
        for (int i = 0; i < 120; i++)
        {
            try { if (new Browser(this).Get("error.aspx").Contains("Copyright")) return; }
            catch (Exception) { }
            System.Threading.Thread.Sleep(500);
        }
        throw new Exception("the site did not start on " + BaseUrl);
    }

    /// <summary>Runs SQL on the site's database, values bound to ? in order; returns the first value of the first row.</summary>
    public object Sql(string sql, params object[] values)
    {
        // Opens a new connection for every call, so statements run in autocommit and are seen by
        // the site at once.
        using (var conn = new SqliteConnection("Data Source=" + Path.Combine(Root, "App_Data", "news.db")))
        {
            conn.Open();
            var cmd = new SqliteCommand(sql, conn);
            // Parameters have no names and bind to the ? marks in order.
            foreach (var v in values) cmd.Parameters.Add(new SqliteParameter { Value = v });
            // Returns the first column of the first row produced. A batch such as "Insert ...;
            // Select last_insert_rowid()" therefore yields the new id. Counts come back as long,
            // which is why tests compare with 1L.
            return cmd.ExecuteScalar();
        }
    }

    public void Dispose()
    {
        // Sends TERM to the host process and then waits up to 10 seconds for it to exit before
        // removing the copied tree.
        Process.Start("kill", "-TERM " + host.Id).WaitForExit();
        host.WaitForExit(10000);
        // Only IOException is ignored during the delete. Any other error still propagates.
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }

    void Shell(string command)
    {
        // Runs the command through bash in the copied root and throws if it exits with a non-zero
        // code.
        var p = Process.Start(new ProcessStartInfo("bash", "-c \"" + command + "\"") { WorkingDirectory = Root, UseShellExecute = false });
        p.WaitForExit();
        if (p.ExitCode != 0) throw new Exception(command + " failed");
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (var d in Directory.GetDirectories(from))
            if (!new[] { "obj", "News" }.Contains(Path.GetFileName(d))) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }

    /// <summary>
    /// For example, starting in a bin directory it checks that directory and then each parent in
    /// turn. TrimEnd('/') makes the parent of "x/y/" come out as "x".
    /// </summary>
    static string FindRepo(string dir) => File.Exists(Path.Combine(dir, "run.sh")) ? dir : FindRepo(Path.GetDirectoryName(dir.TrimEnd('/')));
}

/// <summary>One visitor: keeps cookies, follows redirects, and posts forms back as a browser does.</summary>
public sealed class Browser
{
    /// <summary>
    /// Shared with the handler, so cookies set by responses are sent on every later request from
    /// this Browser.
    /// </summary>
    public readonly CookieContainer Cookies = new CookieContainer();
    readonly HttpClient http;
    /// <summary>
    /// The body of the last response. Submit scrapes its form from here, so it must follow a Get or
    /// Post of the page being submitted.
    /// </summary>
    public string Html = "";
    public string ContentType;
    /// <summary>
    /// The URI of the last request after redirects. Relative paths and the form action resolve
    /// against it.
    /// </summary>
    public Uri Url;

    public Browser(Site site)
    {
        http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { BaseAddress = new Uri(site.BaseUrl) };
        Url = http.BaseAddress;
    }

    public string Get(string path) => Read(http.GetAsync(new Uri(Url, path)).Result);

    /// <summary>
    /// Fetches raw bytes without going through Read, so Html and Url keep the previous page.
    /// </summary>
    public byte[] Bytes(string path) => http.GetByteArrayAsync(new Uri(Url, path)).Result;

    /// <summary>A plain HTML form post.</summary>
    public string Post(string path, params (string name, string value)[] fields) =>
        Read(http.PostAsync(new Uri(Url, path), new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)))).Result);

    /// <summary>Posts the page's form back with what a browser sends: every field as shown, the given
    /// ones changed, and the clicked button (or, for a link button or list, __EVENTTARGET).</summary>
    public string Submit(string button, params (string name, string value)[] changes) => Submit(button, null, changes);

    /// <summary>Submit, with file (its name and bytes) chosen in a multipart form's file box.</summary>
    public string Submit(string button, (string name, byte[] data)? file, params (string name, string value)[] changes)
    {
        // Uses the first form tag on the page. Its action and enctype decide where and how the
        // post is sent.
        var form = Regex.Match(Html, "<form[^>]*>", RegexOptions.IgnoreCase).Value;
        var fields = new List<KeyValuePair<string, string>>();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>", RegexOptions.IgnoreCase))
        {
            // An input with no type counts as text. Inputs without a name, and all buttons, are
            // never sent as fields.
            string type = Attr(m.Value, "type")?.ToLower() ?? "text", name = Attr(m.Value, "name");
            if (name == null || type == "submit" || type == "image" || type == "button") continue;
            // Unchecked boxes and radios are left out, as a browser leaves them out.
            if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(m.Value, "\\schecked", RegexOptions.IgnoreCase)) continue;
            // A checked box or radio without a value sends "on".
            fields.Add(new KeyValuePair<string, string>(name, Attr(m.Value, "value") ?? (type == "checkbox" || type == "radio" ? "on" : "")));
        }
        // A leading newline right after the opening textarea tag is not part of the value in HTML,
        // so it is trimmed before decoding.
        foreach (Match m in Regex.Matches(Html, "<textarea[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            fields.Add(new KeyValuePair<string, string>(Attr(m.Value, "name"), WebUtility.HtmlDecode(m.Groups[1].Value.TrimStart('\r', '\n'))));
        foreach (Match m in Regex.Matches(Html, "<select[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            var options = Regex.Matches(m.Groups[1].Value, "<option[^>]*>", RegexOptions.IgnoreCase).Cast<Match>().Select(o => o.Value).ToList();
            // Without a selected option, a browser submits the first one. A select with no options
            // sends nothing.
            var chosen = options.FirstOrDefault(o => Regex.IsMatch(o, "\\sselected", RegexOptions.IgnoreCase)) ?? options.FirstOrDefault();
            if (chosen != null) fields.Add(new KeyValuePair<string, string>(Attr(m.Value, "name"), Attr(chosen, "value")));
        }
        foreach (var c in changes)
        {
            // Each change removes every field of that name before adding its value. A change with
            // a null value simply deletes the field.
            fields.RemoveAll(f => f.Key == c.name);
            if (c.value != null) fields.Add(new KeyValuePair<string, string>(c.name, c.value));
        }
        // The clicked button must be an input whose type is written in double quotes as submit or
        // image.
        var clicked = Regex.Matches(Html, "<input[^>]*>", RegexOptions.IgnoreCase).Cast<Match>().Select(m => m.Value)
            .FirstOrDefault(i => Attr(i, "name") == button && Regex.IsMatch(i, "type=\"(submit|image)\"", RegexOptions.IgnoreCase));
        // With no matching button, the name is sent as __EVENTTARGET, as a link button or an
        // auto-postback list would send it. Any existing value is replaced.
        if (clicked == null)
        {
            fields.RemoveAll(f => f.Key == "__EVENTTARGET");
            fields.Add(new KeyValuePair<string, string>("__EVENTTARGET", button));
        }
        else if (Attr(clicked, "type").ToLower() == "image")
        {
            // An image button posts click coordinates as name.x and name.y.
            fields.Add(new KeyValuePair<string, string>(button + ".x", "1"));
            fields.Add(new KeyValuePair<string, string>(button + ".y", "1"));
        }
        else fields.Add(new KeyValuePair<string, string>(button, Attr(clicked, "value") ?? ""));
        // Without an action attribute, the form posts back to the current page.
        var action = new Uri(Url, WebUtility.HtmlDecode(Attr(form, "action") ?? Url.ToString()));
        HttpContent content = new FormUrlEncodedContent(fields);
        // A multipart form resends every field as a string part. The file, if given, goes under
        // the first file input's name.
        if (Regex.IsMatch(form, "multipart/form-data", RegexOptions.IgnoreCase))
        {
            var multipart = new MultipartFormDataContent();
            foreach (var f in fields) multipart.Add(new StringContent(f.Value), f.Key);
            var box = Regex.Match(Html, "<input[^>]*type=\"file\"[^>]*>", RegexOptions.IgnoreCase).Value;
            if (file != null) multipart.Add(new ByteArrayContent(file.Value.data), Attr(box, "name"), file.Value.name);
            content = multipart;
        }
        return Read(http.PostAsync(action, content).Result);
    }

    /// <summary>The posted name of control id in the list row that shows text (a check box's name, a link button's target).</summary>
    public static string InRow(string html, string text, string id) =>
        Regex.Matches(html, "<tr.*?</tr>", RegexOptions.Singleline).Cast<Match>().Where(r => r.Value.Contains(text))
            .Select(r => Regex.Match(r.Value, @"[\w$]+\$" + id + @"\b").Value).First();

    static string Attr(string tag, string name)
    {
        // Accepts double-quoted, single-quoted and unquoted values. The leading \s stops "name"
        // from matching inside "xname". For <input name='a' value=b>, Attr(tag, "value") returns
        // "b".
        var m = Regex.Match(tag, "\\s" + name + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase);
        return m.Success ? WebUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value) : null;
    }

    string Read(HttpResponseMessage response)
    {
        // Records the final URI after redirects before checking the status, so the error message
        // names where the request ended.
        Url = response.RequestMessage.RequestUri;
        Html = response.Content.ReadAsStringAsync().Result;
        ContentType = response.Content.Headers.ContentType?.ToString();
        // Any status other than 200 throws with the body attached, after Html has already been
        // updated.
        if (response.StatusCode != HttpStatusCode.OK) throw new Exception((int)response.StatusCode + " at " + Url + "\n" + Html);
        return Html;
    }
}
