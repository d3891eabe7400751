// 测试宿主：在 ASP.NET 应用程序域里跑 src/ 的页面，做法见 shared/SITE.md。
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using NUnit.Framework;

/// <summary>
/// Host runs in the ASP.NET application domain and is called through a proxy, so the Answer it
/// returns must be serializable to be copied back to the test domain.
/// </summary>
[Serializable]
public class Answer
{
    /// <summary>
    /// Body decoded as UTF-8.
    /// </summary>
    public string Text;
    public byte[] Body;
    public string ContentType;
    /// <summary>
    /// Response.RedirectLocation, set when the page redirected.
    /// </summary>
    public string Location;
}

// 应用程序域里的一次请求：GET，或带表单的 POST
public class TestRequest : SimpleWorkerRequest
{
    readonly string page, verb, contentType;
    readonly byte[] body;
    /// <summary>
    /// Collects every byte the runtime sends so the caller can read the response after the request
    /// ends.
    /// </summary>
    public readonly MemoryStream Output = new MemoryStream();
    /// <summary>
    /// Set by EndOfRequest; Host.Run waits on it because the runtime can finish the request after
    /// ProcessRequest returns.
    /// </summary>
    public readonly ManualResetEvent Done = new ManualResetEvent(false);

    /// <summary>
    /// page gets a leading slash for the path overrides; a null body makes the request a GET, any
    /// body a POST.
    /// </summary>
    public TestRequest(string page, string query, byte[] body, string contentType)
        : base(page, query, TextWriter.Null)
    {
        this.page = "/" + page;
        this.body = body;
        this.contentType = contentType;
        verb = body == null ? "GET" : "POST";
    }

    public override string GetHttpVerbName() { return verb; }
    public override byte[] GetPreloadedEntityBody() { return body; }
    /// <summary>
    /// The whole body is supplied up front, so the runtime doesn't ask to read more of it.
    /// </summary>
    public override bool IsEntireEntityBodyIsPreloaded() { return true; }
    public override string GetServerName() { return "localhost"; }
    // Mono 的 SimpleWorkerRequest 把第一个 / 之后当作 PathInfo，这里给出页面的完整路径
    public override string GetUriPath() { return page; }
    public override string GetFilePath() { return page; }
    public override string GetPathInfo() { return ""; }
    /// <summary>
    /// Maps the virtual page onto the site copy, e.g. /admin/login.aspx becomes admin/login.aspx
    /// under the application folder.
    /// </summary>
    public override string GetFilePathTranslated() { return HttpRuntime.AppDomainAppPath + page.Substring(1); }

    /// <summary>
    /// Content type and length are reported only when there is a body, so form parsing sees the
    /// encoding and exact size of what was posted.
    /// </summary>
    public override string GetKnownRequestHeader(int index)
    {
        if (body != null && index == HeaderContentType) return contentType;
        if (body != null && index == HeaderContentLength) return body.Length.ToString();
        return base.GetKnownRequestHeader(index);
    }

    public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
    public override void EndOfRequest() { Done.Set(); }
}

/// <summary>
/// Created inside the ASP.NET application domain and called from the tests through a proxy; holds
/// one simulated browser session and the last HTML of each page.
/// </summary>
public class Host : MarshalByRefObject
{
    /// <summary>
    /// Page attaches this container to every context it builds, so all Page calls share one session
    /// until NewSession replaces it.
    /// </summary>
    HttpSessionStateContainer session;
    SessionStateItemCollection items;
    readonly Dictionary<string, string> lastPage = new Dictionary<string, string>();

    /// <summary>
    /// A null lease means the proxy never expires, so the remote Host isn't collected between
    /// tests.
    /// </summary>
    public override object InitializeLifetimeService() { return null; }

