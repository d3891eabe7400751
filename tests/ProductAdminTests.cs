/*
 * Drives the admin product pages over HTTP after logging in, and checks both the returned text and
 * the rows left in webpage_proclass and webpage_pro. Helpers seed top classes, child classes and
 * products directly with SQL, then read back the newest id by name with max(id). A random suffix
 * keeps each test on its own rows. Each form post is preceded by a Get of the same page, and grid
 * actions are sent as postbacks naming GridView1 with an event argument. The logged-out test opens
 * a fresh session before checking that each of the five pages refuses access.
 */
using System;
using System.IO;
using System.Text;
using NUnit.Framework;

// 后台产品分类与产品：addproclass、editproclass、addproduct、editpro、prolist
[TestFixture]
public class ProductAdminTests
{
    /// <summary>
    /// Relative paths of the five admin pages, passed to Site.Get, Site.Post and Site.Upload.
    /// </summary>
    const string Tree = "admin/product/addproclass.aspx", Cls = "admin/product/editproclass.aspx",
        Add = "admin/product/addproduct.aspx", Edit = "admin/product/editpro.aspx", List = "admin/product/prolist.aspx";
    /// <summary>
    /// The upload only needs to begin with the GIF89a signature; the test later compares the stored
    /// file byte for byte with this array.
    /// </summary>
    static readonly byte[] Gif = Encoding.ASCII.GetBytes("GIF89a-test-picture-bytes");

    /// <summary>
    /// Appends the first 8 hex digits of a new Guid, so Uniq("大类") gives something like 大类 followed
    /// by 8 characters, and repeated runs never clash on names.
    /// </summary>
    static string Uniq(string s) { return s + Guid.NewGuid().ToString("N").Substring(0, 8); }

    /// <summary>
    /// Converts the first cell of a query result to int; used for ids and counts.
    /// </summary>
    static int Id(string sql) { return Convert.ToInt32(Site.Scalar(sql)); }

    /// <summary>
    /// Takes max(id) so that if several classes share the name, the most recently inserted one is
    /// returned.
    /// </summary>
    static int ClassId(string name) { return Id("SELECT max(id) FROM webpage_proclass WHERE class = '" + name + "'"); }

    // 经 editproclass 在大类下添加小类
    static Answer AddChild(int parent, string name)
    {
        // Opens the form before posting to it, the same order a browser would use.
        Site.Get(Cls, "ation=add&id=" + parent);
        return Site.Post(Cls, "ation=add&id=" + parent, "classname1", name, "OK1", "确定");
    }

    /// <summary>
    /// A top class is stored with classid1 and classid2 both 0; the first test checks that the page
    /// also writes classid1 as 0.
    /// </summary>
    static int NewTop(string name)
    {
        Site.Execute("INSERT INTO webpage_proclass(class, classid1, classid2) VALUES ('" + name + "', 0, 0)");
        return ClassId(name);
    }

    static int NewChild(int parent, string name)
    {
        // A seeded child stores its parent id in both classid1 and classid2.
        Site.Execute("INSERT INTO webpage_proclass(class, classid1, classid2) VALUES ('" + name + "', " + parent + ", " + parent + ")");
        return ClassId(name);
    }

    static int NewProduct(int c1, int c2, string name, string price, string miaoshu)
    {
        // Seeds a product already marked shenghe = 1 with the fixed picture path /upfile/pro/a.gif
        // and content <p>内容</p>, which the edit test expects to see echoed back.
        Site.Execute("INSERT INTO webpage_pro(classid1, classid2, proname, projiage, pro_pic, miaoshu, Content, hot, ordername, userid, tuijian, shenghe, shiping) VALUES ("
            + c1 + ", " + c2 + ", '" + name + "', " + price + ", '/upfile/pro/a.gif', '" + miaoshu + "', '<p>内容</p>', 0, 0, 0, 0, 1, 0)");
        // Looks the row up by name, so callers must pass a unique name.
        return Id("SELECT max(id) FROM webpage_pro WHERE proname = '" + name + "'");
    }

