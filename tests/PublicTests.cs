/*
 * Checks the public pages against rows seeded with SQL: the home page, the news list and article
 * view, the product list and view, the help pages, and two feed pages. Most pages are read through
 * Page, which asserts the Expired notice first and returns only the text after it. Seeded titles
 * and names get random suffixes. News articles also go into a random class number, so that counts
 * on list pages see only this file's rows. Several tests post values such as "1<2" to check that
 * parameters are echoed only in encoded form.
 */
using System;
using System.Text.RegularExpressions;
using NUnit.Framework;

// 前台：首页、文章、产品、单页、幻灯片和头条新闻
[TestFixture]
public class PublicTests
{
    const string Expired = SiteTests.Expired;

    /// <summary>
    /// Same suffixing as the admin tests: the text plus 8 hex digits.
    /// </summary>
    static string U(string s) { return s + Guid.NewGuid().ToString("N").Substring(0, 8); }

    /// <summary>
    /// Ids are returned as strings because they are joined straight into queries and URLs.
    /// </summary>
    static string Id(string sql) { return Site.Scalar(sql).ToString(); }

    // 只给本文件的文章用的分类号，免得和别的测试的文章混在一起
    static readonly Random Rnd = new Random(Guid.NewGuid().GetHashCode());
    /// <summary>
    /// A six-digit class number from 100000 to 999998, since Next excludes its upper bound.
    /// </summary>
    static string Cls() { return Rnd.Next(100000, 999999).ToString(); }

    /// <summary>
    /// Each seeded article has author 作者甲, title colour red, hot 5 and content 内容 followed by the
    /// title; the view and feed tests expect these values.
    /// </summary>
    static string Article(string title, string classid0, string classid, string pic, int shenghe)
    {
        Site.Execute("insert into article(titlenew,nr,zuozhe,pic,classid0,classid,titlecolor,tuijian,shenghe,hot) values ('"
            + title + "','内容" + title + "','作者甲','" + pic + "'," + classid0 + "," + classid + ",'red',0," + shenghe + ",5)");
        // The lookup by title assumes the title is unique, which the suffix ensures.
        return Id("select id from article where titlenew='" + title + "'");
    }

    static string Product(string name, string classid1, string classid2, int shenghe)
    {
        // Each seeded product has price 88, hot 3, spec 规格 plus the name, and a picture path built
        // from the name.
        Site.Execute("insert into webpage_pro(classid1,classid2,proname,proguige,projiage,pro_pic,Nkey,miaoshu,Content,Content1,hot,tuijian,shenghe,shiping) values ("
            + classid1 + "," + classid2 + ",'" + name + "','规格" + name + "',88,'/upfile/pro/" + name + ".jpg','关键','描述" + name + "','介绍','详细',3,0," + shenghe + ",0)");
        return Id("select id from webpage_pro where proname='" + name + "'");
    }

    // 页面在过期提示之后的部分
    static string Page(string page, string query)
    {
        Answer a = Site.Get(page, query);
        StringAssert.StartsWith(Expired, a.Text);
        // Strips the notice so callers can compare the rest, for example an exact refusal text.
        return a.Text.Substring(Expired.Length);
    }

    /// <summary>
    /// The pattern is a regex; the seeded names hold only letters, digits and a dash, so no
    /// escaping is needed.
    /// </summary>
    static int Count(string text, string pattern) { return Regex.Matches(text, pattern).Count; }

    /// <summary>
    /// Text longer than len is cut to len characters followed by ..., so a 20-character title with
    /// len 18 becomes 18 characters plus the dots; shorter text is unchanged.
    /// </summary>
    static string Cut(string s, int len) { return s.Length > len ? s.Substring(0, len) + "..." : s; }

    [Test]
    public void HomePageShowsSettingsIntroNewsAndProducts()
    {
        Article(U("首页文章"), "4", "4", "/upfile/a.jpg", 1);
        string pro = U("首页产品");
        string pid = Product(pro, "1", "2", 1);
        string t = Page("Default.aspx", "");
        StringAssert.Contains("<title>" + Site.Scalar("select top 1 webname from setting order by id desc") + " - 首页</title>", t);
        StringAssert.Contains("<h3>" + Site.Scalar("select title1 from help_1 where biaoshi='gsjj'"), t);
        // The home page highlights the first approved article in class 4 whose picture path is
        // longer than 5 characters, with its title cut to 18 characters.
        string first = Site.Scalar("select top 1 titlenew from article where shenghe=1 and classid=4 and len(pic)>5").ToString();
        StringAssert.Contains("<b>" + Cut(first, 18) + "</b>", t);
        StringAssert.Contains("<img src=\"/upfile/pro/" + pro + ".jpg\"", t);
        StringAssert.Contains("viewpro.aspx?id=" + pid + "\" target=\"_blank\">" + pro, t);
        StringAssert.EndsWith("</html>", t.TrimEnd());

        // Moving every approved article to shenghe 2 leaves the home page with none, and the page
        // must still render to the end; the finally block sets them back to 1.
        Site.Execute("update article set shenghe=2 where shenghe=1");  // 暂时没有审核过的文章
        try { StringAssert.EndsWith("</html>", Page("Default.aspx", "").TrimEnd()); }
        finally { Site.Execute("update article set shenghe=1 where shenghe=2"); }
    }

