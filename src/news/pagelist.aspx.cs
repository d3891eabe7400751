/*
 * Renders the public article list by filling placeholders in template HTML. Page_Load first
 * compares the host name after its first dot with six entries from news1.hsting(). On no match it
 * writes content fetched through news1.StreamGetContent and ends, and it also ends with an upgrade
 * notice once the date passes values from news1. It then loads the header and list templates,
 * looks up the major and parent column names and builds the column menu with newlist1. Next it
 * queries approved articles filtered by classid and bigid, renders one page of 20 through a
 * picture or text item template and appends pager links from callpage. The pic query value chooses
 * both the item template and which placeholder receives the list, and header, body and footer go
 * out in one write.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.IO;  //引用了StreamReader和StreamWriter的命名空间

public partial class news_pagelist : System.Web.UI.Page
{ /// <summary>
    /// 获取当前URL的参数
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    private string callrequset(string s)
    {
        string str;
        str = "";

        // Missing keys give "", so callers compare and concatenate without null checks.
        if (Request.QueryString[s] != null)
        {
            str = Request.QueryString[s];
        }
        return str.ToString();
    }
    private string callcookie(string s)
    {
        string str;
        str = "";
        if (Request.Cookies[s] != null)
        {
            // Gives the HTML-encoded cookie value, or "" when the cookie is absent.
            str = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return str.ToString();
    }
    public string strvalue(String value, int length)    //截取字符串
    {
        // strvalue("abcdef", 3) gives "abc..."; values no longer than length are returned as they
        // are.
        if (value.Length > length)
        {
            value = value.Substring(0, length);
            value += "...";
            return value;
        }
        else
        {
            return value;
        }
    }
    private static bool IsNumeric(string str)
    {
        // Matches "12", "-3" and "4.5" but not "", ".5" or "1e3".
        Regex reg1 = new Regex(@"^[-]?\d+[.]?\d*$");
        return reg1.IsMatch(str);
    }
    /// <summary>
    /// Builds first/previous/next/last pager text, adding xcid after "&amp;" as extra query
    /// parameters. pagecount is count divided by pagesize, rounded up: 45 rows at 20 per page gives
    /// 45%20=5, so 2+1=3 pages.
    /// </summary>
    private string callpage(string filename, int count, int page, int pagesize, string xcid)
    {
        string str;
        str = "";
        int pagecount;
        //判断页数，共有多少页
        pagecount = 1;
        if (count % pagesize == 0)
        {
            pagecount = count / pagesize;
        }
        else
        {
            pagecount = (count / pagesize) + 1;
        }
        // Backward links appear only with more than one page and a page past the first; otherwise
        // both labels are plain text, and a count of 0 gives pagecount 0 with all four labels
        // plain.
        if (pagecount > 1 && page > 1)
        {
            str = str + "<a href=" + filename + "?page=1&" + xcid + ">首 页</a>&nbsp;&nbsp;";
            str = str + "<a href=" + filename + "?page=" + (page - 1) + "&" + xcid + ">上一页</a>&nbsp;&nbsp;";
        }
        else
        {
            str = str + "首 页&nbsp;&nbsp;";
            str = str + "上一页&nbsp;&nbsp;";
        }
        // Forward links need page below pagecount, so on page 3 of 3, or a page past the end such
        // as 5 of 3, next and last are plain text.
        if (pagecount > 1 && page < pagecount)
        {
            str = str + "<a href=" + filename + "?page=" + (page + 1) + "&" + xcid + ">下一页</a>&nbsp;&nbsp;";
            str = str + "<a href=" + filename + "?page=" + pagecount + "&" + xcid + ">末 页</a>&nbsp;&nbsp;";
        }
        else
        {
            str = str + "下一页&nbsp;&nbsp;";
            str = str + "末 页&nbsp;&nbsp;";
        }
        return str.ToString();


    }

    protected void Page_Load(object sender, EventArgs e)
    {
        String domainurl = Request.ServerVariables["SERVER_NAME"].ToString();
        String domainy = domainurl.Substring(domainurl.IndexOf(".") + 1, domainurl.Length - domainurl.IndexOf(".") - 1);
        String[] words1 = {"||"};
        string[] mzzz;
        // The "||"-separated list must hold at least six entries, or indexing mzzz[5] throws.
        mzzz = (news1.hsting()).Split(words1, StringSplitOptions.None);
        if (domainy != mzzz[0].ToString() && domainy != mzzz[1].ToString() && domainy != mzzz[2].ToString() && domainy != mzzz[3].ToString() && domainy != mzzz[4].ToString() && domainy != mzzz[5].ToString())
        {


            // An unmatched host gets the text returned by news1.StreamGetContent, read as gb2312,
            // and nothing else.
            Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));

            Response.End();
        }
        // The month test runs only when the year test holds: with yue1() at 6, July to December of
        // any year at or past yearreg() stop the page, while January to June pass.
        if (DateTime.Now.Year >= news1.yearreg())
        {
            if (DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }


        string lblstr;
        lblstr = "";

        string bigid;
        // bigid falls back to "1" when missing or non-numeric; it selects the major column, the
        // menu's parent and the classid0 filter.
        bigid = callrequset("bigid");
        if (IsNumeric(bigid) == false)
        {
            bigid = "1";
        }

        // quangju starts as the header template; the list body template goes into lblstr.
        quangju = news1.readjbxx(" - 文章列表", "top.html");
        lblstr = news1.readjbxx("文章列表", "pagelist.html");


        //当前大栏目名字 
        string class1;
        class1 = news1.readdb("class", "new_class", "id=" + bigid);

        //当前栏目的父ID
        string zlbid;
        // The parent column id falls back to "3".
        zlbid = callrequset("ncid");
        if (IsNumeric(zlbid) == false)
        {
            zlbid = "3";
        }
        //当前栏目的父ID名字
        string zlbname;
        zlbname = news1.readdb("class", "new_class", "id=" + zlbid.ToString());

        lblstr = lblstr.Replace("{$class1}", class1).ToString();
        lblstr = lblstr.Replace("{$class2}", zlbname).ToString();
        // "0" makes newlist1 list every column whose class1 equals bigid.
        lblstr = lblstr.Replace("{$newlist}", newlist1("0", bigid)).ToString();
        lblstr = lblstr.Replace("{$bigid}", bigid).ToString();
        lblstr = lblstr.Replace("{$pic}", HttpUtility.UrlEncode(callrequset("pic"))).ToString();






        //开始判断文章有没有图片
        string wzpd;
        wzpd = "";
        // pic "0" picks newspiclist.html; any other value, including a missing one, picks
        // newstextlist.html.
        if (callrequset("pic") == "0")
        {
            wzpd = "newspiclist.html";
        }
        else
        {
            wzpd = "newstextlist.html";
        }
        //判断完成
        string newslist1;
        newslist1 = news1.readjbxx(" - 文章列表", wzpd);
        //开始调用文章列表页面
        string xcid;
        xcid = callrequset("classid");
        string sql1;
        sql1 = "";
        if (news1.IsNumeric(xcid) == false)
        {
            sql1 = "";
        }
        else
        {
            sql1 = " and classid=" + xcid;
        }
        // A bigid failing news1.IsNumeric clears sql1, dropping the classid filter as well;
        // otherwise classid=7 and bigid=2 give " and classid=7 and classid0=2".
        if (news1.IsNumeric(bigid) == false)
        {
            sql1 = "";
        }
        else
        {
            sql1 = sql1 + " and classid0=" + bigid;
        }

        // Every matching row is loaded, and paging is done in memory over ds.Rows.
        DataTable ds = news1.readdt1("select  * from article where 1=1 and shenghe=1 " + sql1, "article");
        //读取总记录数

        int sumcount;
        sumcount = ds.Rows.Count;

        int xh;
        xh = 0;

        string strlist1;
        strlist1 = "";


        //开始显示信息
        int pagenow;
        pagenow = 1;
        // A missing or non-numeric page stays 1, and values below 1 are raised to 1.
        if (IsNumeric(callrequset("page")))
        {
            pagenow = Convert.ToInt32(callrequset("page"));

        }
        if (pagenow < 1)
        {
            pagenow = 1;
        }
        //定义每页的代码 
        int pagesize;
        pagesize = 20;
        // Page 3 gives start index 40 and end 60, capped at sumcount, so 45 rows show indexes 40
        // to 44; a page past the end leaves xh at or above lastcount and shows no items.
        xh = ((pagenow * pagesize) - pagesize);

        int lastcount;
        lastcount = xh + pagesize;
        if (sumcount < lastcount)
        {
            lastcount = sumcount;
        }
        while (xh < lastcount)
        {

            string wzhtml;
            wzhtml = newslist1;

            wzhtml = wzhtml.Replace("{$newsid}", ds.Rows[xh]["id"].ToString());
            wzhtml = wzhtml.Replace("{$newspic}", ds.Rows[xh]["pic"].ToString());
            wzhtml = wzhtml.Replace("{$newstitle}", ds.Rows[xh]["titlenew"].ToString());
            wzhtml = wzhtml.Replace("{$newsdate}", ds.Rows[xh]["date1"].ToString());
            // The body text is cut to 100 characters plus "...".
            wzhtml = wzhtml.Replace("{$newsconcent}", strvalue(ds.Rows[xh]["nr"].ToString(), 100));
            strlist1 = strlist1 + wzhtml.ToString();



            xh++;
            //执行完成一轮循环


        }


        //判断文章列表页面的分页输出
        string lasthtml;
        lasthtml = "";
        string pagestr;
        pagestr = callrequset("page");
        // The page value is parsed again without the raise to 1, so page 0 or a negative page
        // shows the first page of items but no pager row.
        if (IsNumeric(pagestr) == false)
        {
            pagestr = "1";
        }
        int curpage;
        curpage = Convert.ToInt32(pagestr);
        if (curpage > 0)
        {
            // The pager links carry pic, bigid, classid and ncid, so following them keeps the same
            // filters.
            lasthtml = "<tr><td></td><td>" + callpage("pagelist.aspx", ds.Rows.Count, curpage, pagesize, "pic=" + HttpUtility.UrlEncode(callrequset("pic")) + "&bigid=" + bigid + "&classid=" + HttpUtility.UrlEncode(xcid) + "&ncid=" + zlbid) + "</td></tr>";



        }
        // pic "0" puts the list into {$listnewt}; any other value puts it into {$listnewp}, and
        // the unused placeholder is blanked.
        if (callrequset("pic") == "0")
        {


            lblstr = lblstr.Replace("{$listnewp}", "");
            lblstr = lblstr.Replace("{$listnewt}", strlist1 + lasthtml);
        }
        else
        {
            lblstr = lblstr.Replace("{$listnewp}", strlist1 + lasthtml);
            lblstr = lblstr.Replace("{$listnewt}", "");
        }


        string bottomhtml;
        bottomhtml = news1.readjbxx("文章列表", "bottom.html");

        quangju = quangju + lblstr + bottomhtml;
        Response.Write(quangju + "<br>");
        quangju = null;
    }
    /// <summary>
    /// Builds the column menu as LI items for up to 20 new_class rows. A classid of "" or "0" lists
    /// all rows whose class1 equals id; any other value narrows to the one row that also has that
    /// id.
    /// </summary>
    private string newlist1(string classid, string id)
    {

        string bigid;
        // bigid is read again from the query string for the menu links, defaulting to "1" like
        // Page_Load.
        bigid = callrequset("bigid");
        if (IsNumeric(bigid) == false)
        {
            bigid = "1";
        }
        //获取大栏目的ID
        string strsql;
        strsql = "";
        if (classid != "" && classid != "0")
        {
            string tiaojian;
            tiaojian = " where id=" + classid.Replace(" ", "").Trim() + " and class1=" + id.ToString();
            strsql = string.Format(@"select top 20 id,class,class1,pic from new_class " + tiaojian.ToString() + "  ORDER BY id ASC");
        }
        else
        {
            strsql = string.Format(@"select top 20  id,class,class1,pic from new_class where class1=" + id.ToString() + " ORDER BY id ASC");



        }

        SqlDataAdapter sda = new SqlDataAdapter(strsql, conStr);
        DataSet ds = new DataSet();
        sda.Fill(ds, "new_class");
        DataTable dt = ds.Tables["new_class"];


        //读取总记录数

        int sumcount;
        sumcount = dt.Rows.Count;

        int xh;
        xh = 0;

        string strlist1;
        strlist1 = "";


        //开始显示信息
        int pagenow;
        pagenow = 1;
        //定义每页的代码
        int pagesize;
        pagesize = 20;
        // pagenow is fixed at 1, so the loop covers rows 0 to min(20, row count) − 1, matching the
        // "top 20" in the query.
        xh = ((pagenow * pagesize) - pagesize);
        int lastcount;
        lastcount = xh + pagesize;
        if (sumcount < lastcount)
        {
            lastcount = sumcount;
        }

        while (xh < lastcount)
        {

            //开始加载另一个class子类的标题函数

            System.Text.StringBuilder wzhtml1 = new System.Text.StringBuilder("");
            wzhtml1.Append("<LI class=lanmu_nav_menu_list id=Nav_menulist_" + dt.Rows[xh]["id"].ToString() + ">");
            // Each link sets both classid and ncid to the row's id, so a clicked column becomes
            // both the article filter and the shown parent name.
            wzhtml1.Append(" <A class=lanmu_nav_menu_href href=\"pagelist.aspx?classid=" + dt.Rows[xh]["id"].ToString() +
                "&pic=" + dt.Rows[xh]["pic"].ToString() +
                "&ncid=" + dt.Rows[xh]["id"].ToString() + "&bigid=" + bigid + "\" target=_self>" +
                dt.Rows[xh]["class"].ToString() +
                "</a>");


            wzhtml1.Append(" <UL id=Nav_submenu_" + dt.Rows[xh]["id"].ToString() + " style=\"DISPLAY: none\"></UL>");

            strlist1 = strlist1 + wzhtml1.ToString();

            xh++;

        }

        return strlist1.ToString();
    }

    /// <summary>
    /// Used by newlist1 for its own SqlDataAdapter query.
    /// </summary>
    string conStr = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
    /// <summary>
    /// Holds the header, then the whole page; it is set to null after the write.
    /// </summary>
    string quangju = "";
}