    // 添加产品表单：大类、浏览器填入的小类、名称、价格、内容，外加图片
    static Answer PostProduct(int parent, int child, string name, string price, string content, string file, byte[] bytes)
    {
        Site.Get(Add);
        // Always posts shenghe as on and the same description, so only the arguments vary between
        // the refusal cases.
        return Site.Upload(Add, "", "FileUpload1", file, bytes, "dListParent", parent.ToString(), "dListChild", child.ToString(),
            "proname", name, "projiage", price, "miaoshu", "描述", "Content", content, "shenghe", "on", "Button1", "添加产品");
    }

    /// <summary>
    /// Number of product rows with exactly this name; it shows whether a refused post left nothing
    /// behind.
    /// </summary>
    static int Count(string name) { return Id("SELECT count(*) FROM webpage_pro WHERE proname = '" + name + "'"); }

    [Test]
    public void ProductCategoriesAddSubRenameAndDelete()
    {
        Site.Login();
        string top = Uniq("大类"), sub = Uniq("小类"), renamed = Uniq("改名");
        // Admin pages begin with the Expired notice before their own markup.
        StringAssert.StartsWith(SiteTests.Expired, Site.Get(Tree).Text);
        Answer a = Site.Post(Tree, "", "classname1", top, "Button1", "添加");
        StringAssert.Contains("alert('添加成功！');window.location.href='addproclass.aspx';</script>", a.Text);
        int topId = ClassId(top);
        // A class added on the tree page becomes a top class, with classid1 0.
        Assert.AreEqual(0, Id("SELECT classid1 FROM webpage_proclass WHERE id = " + topId));

        StringAssert.Contains("添加成功", AddChild(topId, sub).Text);
        int subId = ClassId(sub);
        // A class added through editproclass is linked to its parent through classid1.
        Assert.AreEqual(topId, Id("SELECT classid1 FROM webpage_proclass WHERE id = " + subId));
        a = Site.Get(Tree);
        // The tree links top classes to the list by classid1 and child classes by classid2.
        StringAssert.Contains("prolist.aspx?classid1=" + topId + "'>" + top, a.Text);
        StringAssert.Contains("prolist.aspx?classid2=" + subId + "'>" + sub, a.Text);

        // The edit and delete links carry the class name in e, URL-escaped, next to the id.
        string q = "ation=edit&id=" + subId + "&e=" + Uri.EscapeDataString(sub);
        StringAssert.Contains("value=\"" + sub + "\"", Site.Get(Cls, q).Text);
        StringAssert.Contains("修改成功", Site.Post(Cls, q, "classname1", renamed, "OK1", "确定").Text);
        Assert.AreEqual(renamed, Site.Scalar("SELECT class FROM webpage_proclass WHERE id = " + subId));

        // 有小类的大类不能删
        StringAssert.Contains("存在小分类", Site.Get(Tree, "ation=del&id=" + topId).Text);
        // The refused delete leaves the top class row in place.
        Assert.AreEqual(1, Id("SELECT count(*) FROM webpage_proclass WHERE id = " + topId));

        q = "ation=del&id=" + subId + "&e=" + Uri.EscapeDataString(renamed);
        Site.Get(Cls, q);
        StringAssert.Contains("删除成功", Site.Post(Cls, q, "OK1", "确定").Text);
        Assert.AreEqual(0, Id("SELECT count(*) FROM webpage_proclass WHERE id = " + subId));
        // Once the top class has no children left, deleting it answers with a redirect instead of
        // the refusal text.
        Assert.IsNotNull(Site.Get(Tree, "ation=del&id=" + topId).Location);
        Assert.AreEqual(0, Id("SELECT count(*) FROM webpage_proclass WHERE id = " + topId));
    }