    // 新的浏览器会话
    public void NewSession()
    {
        // Must run before SessionValue or Page, since both use these fields; Site.Start calls it
        // once.
        items = new SessionStateItemCollection();
        // Random id, 20-minute timeout, cookie mode; the page cache is cleared too, so a later
        // post can't replay hidden fields from the old session.
        session = new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), items,
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
        lastPage.Clear();
    }

    /// <summary>
    /// Null for a missing key, else the value's string form, such as the captcha code.
    /// </summary>
    public string SessionValue(string key) { return items[key] == null ? null : items[key].ToString(); }

    // 经 HttpRuntime 的整个请求（Response.End 如在服务器上一样结束请求）
    public string Run(string page, string query)
    {
        // Goes through the full runtime pipeline without attaching the shared session, so
        // Response.End ends the request as on a server; waits up to 60 seconds, then returns
        // whatever output arrived.
        TestRequest wr = new TestRequest(page, query, null, null);
        HttpRuntime.ProcessRequest(wr);
        wr.Done.WaitOne(60000);
        return Encoding.UTF8.GetString(wr.Output.ToArray());
    }

    public Answer Page(string page, string query, byte[] body, string contentType)
    {
        TestRequest wr = new TestRequest(page, query, body, contentType);
        HttpContext ctx = new HttpContext(wr);
        SessionStateUtility.AddHttpSessionStateToContext(ctx, session);
        // Setting the static context lets code that reads HttpContext.Current see this request and
        // the shared session.
        HttpContext.Current = ctx;
        try
        {
            // BuildManager compiles the page on first use and returns a new instance for this
            // request.
            IHttpHandler handler = (IHttpHandler)BuildManager.CreateInstanceFromVirtualPath("~/" + page, typeof(Page));
            handler.ProcessRequest(ctx);
        }
        catch (ThreadAbortException)
        {
            // Response.End and Redirect abort the thread; ResetAbort cancels that so the output so
            // far can still be returned.
            Thread.ResetAbort();
        }
        // Flush sends buffered output through SendResponseFromMemory into wr.Output before it is
        // read.
        ctx.Response.Flush();
        Answer a = new Answer();
        a.Body = wr.Output.ToArray();
        a.Text = Encoding.UTF8.GetString(a.Body);
        a.ContentType = ctx.Response.ContentType;
        a.Location = ctx.Response.RedirectLocation;
        // Cleared so this context doesn't carry over into the next request on the thread.
        HttpContext.Current = null;
        // Kept per page path for HiddenFields, so the next post to that page replays this view
        // state.
        lastPage[page] = a.Text;
        return a;
    }

    // 页面上次得到的隐藏字段（__VIEWSTATE、__EVENTVALIDATION 等），测试自己给的除外
    public List<string> HiddenFields(string page, string[] except)
    {
        List<string> fields = new List<string>();
        string html;
        if (!lastPage.TryGetValue(page, out html)) return fields;
        // Matches only hidden inputs whose name is two underscores plus capital letters, with
        // attributes in exactly this order; the result is a flat name, value, name, value list.
        foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"(__[A-Z]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
        {
            // Names the caller supplies itself, such as __EVENTTARGET, are left out so they are
            // not sent twice.
            if (Array.IndexOf(except, m.Groups[1].Value) >= 0) continue;
            fields.Add(m.Groups[1].Value);
            // Attribute text is HTML-decoded, e.g. &amp; back to &, before being URL-encoded again
            // by Post.
            fields.Add(HttpUtility.HtmlDecode(m.Groups[2].Value));
        }
        return fields;
    }
}

