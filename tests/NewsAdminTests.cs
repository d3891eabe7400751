/*
 * Exercises the admin pages for news categories, articles, ads, single pages and picture uploads.
 * Each test logs in, seeds rows with direct SQL where needed, and drives the pages with GETs, form
 * posts or multipart uploads. Results are verified in the database and, for uploads, on disk under
 * the site copy. Refused repeats a request through the full runtime pipeline without the session
 * to show the page stops at the login alert. Random suffixes keep names unique across runs that
 * share one database.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using NUnit.Framework;

// 后台：新闻分类、文章、广告、单页和图片上传
[TestFixture]
public class NewsAdminTests
{
    /// <summary>
    /// Small byte array sent as every uploaded file's contents; with these same bytes a .txt name
    /// is refused, so the file name alone can decide rejection.
    /// </summary>
    static readonly byte[] Gif = System.Text.Encoding.ASCII.GetBytes("GIF89a\x01\0\x01\0\0\0\0;");

    /// <summary>
    /// Same random eight-hex-character suffix as in the account tests.
    /// </summary>
    static string U(string s) { return s + Guid.NewGuid().ToString("N").Substring(0, 8); }

    /// <summary>
    /// First column of the first row as text; throws if no row matches, because Scalar then returns
    /// null.
    /// </summary>
    static string Id(string sql) { return Site.Scalar(sql).ToString(); }

    /// <summary>
    /// Expected escaped form of stored text, e.g. &lt;b&gt;x&lt;/b&gt; becomes
    /// &amp;lt;b&amp;gt;x&amp;lt;/b&amp;gt;.
    /// </summary>
    static string H(string s) { return System.Web.HttpUtility.HtmlEncode(s); }

    // 没有登录：经 HttpRuntime 的请求只得到登录提示，页面和它的增删改不再往下跑
    static void Refused(string page, string query)
    {
        // Run carries no test session, so a page that checks login must return exactly LoginAlert;
        // the page name is the failure message.
        Assert.AreEqual(SiteTests.LoginAlert, Site.Host.Run("admin/" + page, query), page);
    }

    // 大类和它的一个小类，返回 { 大类 id, 小类 id, 小类名 }
    static string[] Category()
    {
        string big = U("大类"), small = U("小类");
        // class1 0 marks a top-level class; the child stores its parent's id in class1, and both
        // ids are found by their unique names.
        Site.Execute("insert into new_class(class,class1) values ('" + big + "',0)");
        string bid = Id("select id from new_class where class='" + big + "'");
        Site.Execute("insert into new_class(class,class1) values ('" + small + "'," + bid + ")");
        return new[] { bid, Id("select id from new_class where class='" + small + "'"), small };
    }

    static string Article(string[] c, string title)
    {
        // Inserts with tuijian and hot 0, shenghe 1 and the content 旧内容 that EditArticle later
        // looks for.
        Site.Execute("insert into article(titlenew,nr,classid0,classid,tuijian,shenghe,hot) values ('" + title + "','旧内容'," + c[0] + "," + c[1] + ",0,1,0)");
        return Id("select id from article where titlenew='" + title + "'");
    }

    [Test]
    public void NewsCategoriesAddRenameDelete()
    {
        Site.Login();
        string big = U("大类"), small = U("小类"), renamed = U("改名");
        Site.Get("admin/newclass.aspx");
        Answer a = Site.Post("admin/newclass.aspx", "", "classname1", big, "Button1", "添加");
        StringAssert.Contains("alert('添加成功！');window.location.href='newclass.aspx'", a.Text);
        string bid = Id("select id from new_class where class1=0 and class='" + big + "'");

        // The parameter name ation is used as is; add with the big class id makes the post create
        // a child class.
        string q = "ation=add&id=" + bid;
        Site.Get("admin/newclassdate.aspx", q);
        StringAssert.Contains("添加成功", Site.Post("admin/newclassdate.aspx", q, "classname1", small, "OK1", "确定").Text);
        string sid = Id("select id from new_class where class1=" + bid + " and class='" + small + "'");
        // 存着的分类名带标记时按文字显示
        Site.Execute("update new_class set class='<b>" + big + "</b>' where id=" + bid);
        Site.Execute("update new_class set class='<i>" + small + "</i>' where id=" + sid);
        a = Site.Get("admin/newclass.aspx");
        // Stored markup must come out escaped, so the tags show as text in the list.
        StringAssert.Contains(">" + H("<b>" + big + "</b>") + "</a>", a.Text);
        StringAssert.Contains("newslist.aspx?classid=" + sid + "'>" + H("<i>" + small + "</i>") + "</a>", a.Text);

        // Edit carries the current name in e, escaped for the URL, plus the id.
        q = "ation=edit&e=" + Uri.EscapeDataString(small) + "&id=" + sid;
        StringAssert.Contains("value=\"" + small + "\"", Site.Get("admin/newclassdate.aspx", q).Text);
        StringAssert.Contains("修改成功", Site.Post("admin/newclassdate.aspx", q, "classname1", renamed, "OK1", "确定").Text);
        Assert.AreEqual(renamed, Site.Scalar("select class from new_class where id=" + sid));

        // 还有小类的大类不能删
        StringAssert.Contains("存在小分类", Site.Get("admin/newclass.aspx", "ation=del&id=" + bid).Text);
        // Both rows must still exist after the refused delete.
        Assert.AreEqual(2L, Convert.ToInt64(Site.Scalar("select count(*) from new_class where id in (" + bid + "," + sid + ")")));

        // The same delete without a login must leave the child untouched.
        Refused("newclass.aspx", "ation=del&id=" + sid);
        Assert.AreEqual(renamed, Site.Scalar("select class from new_class where id=" + sid));
        // The child goes first; afterwards the big class has no children and its delete succeeds.
        Site.Get("admin/newclass.aspx", "ation=del&id=" + sid);
        Assert.IsNull(Site.Scalar("select id from new_class where id=" + sid));
        Site.Get("admin/newclass.aspx", "ation=del&id=" + bid);
        Assert.IsNull(Site.Scalar("select id from new_class where id=" + bid));
    }

    [Test]
    public void AddArticleWithPicture()
    {
        Site.Login();
        string[] c = Category();
        string title = U("新文章"), small2 = U("小类");
        // A second child under the same parent lets the test tell the chosen child from the first.
        Site.Execute("insert into new_class(class,class1) values ('" + small2 + "'," + c[0] + ")");
        string c2 = Id("select id from new_class where class='" + small2 + "'");
        Answer a = Site.Get("admin/addnews.aspx");
        StringAssert.Contains("<option value=\"" + c[0] + "\">", a.Text);
        Refused("addnews.aspx", "");
        // 换大类，小类跟着换
        a = Site.Post("admin/addnews.aspx", "", "__EVENTTARGET", "ClassId", "ClassId", c[0]);
        StringAssert.Contains("<option value=\"" + c[1] + "\">" + c[2] + "</option>", a.Text);
        StringAssert.Contains("<option value=\"" + c2 + "\">" + small2 + "</option>", a.Text);

        // 选第二个小类再上传：页面仍选着它，保存时浏览器发回它
        a = Site.Upload("admin/addnews.aspx", "", "FileUpload1", "p.gif", Gif, "ClassId", c[0], "ClassId1", c2, "Button1", "上传");
        StringAssert.Contains("<option selected=\"selected\" value=\"" + c2 + "\">", a.Text);
        // The saved path is read from the page: /upfile/ plus 14 digits plus the sent name.
        string pic = Regex.Match(a.Text, "/upfile/\\d{14}p\\.gif").Value;
        // Site.Copy plus the site-relative path is the file on disk.
        Assert.IsTrue(File.Exists(Site.Copy + pic), pic);
        StringAssert.Contains("<img id=\"Image1\" src=\"" + pic + "\"", a.Text);

        // pic is sent back as the form holds it after upload; shenghe is checked and tuijian left
        // out.
        a = Site.Post("admin/addnews.aspx", "", "Title", title, "Nkey", "关键", "pic", pic, "zuozhe", "作者", "laiyuan", "来源",
            "Content", "<p>正文</p>", "ClassId", c[0], "ClassId1", c2, "titlecolor", "#FF0000", "shenghe", "on", "Button2", "保存");
        // A successful save redirects back to addnews.aspx.
        StringAssert.EndsWith("addnews.aspx", a.Location);
        DataRow r = Site.Query("select * from article where titlenew='" + title + "'").Rows[0];
        Assert.AreEqual(new object[] { "<p>正文</p>", pic, "作者", "来源", "#FF0000", true, false },
            new object[] { r["nr"], r["pic"], r["zuozhe"], r["laiyuan"], r["titlecolor"], r["shenghe"], r["tuijian"] });
        // The parent is stored in classid0 and the chosen child in classid.
        Assert.AreEqual(c[0] + "/" + c2, r["classid0"] + "/" + r["classid"]);
    }

    [Test]
    public void EditArticle()
    {
        Site.Login();
        string[] c = Category();
        string title = U("旧标题"), title2 = U("新标题");
        string id = Article(c, title);
        Answer a = Site.Get("admin/editnews.aspx", "id=" + id);
        StringAssert.Contains("value=\"" + title + "\"", a.Text);
        StringAssert.Contains("旧内容", a.Text);
        // The stored child class must be preselected.
        StringAssert.Contains("<option selected=\"selected\" value=\"" + c[1] + "\">", a.Text);

        a = Site.Post("admin/editnews.aspx", "id=" + id, "Title", title2, "Content", "新内容", "ClassId", c[0], "ClassId1", c[1],
            "titlecolor", "", "tuijian", "on", "Button2", "保存");
        StringAssert.Contains("更新成功", a.Text);
        DataRow r = Site.Query("select * from article where id=" + id).Rows[0];
        Assert.AreEqual(new object[] { title2, "新内容", true }, new object[] { r["titlenew"], r["nr"], r["tuijian"] });
    }

    [Test]
    public void ArticleListDeletesTheArticle()
    {
        Site.Login();
        string[] c = Category();
        string t1 = U("列表一"), t2 = U("列表二");
        string id1 = Article(c, t1), id2 = Article(c, t2);
        Answer a = Site.Get("admin/newslist.aspx", "classid=" + c[1]);
        StringAssert.Contains("editnews.aspx?id=" + id1 + "\">" + t1, a.Text);
        StringAssert.Contains("editnews.aspx?id=" + id2 + "\">" + t2, a.Text);

        // Counted before the delete to show that deleting an article leaves new_class alone.
        object classes = Site.Scalar("select count(*) from new_class");
        // 按 id 倒序，第 0 行是后加的文章
        Match m = Regex.Match(a.Text, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;(Delete\\$0)&#39;\\)|__doPostBack\\('([^']+)','(Delete\\$0)'\\)");
        Assert.IsTrue(m.Success, "没有删除链接");
        string target = m.Groups[1].Value + m.Groups[3].Value;
        // Row 0 is the newer article, id2, so it alone must disappear.
        Site.Post("admin/newslist.aspx", "classid=" + c[1], "__EVENTTARGET", target, "__EVENTARGUMENT", "Delete$0");
        Assert.IsNull(Site.Scalar("select id from article where id=" + id2));
        Assert.IsNotNull(Site.Scalar("select id from article where id=" + id1));
        Assert.AreEqual(classes, Site.Scalar("select count(*) from new_class"));
        Refused("newslist.aspx", "classid=" + c[1]);
    }

    [Test]
    public void AdsAddListEdit()
    {
        Site.Login();
        string t = U("广告"), t2 = U("广告改");
        Site.Get("admin/adv_1.aspx");
        // lei 1 with shenghe checked.
        Answer a = Site.Post("admin/adv_1.aspx", "", "ad_title", t, "links", "http://a.example/", "pic", "/upfile/pro/a.gif",
            "lei", "1", "shenghe", "on", "Button1", "添加");
        StringAssert.Contains("添加成功", a.Text);
        string id = Id("select id from ad where ad_title='" + t + "'");
        Refused("adv_1.aspx", "");

        a = Site.Get("admin/adv_1.aspx");
        StringAssert.Contains(t, a.Text);
        StringAssert.Contains("adv_editad.aspx?id=" + id, a.Text);

        a = Site.Get("admin/adv_editad.aspx", "id=" + id);
        StringAssert.Contains("value=\"/upfile/pro/a.gif\"", a.Text);
        // The stored lei 1 must be preselected in the edit form.
        StringAssert.Contains("<option selected=\"selected\" value=\"1\">", a.Text);
        // shenghe is left out, so the checkbox posts unchecked and both lei and shenghe are
        // expected false.
        a = Site.Post("admin/adv_editad.aspx", "id=" + id, "ad_title", t2, "links", "http://b.example/", "pic", "/upfile/pro/b.gif",
            "lei", "0", "Button1", "修改");
        StringAssert.Contains("更新成功", a.Text);
        DataRow r = Site.Query("select * from ad where id=" + id).Rows[0];
        Assert.AreEqual(new object[] { t2, "http://b.example/", "/upfile/pro/b.gif", false, false },
            new object[] { r["ad_title"], r["links"], r["pic"], r["lei"], r["shenghe"] });
    }

    [Test]
    public void AboutPageAddEditAndShow()
    {
        Site.Login();
        string t = U("单页"), t2 = U("单页改");
        Site.Get("admin/help/aboulist.aspx");
        // Adds a page with biaoshi khfw, found below by title and that value.
        StringAssert.Contains("添加成功", Site.Post("admin/help/aboulist.aspx", "", "biaotext", t, "biaoshi", "khfw", "Button1", "添加").Text);
        string id = Id("select id from help_1 where title1='" + t + "' and biaoshi='khfw'");
        // The list links each page by its id in bs.
        StringAssert.Contains("editabout.aspx?bs=" + id + "\">" + t, Site.Get("admin/help/aboulist.aspx").Text);

        Answer a = Site.Get("admin/help/editabout.aspx", "bs=" + id);
        StringAssert.Contains("value=\"" + t + "\"", a.Text);
        a = Site.Post("admin/help/editabout.aspx", "bs=" + id, "Title", t2, "pic", "/upfile/pro/h.gif", "xiangmu", "项目",
            "Content", "<b>服务内容</b>", "Content2", "简介", "Button2", "保存");
        StringAssert.Contains("更新成功", a.Text);
        DataRow r = Site.Query("select * from help_1 where id=" + id).Rows[0];
        Assert.AreEqual(new object[] { t2, "<b>服务内容</b>", "简介", "/upfile/pro/h.gif", "项目" },
            new object[] { r["title1"], r["nr"], r["jianjie"], r["pic"], r["xiangmu"] });

        // 前台单页的页面列表里有它
        StringAssert.Contains(t2, Site.Get("help/about.aspx", "bs=3").Text);
    }

    [Test]
    public void PictureWindowWritesPathBack()
    {
        Site.Login();
        // getfrom and getvalue name the opener's form and field that receive the path; path=sub is
        // sent as well.
        string q = "getfrom=form1&getvalue=pro_pic&path=sub";
        Site.Get("admin/uploadfilepic.aspx", q);
        // Sent as x.PNG; the written path must end in lower-case .png after 18 digits under
        // /upfile/pro/.
        Answer a = Site.Upload("admin/uploadfilepic.aspx", q, "FileUpload1", "x.PNG", Gif, "uploadf", "上传");
        Match m = Regex.Match(a.Text, "window\\.opener\\.document\\['form1'\\]\\['pro_pic'\\]\\.value='(/upfile/pro/\\d{18}\\.png)'");
        Assert.IsTrue(m.Success, a.Text);
        Assert.IsTrue(File.Exists(Site.Copy + m.Groups[1].Value), m.Groups[1].Value);  // 写回的路径就是存文件的地方
    }

    [Test]
    public void UploadsRefuseMissingFilesAndOtherTypes()
    {
        Site.Login();
        // Counts .txt files before, so the equal count afterwards proves neither refused upload
        // was saved.
        int files = Directory.GetFiles(Path.Combine(Site.Copy, "upfile"), "*.txt", SearchOption.AllDirectories).Length;
        Site.Get("admin/addnews.aspx");
        // An empty name with no bytes counts as no file chosen.
        StringAssert.Contains("您没有选择上传文件", Site.Upload("admin/addnews.aspx", "", "FileUpload1", "", new byte[0], "Button1", "上传").Text);
        StringAssert.Contains("文件类型不支持", Site.Upload("admin/addnews.aspx", "", "FileUpload1", "a.txt", Gif, "Button1", "上传").Text);
        string q = "getfrom=form1&getvalue=pic";
        Site.Get("admin/uploadfilepic.aspx", q);
        StringAssert.Contains("您没有选择上传文件", Site.Upload("admin/uploadfilepic.aspx", q, "FileUpload1", "", new byte[0], "uploadf", "上传").Text);
        StringAssert.Contains("您选择的文件类型不支持", Site.Upload("admin/uploadfilepic.aspx", q, "FileUpload1", "a.txt", Gif, "uploadf", "上传").Text);
        Assert.AreEqual(files, Directory.GetFiles(Path.Combine(Site.Copy, "upfile"), "*.txt", SearchOption.AllDirectories).Length);
    }

    [Test]
    public void AboutTitleMustBe2To20Chars()
    {
        Site.Login();
        // An empty prefix leaves just the random tag, which marks the long title so the query
        // below can find it.
        string tag = U("");
        // 短 is 1 character; the other is 8 tag characters plus 13, i.e. 21, one over the limit.
        foreach (string t in new[] { "短", tag + "长长长长长长长长长长长长长" })
        {
            Site.Get("admin/help/aboulist.aspx");
            StringAssert.Contains("标题长度不符", Site.Post("admin/help/aboulist.aspx", "", "biaotext", t, "biaoshi", "about", "Button1", "添加").Text);
        }
        // Neither refused title may have been stored.
        Assert.AreEqual(0L, Convert.ToInt64(Site.Scalar("select count(*) from help_1 where title1 like '%" + tag + "%' or title1='短'")));
        Site.Get("admin/help/aboulist.aspx");
        // 8 tag characters plus 12 gives 20, the longest title accepted.
        StringAssert.Contains("添加成功", Site.Post("admin/help/aboulist.aspx", "", "biaotext", tag + "长长长长长长长长长长长长", "biaoshi", "about", "Button1", "添加").Text);
    }
}
