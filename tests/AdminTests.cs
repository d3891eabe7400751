/*
 * Drives the admin area through the Site harness. Each test opens or replaces a session, requests
 * pages and posts forms, reading the captcha value back out of the session. It then checks the
 * returned HTML and also the database rows through direct SQL. Helpers seed admin rows and find
 * grid rows, so the edit and delete postbacks can target one record. Names get a random suffix so
 * repeated runs against the shared database don't collide, and the settings test restores the row
 * it changes.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using NUnit.Framework;

// 后台：登录、后台框架、管理员帐号、修改密码、网站设置
[TestFixture]
public class AdminTests
{
    /// <summary>
    /// Message an admin page returns when the session holds no logged-in admin; tests check for it
    /// or its absence to tell whether a page let the request through.
    /// </summary>
    const string NoLogin = "您没有登陆或登陆已失效，请登陆！";

    /// <summary>
    /// Appends the first 8 of a Guid's 32 hex digits, so "acc" becomes something like "acc3f9a1c07"
    /// and differs from rows left by earlier runs.
    /// </summary>
    static string Unique(string p) { return p + Guid.NewGuid().ToString("N").Substring(0, 8); }

    // 新会话里取验证码、打开登录页，再用给定的验证码提交
    static Answer TryLogin(string user, string pw, string code = null)
    {
        // A fresh session drops any earlier login, so after a failed attempt adminuser is null
        // rather than left over from a previous success.
        Site.Host.NewSession();
        // Requesting the captcha page stores the code under CheckCode; with a null code argument
        // that exact value is submitted, while a given code simulates a wrong entry.
        Site.Get("CheckCode.aspx");
        // Loading the form first lets Post replay this page's hidden view state fields.
        Site.Get("admin/login.aspx");
        return Site.Post("admin/login.aspx", "", "username1", user, "password", pw,
            "pagecode", code ?? Site.Host.SessionValue("CheckCode"), "Button1", "登录");
    }

    /// <summary>
    /// Inserts the row directly with fixed question and answer, bypassing the page's checks, then
    /// finds its id by name, so name must be unique for the lookup to hit this row.
    /// </summary>
    static int NewAdmin(string name, string pw)
    {
        Site.Execute("INSERT INTO [admin] (admin, password, wenti, daan) VALUES ('" + name + "', '" + pw + "', 'q', 'a')");
        return Convert.ToInt32(Site.Scalar("SELECT id FROM [admin] WHERE admin = '" + name + "'"));
    }

    [Test]
    public void LoginWithTheRightCodeNameAndPassword()
    {
        Answer a = TryLogin("admin", "admin");
        StringAssert.Contains("欢迎您登陆管理系统！", a.Text);
        StringAssert.Contains("window.location.href='Default.aspx'", a.Text);
        Assert.AreEqual("admin", Site.Host.SessionValue("adminuser"));

        // Each attempt starts a new session inside TryLogin, so the null check shows that this bad
        // attempt itself logged nobody in.
        a = TryLogin("admin", "admin", "wrong1");
        StringAssert.Contains("对不起,您输入的验证码错误！", a.Text);
        Assert.IsNull(Site.Host.SessionValue("adminuser"));

        a = TryLogin("admin", "nottheword");
        StringAssert.Contains("对不起,您输入的用户名或密码错误！", a.Text);
        Assert.IsNull(Site.Host.SessionValue("adminuser"));
    }

    [Test]
    public void LoginCodeIgnoresCaseAndNeedsACaptchaFirst()
    {
        Site.Host.NewSession();
        Site.Get("CheckCode.aspx");
        Site.Get("admin/login.aspx");
        // Uppercasing the stored code tests that the comparison ignores case; the next assertion
        // only passes if the login was accepted.
        Site.Post("admin/login.aspx", "", "username1", "admin", "password", "admin",
            "pagecode", Site.Host.SessionValue("CheckCode").ToUpper(), "Button1", "登录");
        Assert.AreEqual("admin", Site.Host.SessionValue("adminuser"));

        // 没取过验证码：什么也不做
        Site.Host.NewSession();
        // CheckCode was never requested in this session, so no code is stored; the post must
        // neither log in nor emit any alert script.
        Site.Get("admin/login.aspx");
        Answer a = Site.Post("admin/login.aspx", "", "username1", "admin", "password", "admin", "pagecode", "abc123", "Button1", "登录");
        Assert.IsNull(Site.Host.SessionValue("adminuser"));
        StringAssert.DoesNotContain("alert(", a.Text);
    }

    [Test]
    public void AdminShellOpensWithTheMenu()
    {
        Site.Login();
        Answer a = Site.Get("admin/Default.aspx");
        StringAssert.DoesNotContain(NoLogin, a.Text);
        foreach (string f in new[] { "m_top.aspx", "Admin_Left.aspx", "name=\"main\"", "m_bottom.aspx" })
            StringAssert.Contains(f, a.Text);
        // Every menu entry must be a link that opens its page in the main frame.
        a = Site.Get("admin/Admin_Left.aspx");
        StringAssert.DoesNotContain(NoLogin, a.Text);
        foreach (string p in new[] { "newclass", "addnews", "newslist", "adv_1", "help/aboulist",
            "product/addproclass", "product/addproduct", "product/prolist", "adminset", "setup_1" })
            StringAssert.Contains("href=\"" + p + ".aspx\" target=\"main\"", a.Text);

        // In the new session both pages answer with the login message.
        Site.Host.NewSession();
        StringAssert.Contains(NoLogin, Site.Get("admin/Default.aspx").Text);
        StringAssert.Contains(NoLogin, Site.Get("admin/Admin_Left.aspx").Text);
    }

    [Test]
    public void AccountsListAddRefuseUpdateDelete()
    {
        Site.Login();
        StringAssert.Contains("<td>admin</td>", Site.Get("admin/adminset.aspx").Text);

        string name = Unique("acc");
        // Pairs follow Site.Post's name, value layout; master1 carries the new name and password1
        // the repeated password.
        Answer a = Site.Post("admin/adminset.aspx", "", "master1", name, "password", "pw1", "password1", "pw1",
            "wenti", "问题", "daan", "答案", "Button1", "添加");
        StringAssert.Contains("alert('添加成功！');window.location.href='adminset.aspx'", a.Text);  // 提示后转回本页
        Assert.AreEqual("pw1", Site.Scalar("SELECT password FROM [admin] WHERE admin = '" + name + "'"));
        // The seeded name admin must be refused and still exist exactly once.
        a = Site.Post("admin/adminset.aspx", "", "master1", "admin", "password", "x", "password1", "x", "Button1", "添加");
        StringAssert.Contains("对不起,您输入的名字已经存在！", a.Text);
        Assert.AreEqual(1, Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM [admin] WHERE admin = 'admin'")));
        // Site.Login asserts that adminuser was set, so this fails the test if the new account
        // can't log in.
        Site.Login(name, "pw1");  // 新帐号能登录

        // 表格里的编辑、更新、删除
        int id = NewAdmin(Unique("grid"), "p");
        string renamed = Unique("ren");
        a = Site.Get("admin/adminset.aspx");
        int row = RowOf(a.Text, id);
        // __EVENTTARGET GridView1 with Edit$row imitates clicking that row's edit link, so the
        // response renders its text boxes.
        a = Site.Post("admin/adminset.aspx", "", "__EVENTTARGET", "GridView1", "__EVENTARGUMENT", "Edit$" + row);
        // The generated input names are read from the edit-mode HTML; exactly three boxes are
        // expected and are filled in page order.
        string[] boxes = Regex.Matches(a.Text, "type=\"text\"[^>]* name=\"(GridView1\\$[^\"]+)\"")
            .Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        Assert.AreEqual(3, boxes.Length);
        // Pulls the update link's postback target out of its __doPostBack call, where the quotes
        // are encoded as &#39;.
        string update = Regex.Match(a.Text, "__doPostBack\\(&#39;(GridView1\\$[^&]+)&#39;,&#39;&#39;\\)\">更新").Groups[1].Value;
        Site.Post("admin/adminset.aspx", "", boxes[0], renamed, boxes[1], "新问题", boxes[2], "新答案",
            "__EVENTTARGET", update, "__EVENTARGUMENT", "");
        DataTable t = Site.Query("SELECT admin, wenti, daan FROM [admin] WHERE id = " + id);
        Assert.AreEqual(renamed, t.Rows[0]["admin"]);
        Assert.AreEqual("新答案", t.Rows[0]["daan"]);

        // A fresh GET gives current hidden fields and a current row index for the delete postback.
        a = Site.Get("admin/adminset.aspx");
        Site.Post("admin/adminset.aspx", "", "__EVENTTARGET", "GridView1", "__EVENTARGUMENT", "Delete$" + RowOf(a.Text, id));
        Assert.AreEqual(0, Site.Query("SELECT id FROM [admin] WHERE id = " + id).Rows.Count);
    }

    // 表格里该编号所在的行号（0 起）
    static int RowOf(string html, int id)
    {
        // Each grid row links to deladminset.aspx?id=N, so the i-th match is row i; if the links
        // carry ids 1, 7, 12 and id is 12, the result is 2.
        MatchCollection ids = Regex.Matches(html, "deladminset.aspx\\?id=(\\d+)");
        for (int i = 0; i < ids.Count; i++)
            if (ids[i].Groups[1].Value == id.ToString()) return i;
        // Assert.Fail throws, so the return below is never reached but keeps every path returning
        // a value.
        Assert.Fail("行不在表格里：" + id);
        return -1;
    }

    [Test]
    public void AccountAddRefusesShortNamesAndDifferentPasswords()
    {
        Site.Login();
        Site.Get("admin/adminset.aspx");
        Answer a = Site.Post("admin/adminset.aspx", "", "master1", "a", "password", "x", "password1", "x", "Button1", "添加");
        StringAssert.Contains("用户名不能小于2个字符！", a.Text);
        string name = Unique("dif");
        // No message is checked for the mismatch; the query below shows neither attempt inserted a
        // row.
        a = Site.Post("admin/adminset.aspx", "", "master1", name, "password", "x", "password1", "y", "Button1", "添加");
        Assert.AreEqual(0, Site.Query("SELECT id FROM [admin] WHERE admin = 'a' OR admin = '" + name + "'").Rows.Count);
    }

    [Test]
    public void ChangePasswordNewLogsInOldNoLonger()
    {
        string name = Unique("chg");
        int id = NewAdmin(name, "old");
        Site.Login();
        Answer a = Site.Get("admin/deladminset.aspx", "id=" + id);
        StringAssert.Contains("value=\"" + name + "\"", a.Text);
        // The id stays in the query of the postback so the page still knows which account to
        // change.
        a = Site.Post("admin/deladminset.aspx", "id=" + id, "password", "new", "password1", "new", "Button1", "修改");
        StringAssert.Contains("修改成功！", a.Text);
        Site.Login(name, "new");
        StringAssert.Contains("对不起,您输入的用户名或密码错误！", TryLogin(name, "old").Text);
    }

    [Test]
    public void AdminPagesAnswerMissingUsersAndLogins()
    {
        Site.Login();
        StringAssert.Contains("对不起,您所更改的用户不存在！", Site.Get("admin/deladminset.aspx", "id=987654").Text);
        // A missing id and a non-numeric id both must end in the user-missing message.
        StringAssert.Contains("对不起,您所更改的用户不存在！", Site.Get("admin/deladminset.aspx", "id=1;drop").Text);
        Site.Host.NewSession();
        foreach (string p in new[] { "deladminset", "setup_1", "newssec" })
            StringAssert.Contains(NoLogin, Site.Get("admin/" + p + ".aspx").Text, p);
        // 在服务器上一样：提示后结束，页面和回发不再往下跑
        foreach (string p in new[] { "adminset", "deladminset", "setup_1", "newssec" })
            Assert.AreEqual(SiteTests.LoginAlert, Site.Host.Run("admin/" + p + ".aspx", "id=1"), p);
    }

    [Test]
    public void SiteSettingsLoadSaveAndShowOnAPublicPage()
    {
        // The newest settings row is read so its values can be compared with the form and written
        // back afterwards.
        DataTable t = Site.Query("SELECT TOP 1 * FROM setting ORDER BY id DESC");
        DataRow old = t.Rows[0];
        string name = Unique("站名");
        try
        {
            Site.Login();
            Answer a = Site.Get("admin/setup_1.aspx");
            StringAssert.Contains("value=\"" + old["webname"] + "\"", a.Text);
            StringAssert.Contains("value=\"" + old["mobanpath"] + "\"", a.Text);
            // mobanpath is not posted, and the check below expects its stored value to stay as it
            // was.
            a = Site.Post("admin/setup_1.aspx", "", "webname", name, "tel", "010-12345678", "Button1", "保存设置");
            StringAssert.Contains("修改成功！", a.Text);
            t = Site.Query("SELECT webname, tel, mobanpath FROM setting WHERE id = " + old["id"]);
            Assert.AreEqual(name, t.Rows[0]["webname"]);
            Assert.AreEqual("010-12345678", t.Rows[0]["tel"]);
            Assert.AreEqual(old["mobanpath"], t.Rows[0]["mobanpath"]);
            // The new name showing on the public about page proves the saved setting is read back
            // from the database.
            StringAssert.Contains(name, Site.Get("help/about.aspx", "bs=1").Text);
        }
        finally
        {
            // Runs even after a failed assertion; single quotes are doubled so the old text fits
            // inside the SQL literals, and later tests see the original settings.
            Site.Execute("UPDATE setting SET webname = '" + old["webname"].ToString().Replace("'", "''") + "', tel = '"
                + old["tel"].ToString().Replace("'", "''") + "', mobanpath = '" + old["mobanpath"] + "' WHERE id = " + old["id"]);
        }
    }
}
