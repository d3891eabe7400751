/*
 * Builds the product list page by filling HTML templates, obtained through news1.readjbxx, with
 * category and product rows read from the database. Page_Load first runs a host-name check and a
 * year/month check, and either one can end the response early. It then puts the left menu, the
 * category tree from proclass and proclass1, and one page of product tiles from listpropic into
 * the list template. listpropic reads every approved product that matches the classid1/classid2
 * query values, takes twelve rows for the requested page and adds navigation from callpage. The
 * header, the filled list template and the footer are written in a single Response.Write at the
 * end.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class product_prolist : System.Web.UI.Page
{
    /// <summary>
    /// Read from the "ConnectionString" configuration entry when the page object is created;
    /// proclass and proclass1 open their own adapters with it, while product rows go through
    /// news1.readdt1.
    /// </summary>
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    /// <summary>
    /// Shared helper instance used for templates, single-value lookups, product queries and the
    /// host and date checks.
    /// </summary>
    news news1 = new news();
    /// <summary>
    /// Holds the filled header template; it is set only in Page_Load and written together with the
    /// body and footer.
    /// </summary>
    string quangju = "";
    /// <summary>
    /// Returns the named query-string value, or an empty string when the key is absent, so callers
    /// can pass the result straight to IsNumeric.
    /// </summary>
    private string callrequset(string s)
    {
        string temp = "";

        if (Request.QueryString[s] != null)
        {
            temp = Request.QueryString[s];
        }

        return temp.ToString();
    }

    /// <summary>
    /// Returns the named cookie's value HTML-encoded by Server.HtmlEncode, or an empty string when
    /// there is no such cookie.
    /// </summary>
    private string callcookie(string s)
    {
        string temp = "";

        if (Request.Cookies[s] != null)
        {
            temp = Server.HtmlEncode(Request.Cookies[s].Value);
        }

        return temp.ToString();
    }
    /// <summary>
    /// 截取字符串
    /// </summary>
    /// <param name="value"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public string strvalue(String value, int length)
    {
        //如果字符串长度大于要截取的字符串的长度，截取该字符串


        if (value.Length > length)
        {
            //从字符串0开始截取length的字符串，赋值给新的value
            value = value.Substring(0, length);
            //加上"..."号
            value += "...";
            //返回value
            return value;
        }
        else
        {
            //返回值
            return value;
        }
    }
    /// <summary>
    /// 判断字符串是否为数字
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private static bool IsNumeric(string str)
    {
        // Accepts an optional leading minus, at least one digit, then an optional dot and more
        // digits: "12", "-3", "2.5" and "12." match, while "", " 1" and "1e3" do not.
        System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        return reg1.IsMatch(str);
    }

    /// <summary>
    /// 翻页函数
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="count"></param>
    /// <param name="page"></param>
    /// <param name="pagesize"></param>
    /// <param name="xcid"></param>
    /// <returns></returns>
    private string callpage(string filename, int count, int page, int pagesize, string xcid)
    {
        string returnstring = "";
        // Page count is the ceiling of count / pagesize: 25 rows at 12 per page gives 25 % 12 = 1,
        // so 2 + 1 = 3 pages, and 24 rows gives exactly 2. With count 0 the result is 0 and every
        // label below stays plain text. pagesize must be nonzero.
        int pagecount = 1;
        if (count % pagesize == 0)
        {
            pagecount = count / pagesize;
        }
        else
        {
            pagecount = count / pagesize + 1;
        }

        // First and previous become links only when there is more than one page and the current
        // page is past the first; otherwise they are written as bare labels so the bar keeps the
        // same four entries.
        if (pagecount > 1 && page > 1)
        {
            returnstring += "<a href=" + filename + "?page=1&" + xcid + ">首 页</a>&nbsp;&nbsp;"; ;
            returnstring += "<a href=" + filename + "?page=" + (page - 1) + "&" + xcid + ">上一页</a>&nbsp;&nbsp;";
        }
        else
        {
            returnstring += "首 页&nbsp;&nbsp;";
            returnstring += "上一页&nbsp;&nbsp;";
        }

        // Next and last are links only while page is below pagecount; on page 3 of 3, or on a page
        // number beyond the last, they fall back to plain labels.
        if (pagecount > 1 && page < pagecount)
        {
            returnstring += "<a href=" + filename + "?page=" + (page + 1) + "&" + xcid + ">下一页</a>&nbsp;&nbsp;";
            returnstring += "<a href=" + filename + "?page=" + pagecount + "&" + xcid + ">末 页</a>&nbsp;&nbsp;";
            return returnstring.ToString();
        }
        else
        {
            returnstring += "下一页&nbsp;&nbsp;";
            returnstring += "末 页&nbsp;&nbsp;";
            return returnstring.ToString();
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {

        //防止oem版本
        string getdomain = Request.ServerVariables["SERVER_NAME"].ToString();
        string getdomainame = getdomain.Substring(getdomain.IndexOf(".") + 1, getdomain.Length - getdomain.IndexOf(".") - 1);
        String[] strSeparator = new String[] { "||" };
        // The value from news1.hsting() is split on "||" and must give at least six entries,
        // because entries 0 to 5 are indexed directly; the page goes on only if the shortened host
        // equals one of them.
        String[] hostse1 = news1.hsting().Split(strSeparator, System.StringSplitOptions.None);
        if (getdomainame != hostse1[0].ToString() && getdomainame != hostse1[1].ToString() && getdomainame != hostse1[2].ToString() && getdomainame != hostse1[3].ToString() && getdomainame != hostse1[4].ToString() && getdomainame != hostse1[5].ToString())
        {
            // For any other host the page writes the content that news1.StreamGetContent returns
            // for a fixed remote address, decoded as gb2312, and Response.End stops all further
            // processing.
            Response.Write(news1.StreamGetContent("http://www.sitevendor.example/gg/index.htm", "gb2312"));
            Response.End();
        }
        // The month test is nested inside the year test, so the message appears only when the
        // current year is at least news1.yearreg() and the current month is also greater than
        // news1.yue1().
        if (DateTime.Now.Year >= news1.yearreg())
            if (DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！"); Response.End();
            }

        //读取头部文件
        string pagelist = "";
        quangju = news1.readjbxx(" - 产品信息", "product/top.html");
        pagelist = news1.readjbxx("产品信息", "product/pagelist.html");

        //绑定架构
        string class1 = news1.readdb("class", "webpage_proclass", "id=1");
        string ncid = callrequset("ncid");
        // A missing or non-numeric ncid falls back to "2", so the second breadcrumb level is
        // always looked up by a number; class1 is always the name of the category with id 1.
        if (IsNumeric(ncid) == false)
        {
            ncid = "2";
        }

        string class2 = news1.readdb("class", "webpage_proclass", "id=" + ncid + "");
        pagelist = pagelist.Replace("{$class1}", class1).ToString();
        pagelist = pagelist.Replace("{$class2}", class2).ToString();

        string leftproclass = news1.readjbxx(" - 产品信息", "product/left.html");
        // The left menu template is inserted before {$class_1} and {$listpro} are replaced, so
        // those placeholders are filled inside the menu as well as in the list template itself.
        pagelist = pagelist.Replace("{$leftall}", leftproclass);
        // proclass("0", 0) takes the top-level branch and lists categories whose classid1 is 0,
        // each one with its children from proclass1.
        pagelist = pagelist.Replace("{$class_1}", proclass("0", 0));
        // Shows twelve products per page; listpropic passes the same value to callpage as the page
        // size.
        pagelist = pagelist.Replace("{$listpro}", listpropic(12));
        //读取底部文件
        string bottom = news1.readjbxx("文章列表", "bottom.html");



        Response.Write(quangju + pagelist + bottom);
    }

    /// <summary>
    /// With classid empty or "0", selects up to 20 rows whose classid1 equals id; otherwise selects
    /// the row whose id is classid, with spaces removed, and whose classid1 is id. Rows come back
    /// in ascending id order.
    /// </summary>
    private string proclass(string classid, int id)
    {
        string sql = "";
        string classlist = "";
        string tiaojian = "";
        if (classid != "" && classid != "0")
        {
            //不是顶级类别
            tiaojian = " where id=" + classid.Replace(" ", "").Trim() + " and classid1=" + id.ToString() + "";
            sql = string.Format("select top 20 id,class,classid1,pic from webpage_proclass " + tiaojian + "  ORDER BY id ASC", "webpage_proclass");
        }
        else
        {
            //是顶级类别
            sql = string.Format("select top 20  id,class,classid1,pic from webpage_proclass where classid1=" + id.ToString() + " ORDER BY id ASC", "webpage_proclass");
        }

        SqlDataAdapter sda = new SqlDataAdapter(sql, conStr);
        DataSet ds = new DataSet();
        sda.Fill(ds, "webpage_proclass");
        DataTable dt = ds.Tables["webpage_proclass"];
        int counts = dt.Rows.Count;
        for (int i = 0; i < counts; i++)
        {
            // Each row appends a fresh copy of class_1.html and then runs the replacements over
            // the whole accumulated string; earlier rows' placeholders are already gone, so only
            // the new copy gets this row's values.
            string text1 = news1.readjbxx("", "product/class_1.html");
            classlist += text1.Replace("{$class_1_big_id}", dt.Rows[i]["id"].ToString());
            classlist = classlist.Replace("{$class_1_big_pic}", dt.Rows[i]["pic"].ToString());
            classlist = classlist.Replace("{$class_1_big}", dt.Rows[i]["class"].ToString());
            // {$list_i} gets the zero-based row position, which is 0 for the first category.
            classlist = classlist.Replace("{$list_i}", i.ToString());
            // Each category runs one more query through proclass1, so a menu of 20 top-level
            // categories costs 21 queries.
            classlist = classlist.Replace("{$class_1_2}", proclass1(dt.Rows[i]["id"].ToString()));//小分类

        }
        return classlist.ToString();
    }
    private string proclass1(string id)
    {
        string subclasslist = "";
        // Lists up to 20 direct children of the given category, meaning rows whose classid1 equals
        // it, in id order, using the same append-then-replace pattern as proclass; a category with
        // no children gives an empty string.
        string sql = string.Format("select top 20  id,class,classid1,pic from webpage_proclass where classid1=" + id.ToString() + " ORDER BY id ASC", "webpage_proclass");
        SqlDataAdapter sda = new SqlDataAdapter(sql, conStr);
        DataSet ds = new DataSet();
        sda.Fill(ds, "webpage_proclass");
        DataTable dt = ds.Tables["webpage_proclass"];
        int counts = dt.Rows.Count;
        for (int i = 0; i < counts; i++)
        {
            string text1 = news1.readjbxx("", "product/class_1_2.html");
            subclasslist += text1.Replace("{$classid1}", dt.Rows[i]["id"].ToString());
            subclasslist = subclasslist.Replace("{$pic}", dt.Rows[i]["pic"].ToString());
            subclasslist = subclasslist.Replace("{$class}", dt.Rows[i]["class"].ToString());
        }
        return subclasslist.ToString();
    }
    //产品图片列表
    private string listpropic(int pconut)
    {
        string classid2 = callrequset("classid2");
        string classid1 = callrequset("classid1");
        string classid = "";
        // Each filter is added only when its query value passes IsNumeric: classid2=5 and
        // classid1=3 give "shenghe=1 and classid2=5 and classid1=3", and with neither present
        // every row with shenghe=1 is read.
        if (IsNumeric(classid2) == false)
        {
            classid = "";
        }
        else
        {
            classid = " and classid2=" + classid2;
        }
        if (IsNumeric(classid1) == false)
        {
            classid += "";
        }
        else
        {
            classid += " and classid1=" + classid1;
        }
        // All matching rows are loaded and paging happens in memory below, so count is the total
        // used both for the slice and for the page bar.
        DataTable dt = news1.readdt1("select id,classid1,classid2,proname,proguige,projiage,pro_pic,Nkey,miaoshu,Content,Content1,hot,ordername,userid,tuijian,shenghe,titlecolor,shiping from webpage_pro where shenghe=1 " + classid + "", "webpage_pro");
        int count = dt.Rows.Count;
        int xh = 0;
        string listpic = "";
        int pagenow = 1;
        if (IsNumeric(callrequset("page")))
        {
            pagenow = Convert.ToInt32(callrequset("page"));
        }
        // A non-numeric page value leaves pagenow at 1, and zero or a negative value is raised to
        // 1.
        if (pagenow < 1) { pagenow = 1; }
        // xh is the first row index for the page and over is one past the last, capped at count:
        // page 3 with 30 rows gives xh = 24 and over = 30, which shows six rows. A page past the
        // end leaves xh at or above over, so the loop writes nothing.
        xh = pagenow * pconut - pconut;
        int over = xh + pconut;
        if (count < over)
        {
            over = count;
        }

        for (; xh < over; xh++)
        {
            // Same append-then-replace pattern as proclass; {$shuming} gets the hot column.
            string listpic0 = news1.readjbxx(" - 产品信息", "product/listpic.html");
            listpic += listpic0.Replace("{$id}", dt.Rows[xh]["id"].ToString());
            listpic = listpic.Replace("{$pic}", dt.Rows[xh]["pro_pic"].ToString());
            listpic = listpic.Replace("{$proname}", dt.Rows[xh]["proname"].ToString());
            listpic = listpic.Replace("{$projiage}", dt.Rows[xh]["projiage"].ToString());
            listpic = listpic.Replace("{$shuming}", dt.Rows[xh]["hot"].ToString());


        }
        string page1 = "";
        string showpage = "<!-- 翻页开始--><table width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\"><tr><td align=\"center\">";
        // The page bar parses the raw page value again instead of using pagenow. For page=0 or a
        // negative value the rows shown are page 1's, but curpage is not above 0, so the bar cell
        // stays empty.
        string pagestr = callrequset("page"); if (IsNumeric(pagestr) == false) { pagestr = "1"; }
        int curpage = Convert.ToInt32(pagestr);
        if (curpage > 0)
        {
            string filename = "prolist.aspx";
            int counts = dt.Rows.Count;
            int page = curpage;
            int pagesize = pconut;
            // Passes the pic, classid1 and classid2 query values URL-encoded, so a page link keeps
            // the same filters; absent values become empty parameters.
            string xcid = "&pic=" + HttpUtility.UrlEncode(callrequset("pic")) + "&classid1=" + HttpUtility.UrlEncode(classid1) + "&classid2=" + HttpUtility.UrlEncode(classid2);
            page1 = callpage(filename, counts, page, pagesize, xcid);
        }
        // Wraps the navigation in a centred one-cell table placed after the product tiles.
        page1 = showpage + page1 + "</td></tr></table>\n<!-- 翻页结束-->";
        return listpic.ToString() + page1;
    }
}