    [Test]
    public void AddProductFillsChildListAndStoresItUnderBothCategories()
    {
        Site.Login();
        // Seeded rows, so this test does not depend on the class pages working.
        int parent = NewTop(Uniq("大类")), child = NewChild(parent, Uniq("小类"));
        string name = Uniq("产品");
        // 选大类时页面脚本取 ?parent_id= 填小类
        Answer a = Site.Get(Add, "parent_id=" + parent);
        // The parent_id answer is a short text list of id|name entries, each led by a comma. The
        // only child's name starts with 小类 because Uniq only appends to it.
        StringAssert.StartsWith("," + child + "|小类", a.Text);
        a = Site.Get(Add);
        StringAssert.StartsWith(SiteTests.Expired, a.Text);
        StringAssert.Contains("onchange=\"loadChild(this)\"", a.Text);
        // Before a parent is chosen, the page itself renders no option for the child.
        StringAssert.DoesNotContain("value=\"" + child + "\"", a.Text);

        // The child id is posted even though the server-rendered list lacks it, as the script
        // would fill it in a browser.
        a = Site.Upload(Add, "", "FileUpload1", "p.gif", Gif, "dListParent", parent.ToString(), "dListChild", child.ToString(),
            "proname", name, "projiage", "12.5", "miaoshu", "描述", "Content", "<p>好产品</p>", "shenghe", "on", "Button1", "添加产品");
        StringAssert.DoesNotContain("Exception", a.Text);
        StringAssert.Contains("alert('添加成功！')", a.Text);
        var row = Site.Query("SELECT classid1, classid2, projiage, pro_pic, Content, shenghe FROM webpage_pro WHERE proname = '" + name + "'").Rows;
        // Exactly one row proves that the upload stored the product once.
        Assert.AreEqual(1, row.Count);
        Assert.AreEqual(parent, Convert.ToInt32(row[0]["classid1"]));
        Assert.AreEqual(child, Convert.ToInt32(row[0]["classid2"]));
        // A price of 12.5 is kept as a fraction, not rounded.
        Assert.AreEqual(12.5, Convert.ToDouble(row[0]["projiage"]));
        Assert.AreEqual("<p>好产品</p>", row[0]["Content"]);
        Assert.IsTrue(Convert.ToBoolean(row[0]["shenghe"]));
        string pic = row[0]["pro_pic"].ToString();
        // The stored picture gets a numeric file name under /upfile/pro/ and keeps the .gif
        // extension of the upload.
        StringAssert.IsMatch("^/upfile/pro/[0-9]+\\.gif$", pic);
        // The saved file, found by joining Site.Copy with the stored path, holds exactly the
        // uploaded bytes.
        CollectionAssert.AreEqual(Gif, File.ReadAllBytes(Site.Copy + pic));
    }

    [Test]
    public void AddProductRefusesBadInputAndDuplicates()
    {
        Site.Login();
        string name = Uniq("产品");
        // A name of a single space counts as empty.
        StringAssert.Contains("请填写产品名称", PostProduct(1, 0, " ", "10", "x", "p.gif", Gif).Text);
        // A non-numeric price such as 十元 is refused.
        StringAssert.Contains("产品价格必须为数字", PostProduct(1, 0, name, "十元", "x", "p.gif", Gif).Text);
        StringAssert.Contains("请填写产品内容", PostProduct(1, 0, name, "10", " ", "p.gif", Gif).Text);
        // An empty file name with no bytes counts as no upload at all.
        StringAssert.Contains("您没有选择上传文件", PostProduct(1, 0, name, "10", "x", "", new byte[0]).Text);
        // The check is on the file extension: GIF bytes named p.exe are still refused.
        StringAssert.Contains("文件类型不支持", PostProduct(1, 0, name, "10", "x", "p.exe", Gif).Text);
        // None of the refused posts stored a row.
        Assert.AreEqual(0, Count(name));

        PostProduct(1, 0, name, "10", "x", "p.gif", Gif);
        // A second post with the same name and price is refused even though its content differs.
        StringAssert.Contains("产品名称和价格在数据库中已经存在", PostProduct(1, 0, name, "10", "y", "p.gif", Gif).Text);
        Assert.AreEqual(1, Count(name));
        // The same name with another price counts as a different product, giving 2 rows.
        PostProduct(1, 0, name, "11", "x", "p.gif", Gif);
        Assert.AreEqual(2, Count(name));
    }