    [Test]
    public void NewsListShowsTwentyApprovedArticlesAPage()
    {
        string c = Cls(), p = U("列表文章");
        // 21 approved articles plus one unapproved, all in a class only this test uses.
        for (int i = 1; i <= 21; i++) Article(p + "-" + i, "1", c, "", 1);
        Article(p + "-未审", "1", c, "", 0);
        string t = Page("news/pagelist.aspx", "bigid=1&classid=" + c + "&ncid=4");
        // The first page shows 20 of the 21 approved articles.
        Assert.AreEqual(20, Count(t, ">" + p + "-\\d+</a>"));
        StringAssert.Contains("当前位置", t);
        StringAssert.Contains("&ncid=4&bigid=1\" target=_self>新闻动态</a>", t);  // 大类 1 的小类菜单
        // Captures the query of the next-page link so the second page is reached exactly as a
        // visitor would follow it.
        Match next = Regex.Match(t, "<a href=pagelist.aspx\\?([^>]*)>下一页</a>");
        Assert.IsTrue(next.Success, "没有下一页");
        StringAssert.Contains("page=2", next.Groups[1].Value);
        StringAssert.Contains(">末 页</a>", t);

        t = Page("news/pagelist.aspx", next.Groups[1].Value);
        // The second page holds the one remaining article, number 21.
        Assert.AreEqual(1, Count(t, ">" + p + "-\\d+</a>"));
        StringAssert.Contains(">" + p + "-21</a>", t);
        StringAssert.Contains("&gt; 新闻动态</p>", t);  // 翻页带着小类和 ncid
        StringAssert.Contains(">上一页</a>", t);
        StringAssert.Contains("下一页&nbsp;", t);
        StringAssert.DoesNotContain(p + "-未审", t);
        StringAssert.Contains("&ncid=4&bigid=1\" target=_self>新闻动态</a>", t);  // 第 2 页也有菜单

        // pic and classid carry "1<2" URL-encoded; the raw text must never reach the page.
        t = Page("news/pagelist.aspx", "bigid=1&ncid=4&pic=%221%3C2%22&classid=%221%3C2%22");
        StringAssert.DoesNotContain("1<2", t);
        // The values are echoed back re-encoded, with lower-case hex digits, inside the paging
        // links.
        StringAssert.Contains("pic=%221%3c2%22&bigid=1&classid=%221%3c2%22&ncid=4>下一页</a>", t);
        StringAssert.Contains("&pic=%221%3c2%22\">", t);
    }

    [Test]
    public void ArticleViewShowsItAndCountsTheHit()
    {
        string title = U("查看文章");
        string id = Article(title, "1", "4", "/upfile/v.jpg", 1);
        string t = Page("news/viewshow.aspx", "id=" + id);
        StringAssert.Contains("<h2 align=\"center\">" + title + "</h2>", t);
        StringAssert.Contains("内容" + title, t);
        StringAssert.Contains("作者：作者甲 点击：5", t);
        StringAssert.DoesNotContain("更新失败", t);
        // Viewing raises hot from the seeded 5 to 6, while the page itself shows the value read
        // before the increment.
        Assert.AreEqual(6, Convert.ToInt32(Site.Scalar("select hot from article where id=" + id)));

        // Adding 100000 to a fresh id gives an id with no row.
        t = Page("news/viewshow.aspx", "id=" + (int.Parse(id) + 100000));
        StringAssert.Contains("你查看的文章不存在或已删除！", t);
        StringAssert.DoesNotContain("<h2", t);
    }