// 测试一侧：开替代 SQL Server、建宿主、发请求
public static class Site
{
    public static Host Host;
    static Process sqlserver;
    /// <summary>
    /// Two folders above the test assembly, the folder holding src and stubs.
    /// </summary>
    public static string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Site).Assembly.Location), "../.."));
    /// <summary>
    /// Folder of the site copy, set by Start; tests use it to find uploaded files on disk.
    /// </summary>
    public static string Copy;
    // 替代 SQL Server 的端口：默认 1433，几个测试同时跑时用 SQLSERVER_PORT 分开
    static string port = Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433";
    public static string ConnectionString = "Data Source=127.0.0.1," + port + ";Initial Catalog=web;User ID=sa;Password=sa";

    public static void Start()
    {
        // A folder per process id keeps parallel runs apart.
        string work = Path.Combine(Path.GetTempPath(), "site-tests-" + Process.GetCurrentProcess().Id);
        Copy = Path.Combine(work, "site");
        CopyDir(Path.Combine(Root, "src"), Copy);
        Directory.CreateDirectory(Path.Combine(Copy, "bin"));
        Directory.CreateDirectory(Path.Combine(Copy, "upfile/pro"));
        string config = Path.Combine(Copy, "web.config");
        // The copied web.config gets the chosen port, so the site and the tests reach the same
        // database.
        File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1,1433", "127.0.0.1," + port));
        string dll = typeof(Site).Assembly.Location;
        // The test assembly must sit in the copy's bin so Host can be loaded inside the
        // application domain.
        File.Copy(dll, Path.Combine(Copy, "bin", Path.GetFileName(dll)), true);

        sqlserver = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" \"{2}\" {3}",
            Path.Combine(Root, "stubs/sqlserver/bin/sqlserver.exe"), Path.Combine(work, "web.db"),
            Path.Combine(Root, "src/App_Data/schema.sql"), port)) { UseShellExecute = false });
        // Polls the port every 100 ms; after about a hundred failures, or once the process has
        // exited, the socket error is rethrown.
        for (int i = 0; ; i++)
        {
            try { new TcpClient("127.0.0.1", int.Parse(port)).Close(); break; }
            catch (SocketException) { if (i > 100 || sqlserver.HasExited) throw; Thread.Sleep(100); }
        }

        // Only after the port answers is the application domain created over the copy.
        Host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Copy);
        Host.NewSession();
        Host.Run("CheckCode.aspx", "");  // 第一次请求编译 App_Code
    }

    public static void Stop()
    {
        if (sqlserver != null && !sqlserver.HasExited) sqlserver.Kill();
    }

    static void CopyDir(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
        foreach (string d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
    }

    public static Answer Get(string page, string query = "")
    {
        return Host.Page(page, query, null, null);
    }

    // 回发：带上次得到的 __VIEWSTATE、__EVENTVALIDATION，再加表单字段（名, 值, 名, 值 …）和按钮名
    public static Answer Post(string page, string query, params string[] fields)
    {
        List<string> all = Host.HiddenFields(page, fields);
        all.AddRange(fields);
        StringBuilder sb = new StringBuilder();
        // Hidden fields come first, then the caller's pairs; each part is URL-encoded and joined
        // with &, e.g. a and "b c" give a=b+c. fields must hold an even count.
        for (int i = 0; i < all.Count; i += 2)
            sb.Append(i == 0 ? "" : "&").Append(HttpUtility.UrlEncode(all[i])).Append('=').Append(HttpUtility.UrlEncode(all[i + 1]));
        return Host.Page(page, query, Encoding.UTF8.GetBytes(sb.ToString()), "application/x-www-form-urlencoded");
    }

    // 带文件的回发（multipart/form-data）
    public static Answer Upload(string page, string query, string fileField, string fileName, byte[] file, params string[] fields)
    {
        List<string> all = Host.HiddenFields(page, fields);
        all.AddRange(fields);
        // A random boundary marks where each part starts and ends.
        string b = "----test" + Guid.NewGuid().ToString("N");
        MemoryStream ms = new MemoryStream();
        Action<string> w = s => { byte[] x = Encoding.UTF8.GetBytes(s); ms.Write(x, 0, x.Length); };
        for (int i = 0; i < all.Count; i += 2)
            w("--" + b + "\r\nContent-Disposition: form-data; name=\"" + all[i] + "\"\r\n\r\n" + all[i + 1] + "\r\n");
        // The file part comes last, its raw bytes written between this header and the closing
        // boundary.
        w("--" + b + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
        ms.Write(file, 0, file.Length);
        w("\r\n--" + b + "--\r\n");
        return Host.Page(page, query, ms.ToArray(), "multipart/form-data; boundary=" + b);
    }

    // 以种子管理员登录：先取验证码，再提交登录表单
    public static void Login(string user = "admin", string password = "admin")
    {
        Host.NewSession();
        Get("CheckCode.aspx");
        Get("admin/login.aspx");
        Post("admin/login.aspx", "", "username1", user, "password", password, "pagecode", Host.SessionValue("CheckCode"), "Button1", "登录");
        // Fails the calling test at once if no admin reached the session.
        Assert.IsNotNull(Host.SessionValue("adminuser"), "登录失败");
    }

    public static DataTable Query(string sql)
    {
        DataTable dt = new DataTable();
        new SqlDataAdapter(sql, ConnectionString).Fill(dt);
        return dt;
    }

    public static object Scalar(string sql)
    {
        DataTable dt = Query(sql);
        // Null when no row matches.
        return dt.Rows.Count == 0 ? null : dt.Rows[0][0];
    }

    public static void Execute(string sql)
    {
        using (SqlConnection c = new SqlConnection(ConnectionString))
        {
            c.Open();
            new SqlCommand(sql, c).ExecuteNonQuery();
        }
    }
}

/// <summary>
/// NUnit runs SetUp once before the tests it covers and TearDown once after them, so all tests
/// share one host, database process and site copy.
/// </summary>
[SetUpFixture]
public class SiteSetUp
{
    [SetUp] public void Start() { Site.Start(); }
    [TearDown] public void Stop() { Site.Stop(); }
}