    [Test]
    public void EditProductShowsAndSavesTheProduct()
    {
        Site.Login();
        int parent = NewTop(Uniq("大类")), child = NewChild(parent, Uniq("小类"));
        string name = Uniq("产品"), changed = Uniq("新名");
        int id = NewProduct(parent, child, name, "30", "旧描述");
        Answer a = Site.Get(Edit, "id=" + id);
        // 小类列表是产品自己大类的小类，选着产品的小类
        StringAssert.Contains("<option selected=\"selected\" value=\"" + parent + "\">", a.Text);
        StringAssert.Contains("<option selected=\"selected\" value=\"" + child + "\">", a.Text);
        StringAssert.StartsWith(SiteTests.Expired, a.Text);
        StringAssert.Contains("value=\"" + name + "\"", a.Text);
        StringAssert.Contains("value=\"30\"", a.Text);
        StringAssert.Contains("旧描述", a.Text);
        // The content is shown HTML-encoded inside the edit field.
        StringAssert.Contains("&lt;p&gt;内容&lt;/p&gt;", a.Text);
        // On this page the picture is a plain text field holding the current path, filled through
        // the picker page linked next to it.
        StringAssert.Contains("value=\"/upfile/pro/a.gif\"", a.Text);
        StringAssert.Contains("uploadfilepic.aspx?getfrom=form1&amp;getvalue=pro_pic", a.Text);

        // A new picture path is posted as text here, not uploaded, and it is stored as given.
        a = Site.Post(Edit, "id=" + id, "dListParent", parent.ToString(), "dListChild", child.ToString(), "proname", changed,
            "projiage", "31", "pro_pic", "/upfile/pro/b.gif", "miaoshu", "新描述", "Content", "<p>新内容</p>", "tuijian", "on", "Button1", "保存修改");
        StringAssert.Contains("修改成功", a.Text);
        var row = Site.Query("SELECT * FROM webpage_pro WHERE id = " + id).Rows[0];
        Assert.AreEqual(changed, row["proname"]);
        Assert.AreEqual(parent, Convert.ToInt32(row["classid1"]));
        Assert.AreEqual(child, Convert.ToInt32(row["classid2"]));
        // The price 31 is posted as a whole number, so it is read back as an int.
        Assert.AreEqual(31, Convert.ToInt32(row["projiage"]));
        Assert.AreEqual("/upfile/pro/b.gif", row["pro_pic"]);
        Assert.AreEqual("新描述", row["miaoshu"]);
        Assert.AreEqual("<p>新内容</p>", row["Content"]);
        // tuijian posted as on is saved as true.
        Assert.IsTrue(Convert.ToBoolean(row["tuijian"]));
    }

    [Test]
    public void PagesRefuseVisitorsAndUnknownProducts()
    {
        // A fresh session has no login, so each page should answer with the login alert.
        Site.Host.NewSession();
        foreach (string page in new[] { Tree, Cls, Add, Edit, List })
            StringAssert.Contains("您没有登陆或登陆已失效，请登陆！", Site.Get(page).Text, page);
        // 经 HttpRuntime 如在服务器上：提示后结束，不再跑分类表单和它的增删改
        Assert.AreEqual(SiteTests.LoginAlert, Site.Host.Run(Cls, "ation=add&id=1"));

        Site.Login();
        // A non-numeric id is refused before any lookup.
        StringAssert.Contains("非法ID", Site.Get(Edit, "id=abc").Text);
        // Opens the page for an id with no row before posting the save to it.
        Site.Get(Edit, "id=999999");
        Answer a = Site.Post(Edit, "id=999999", "dListParent", "1", "dListChild", "0", "proname", Uniq("产品"), "projiage", "1",
            "Content", "x", "Button1", "保存修改");
        StringAssert.Contains("数据库中产品不存在", a.Text);
        // Saving against a missing id must not create a row.
        Assert.AreEqual(0, Id("SELECT count(*) FROM webpage_pro WHERE id = 999999"));
    }