    [Test]
    public void ProductListShowsTwelveApprovedProductsAPageAndTheTree()
    {
        string cls = U("子类");
        // The child class is inserted under top class 1, with classid2 0.
        Site.Execute("insert into webpage_proclass(class,classid1,classid2) values ('" + cls + "',1,0)");
        string c = Id("select id from webpage_proclass where class='" + cls + "'"), p = U("列表产品");
        for (int i = 1; i <= 13; i++) Product(p + "-" + i, "1", c, 1);
        Product(p + "-未审", "1", c, 0);
        string t = Page("product/prolist.aspx", "classid2=" + c + "&ncid=" + c);
        // 13 approved products give 12 on the first page and 1 on the second; the unapproved one
        // is never listed.
        Assert.AreEqual(12, Count(t, ">" + p + "-\\d+</a>"));
        StringAssert.Contains("<b>产品中心</b>", t);
        StringAssert.Contains("<b>最新产品</b>", t);
        StringAssert.Contains("prolist.aspx?classid2=" + c + "&ncid=" + c + "\">", t);
        StringAssert.Contains("> " + cls + "</a></li>", t);
        StringAssert.Contains("&gt; " + cls + "</p>", t);
        // Paging links carry empty pic and classid1 values along with classid2.
        StringAssert.Contains("page=2&&pic=&classid1=&classid2=" + c + ">下一页</a>", t);

        t = Page("product/prolist.aspx", "page=2&classid2=" + c);
        Assert.AreEqual(1, Count(t, ">" + p + "-\\d+</a>"));
        StringAssert.DoesNotContain(p + "-未审", t);
    }

    [Test]
    public void ProductViewShowsItAndCountsTheHit()
    {
        string name = U("查看产品"), cls = U("子类");
        Site.Execute("insert into webpage_proclass(class,classid1,classid2) values ('" + cls + "',1,0)");
        string id = Product(name, "1", Id("select id from webpage_proclass where class='" + cls + "'"), 1);
        string t = Page("product/viewpro.aspx", "id=" + id);
        StringAssert.Contains("<h2>" + name + "</h2>", t);
        StringAssert.Contains("产品中心</a> &gt; " + cls + "</p>", t);
        StringAssert.Contains("价格：88", t);
        StringAssert.Contains("规格：规格" + name, t);
        StringAssert.Contains("描述" + name, t);
        StringAssert.Contains("浏览：4", t);  // 先加一，再读
        StringAssert.Contains("gouwu.aspx?id=" + id, t);
        // The stored hit count matches the one shown, 3 plus 1.
        Assert.AreEqual(4, Convert.ToInt32(Site.Scalar("select hot from webpage_pro where id=" + id)));

        t = Page("product/viewpro.aspx", "id=" + (int.Parse(id) + 100000));
        StringAssert.Contains("你查看的商品不存在或已删除！", t);
        StringAssert.DoesNotContain("<h2>", t);
    }

    [Test]
    public void AboutPagesShowTheirRowsAndTheList()
    {
        // bs values 1 to 4 select these biaoshi keys in this order.
        string[] biaoshi = { "about", "lxwm", "khfw", "gsjj" };
        for (int bs = 1; bs <= 4; bs++)
        {
            string t = Page("help/about.aspx", "bs=" + bs);
            var row = Site.Query("select title1,nr from help_1 where biaoshi='" + biaoshi[bs - 1] + "'").Rows[0];
            StringAssert.Contains("<h2>" + row["title1"] + "</h2>", t);
            StringAssert.Contains("<div>" + row["nr"] + "</div>", t);
            // Each help page also lists links to the help_1 rows with ids 1 to 4.
            for (int i = 1; i <= 4; i++)
                StringAssert.Contains("<a href=\"/help/about.aspx?bs=" + i + "\">" + Site.Scalar("select title1 from help_1 where id=" + i) + "</a>", t);
        }
    }

    [Test]
    public void SlideshowFeedListsPicturesLinksAndTitles()
    {
        // Here the random number is passed as classid0, which is what the slideshow page filters
        // on with its id parameter.
        string c = Cls();
        string t1 = U("幻灯片一号文章标题"), t2 = U("幻灯片二");
        string a = Article(t1, c, "1", "/upfile/h1.jpg", 1), b = Article(t2, c, "1", "/upfile/h2.jpg", 1);
        // An approved article without a picture must not appear in the feed.
        Article(U("没有图片"), c, "1", "", 1);
        string t = Site.Get("js/huandengpian.aspx", "id=" + c).Text;  // 这页没有过期检查
        // Pictures, links and titles are each joined with | in the order the articles were
        // inserted.
        StringAssert.Contains(">/upfile/h1.jpg|/upfile/h2.jpg<", t);
        StringAssert.Contains(">/news/viewshow.aspx?id=" + a + "|/news/viewshow.aspx?id=" + b + "<", t);
        // t1 is 9 characters plus 8 hex digits, 17 in all, so it is cut to 12 with dots; t2 is 4
        // plus 8, exactly 12, so it stays whole. A second list repeats the full titles.
        StringAssert.Contains(">" + Cut(t1, 12) + "|" + t2 + "<", t);
        StringAssert.Contains(">" + t1 + "|" + t2 + "<", t);
    }

    [Test]
    public void TopNewsFeedListsTopnumTitlesCutToLen()
    {
        string c = Cls(), p = U("头条");
        string a = Article(p + "甲甲甲甲甲", "1", c, "", 1), b = Article(p + "乙", "1", c, "", 1);
        Article(p + "丙", "1", c, "", 1);
        // p is 2 characters plus 8 hex digits, so len is 12: the 15-character first title is cut
        // to p plus 甲甲 and dots, while the 11-character second title stays whole.
        string q = "id=" + c + "&topnum=2&len=" + (p.Length + 2) + "&bg_pic=/b.gif&ltext=" + Uri.EscapeDataString("▲");
        string t = Page("js/topnew_index.aspx", q + "&color=true&titlecolor=%23000033");
        // topnum=2 limits the feed to two entries, so the third article is left out.
        Assert.AreEqual(2, Count(t, "<div id=\"topnew"));
        StringAssert.Contains("<div id=\"topnew0\" style=\"background:url(/b.gif) no-repeat\"><a href=\"/news/viewshow.aspx?id=" + a
            + "\" target=\"_blank\" style=\"color:#000033\">▲&nbsp;&nbsp;" + p + "甲甲...</a>", t);
        StringAssert.Contains("id=" + b + "\" target=\"_blank\" style=\"color:#000033\">▲&nbsp;&nbsp;" + p + "乙</a>", t);
        StringAssert.DoesNotContain(p + "丙", t);

        // 不用统一颜色时用文章自己的标题颜色
        t = Page("js/topnew_index.aspx", q + "&color=false&titlecolor=%23000033");
        // With color=false, both entries use the seeded title colour red instead of #000033.
        Assert.AreEqual(2, Count(t, "style=\"color:red\""));

        string v = "%221%3C2%22";  // "1<2"
        t = Page("js/topnew_index.aspx", "id=" + c + "&topnum=1&len=5&bg_pic=" + v + "&ltext=" + v + "&color=true&titlecolor=" + v);
        StringAssert.DoesNotContain("1<2", t);
        // bg_pic, ltext and titlecolor are each echoed once, HTML-encoded, giving three matches.
        Assert.AreEqual(3, Count(t, "&quot;1&lt;2&quot;"));
    }

    [Test]
    public void EmptyPagesOpen()
    {
        // These pages need no seeded data and no login to open.
        StringAssert.Contains("<h3>购物车</h3>", Site.Get("product/gouwu.aspx").Text);
        StringAssert.Contains("<h3>收藏夹</h3>", Site.Get("product/shoucang.aspx").Text);
        StringAssert.Contains("<h3>用户注册</h3>", Site.Get("user/WEBUserRegister.aspx").Text);
    }

    [Test]
    public void NonNumericIdsAreRefused()
    {
        // A non-numeric id on these pages yields only the refusal text after the notice; 1;drop is
        // refused as well.
        Assert.AreEqual("请正确打开网站!", Page("news/viewshow.aspx", "id=abc").Trim());
        Assert.AreEqual("请正确打开网站!", Page("product/viewpro.aspx", "id=1;drop").Trim());
        // The slideshow page carries no notice, so its whole body is compared.
        Assert.AreEqual("请正确打开网站!", Site.Get("js/huandengpian.aspx", "id=x").Text.Trim());
        Assert.AreEqual("请正确打开网站!", Page("js/topnew_index.aspx", "id=x&topnum=2&len=5").Trim());
        // topnum is checked as strictly as id.
        Assert.AreEqual("请正确打开网站!", Page("js/topnew_index.aspx", "id=1&topnum=x&len=5").Trim());
    }

    [Test]
    public void NewsListPicLayoutShowsPictures()
    {
        string c = Cls(), title = U("图文文章");
        string id = Article(title, "1", c, "/upfile/tw.jpg", 1);
        // pic=0 switches the news list to a picture layout; without it, only the title link is
        // shown.
        string t = Page("news/pagelist.aspx", "bigid=1&classid=" + c + "&pic=0");
        StringAssert.Contains("<a href=\"/news/viewshow.aspx?id=" + id + "\"><img src=\"/upfile/tw.jpg\" alt=\"" + title + "\"", t);
        t = Page("news/pagelist.aspx", "bigid=1&classid=" + c);
        StringAssert.DoesNotContain("/upfile/tw.jpg", t);
        StringAssert.Contains(">" + title + "</a>", t);
    }
}