    [Test]
    public void ProductListFiltersFindsUpdatesAndDeletes()
    {
        Site.Login();
        int parent = NewTop(Uniq("大类")), child = NewChild(parent, Uniq("小类"));
        // Uniq("") is just the 8 hex characters, used as a marker inside names and descriptions.
        string mark = Uniq("");
        // The first product sits directly under the parent with classid2 0; the second is under
        // the child and carries the marker in its description.
        int first = NewProduct(parent, 0, "红色" + mark + "灯", "5", "节能"), second = NewProduct(parent, child, "蓝色" + mark + "扇", "7", "静音" + mark);
        // The classid1 filter lists both products, while the classid2 filter below lists only the
        // second.
        string q = "classid1=" + parent;
        Answer a = Site.Get(List, q);
        StringAssert.StartsWith(SiteTests.Expired, a.Text);
        StringAssert.Contains("editpro.aspx?id=" + first + "\"", a.Text);
        StringAssert.Contains("editpro.aspx?id=" + second + "\"", a.Text);
        a = Site.Get(List, "classid2=" + child);
        StringAssert.Contains("editpro.aspx?id=" + second + "\"", a.Text);
        StringAssert.DoesNotContain("editpro.aspx?id=" + first + "\"", a.Text);

        // With seclist 1 the keyword matches the first product's name and leaves out the second.
        a = Site.Post(List, "", "keywords", "红色" + mark, "seclist", "1", "Button1", "搜索");
        StringAssert.Contains("editpro.aspx?id=" + first + "\"", a.Text);
        StringAssert.DoesNotContain("editpro.aspx?id=" + second + "\"", a.Text);
        // With seclist 2, 音 plus the marker appears only in the second product's description, so
        // that product is found by description text.
        a = Site.Post(List, "", "keywords", "音" + mark, "seclist", "2", "Button1", "搜索");
        StringAssert.Contains("editpro.aspx?id=" + second + "\"", a.Text);
        StringAssert.DoesNotContain("editpro.aspx?id=" + first + "\"", a.Text);

        // 行 0 是编号最大的 second
        Site.Get(List, q);
        // The Edit$0 postback puts grid row 0 into edit mode, which renders editable inputs named
        // after the row.
        a = Site.Post(List, q, "__EVENTTARGET", "GridView1", "__EVENTARGUMENT", "Edit$0");
        StringAssert.Contains("name=\"GridView1$ctl02$ctl01\"", a.Text);
        // Posting the event target ctl05 of that row saves it. Only ctl01, ctl02 and ctl04 are
        // sent, and the asserts below expect price 8.5, hot 3, shenghe cleared and tuijian set, so
        // a box left out of the post reads as unchecked.
        Site.Post(List, q, "__EVENTTARGET", "GridView1$ctl02$ctl05", "GridView1$ctl02$ctl01", "8.5", "GridView1$ctl02$ctl02", "3",
            "GridView1$ctl02$ctl04", "on");
        var row = Site.Query("SELECT projiage, hot, shenghe, tuijian, proname FROM webpage_pro WHERE id = " + second).Rows[0];
        Assert.AreEqual(8.5, Convert.ToDouble(row["projiage"]));
        Assert.AreEqual(3, Convert.ToInt32(row["hot"]));
        Assert.IsFalse(Convert.ToBoolean(row["shenghe"]));
        Assert.IsTrue(Convert.ToBoolean(row["tuijian"]));
        // Saving from the grid leaves the product name unchanged.
        Assert.AreEqual("蓝色" + mark + "扇", row["proname"]);

        // Delete$0 removes the same row 0, and the returned list no longer links to it.
        a = Site.Post(List, q, "__EVENTTARGET", "GridView1", "__EVENTARGUMENT", "Delete$0");
        StringAssert.DoesNotContain("editpro.aspx?id=" + second + "\"", a.Text);
        Assert.AreEqual(0, Id("SELECT count(*) FROM webpage_pro WHERE id = " + second));
        // Only the targeted product is deleted; the first one stays.
        Assert.AreEqual(1, Id("SELECT count(*) FROM webpage_pro WHERE id = " + first));
    }
}
