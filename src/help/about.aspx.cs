/*
 * Public page that renders one help_1 article chosen by the bs query value and writes the whole
 * page with Response.Write. After the same host and date checks as the admin pages, bs is mapped
 * to a fixed biaoshi value and the first matching row is fetched. The help/top.html,
 * help/viewshow.html and help/left.html templates are then filled through news.readjbxx, and
 * aboutlist supplies the side list. bottom.html is always appended, so when no row matches only
 * the footer is written.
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
public partial class help_about : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
    /// <summary>
    /// Holds the rendered header. It stays "" when no help_1 row matches.
    /// </summary>
    string quangju = ""; //头部和左侧
    protected void Page_Load(object sender, EventArgs e)
    {
        string remoteurl = Request.ServerVariables["SERVER_NAME"].ToString();
        // The host minus its first label must equal one of the first six hsting entries; otherwise
        // the fetched remote page replaces this one.
        string domainname = remoteurl.Substring(remoteurl.IndexOf(".") + 1, remoteurl.Length - remoteurl.IndexOf(".") - 1);
        string[] sjdinterestgroup1 = { "||" };
        string[] ddjjdkgdjjm1 = news1.hsting().Split(sjdinterestgroup1, StringSplitOptions.None);
        if (domainname != ddjjdkgdjjm1[0].ToString() && domainname != ddjjdkgdjjm1[1].ToString() && domainname != ddjjdkgdjjm1[2].ToString() && domainname != ddjjdkgdjjm1[3].ToString() && domainname != ddjjdkgdjjm1[4].ToString() && domainname != ddjjdkgdjjm1[5].ToString())
        {
            Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
            Response.End();
        }

        // Ends the response once the year is at least yearreg() and the month is above yue1().
        if (System.DateTime.Now.Year >= news1.yearreg())
        {
            if (System.DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }


        string bs = ""; //访问类型
        bs = callrequset("bs");
        string classlist = "";
        // Any bs other than 2, 3 or 4, including a missing one, falls back to "about", the same as
        // bs=1. Only these fixed strings are placed into the query.
        string tiaojian1 = "about"; //类型
        if (bs == "1")
        {
            tiaojian1 = "about";
        }
        if (bs == "2")
        {
            tiaojian1 = "lxwm";
        }
        if (bs == "3")
        {
            tiaojian1 = "khfw";
        }
        if (bs == "4")
        {
            tiaojian1 = "gsjj";
        }
        System.Data.DataTable dt = news1.readdt1("select top 1  * from help_1 where 1=1 and biaoshi='" + tiaojian1 + "' ", "help_1");
        int dtcount = dt.Rows.Count;
        if (dtcount > 0)
        {
            // Each readjbxx call reloads the setting table and a template file. The header title
            // gets a " - " prefix, giving for example "Site - About" in {$title}, while the body
            // templates get the bare title.
            quangju = news1.readjbxx(" - " + dt.Rows[0]["title1"].ToString(), "help/top.html");
            classlist = news1.readjbxx(dt.Rows[0]["title1"].ToString(), "help/viewshow.html");
            // {$leftall} is replaced before the later Replace calls. Any {$class_1}, {$atitle},
            // {$aconcent} or {$adate} placeholders inside left.html are therefore filled too.
            classlist = classlist.Replace("{$leftall}", news1.readjbxx(dt.Rows[0]["title1"].ToString(), "help/left.html"));
            //分类二级栏目下文章列表
            classlist = classlist.Replace("{$class_1}", aboutlist());

            classlist = classlist.Replace("{$atitle}", dt.Rows[0]["title1"].ToString());
            classlist = classlist.Replace("{$aconcent}", dt.Rows[0]["nr"].ToString());
            classlist = classlist.Replace("{$adate}", dt.Rows[0]["date1"].ToString());
        }

        // The footer is written even when no article matched.
        string content2 = news1.readjbxx("文章列表", "bottom.html");
        Response.Write(quangju + classlist + content2);
    }
    private string callrequset(string s)
    {
        string temp;
        temp = "";
        if (Request.QueryString[s] != null)
        {
            temp = Request.QueryString[s];
        }
        return temp.ToString();
    }
    private string callcookie(string s)
    {
        string temp;
        temp = "";
        if (Request.Cookies[s] != null)
        {
            temp = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return temp.ToString();
    }
    //取字符长度
    public string strvalue(string value, int length)
    {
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
    //判断是否为数字
    private static bool IsNumeric(string str)
    {
        //定义正则表达式
        System.Text.RegularExpressions.Regex reg1 =
        new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        //通过IsMatch方法进行判断
        return reg1.IsMatch(str);
    }
    //分页
    private string callpage(string filename, int count, int page, int pagesize, string xcid)
    {
        // The page count is count divided by pagesize, rounded up; for example, 45 items at 20 per
        // page give 3 pages. First and Prev are links only when page > 1, and Next and Last only
        // when page < pagecount; otherwise they are plain text. A pagesize of 0 throws
        // DivideByZeroException.
        string temp = "";
        int pagecount = 1;
        if (count % pagesize == 0)
        {
            pagecount = count / pagesize;
        }
        else
        {
            pagecount = count / pagesize + 1;
        }
        if (pagecount > 1 && page > 1)
        {
            // Each link repeats xcid after the page number, giving for example "?xcid=7&page=1&7".
            temp = temp + "<a href=" + filename + "?xcid=" + xcid + "&page=1&" + xcid + ">首 页</a>&nbsp;&nbsp;";
            temp = temp + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page - 1) + "&" + xcid + ">上一页</a>&nbsp;&nbsp;";
        }
        else
        {
            temp = temp + "首 页&nbsp;&nbsp;";
            temp = temp + "上一页&nbsp;&nbsp;";
        }
        if (pagecount > 1 && page < pagecount)
        {
            temp = temp + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page + 1) + "&" + xcid + ">下一页</a>&nbsp;&nbsp;";
            temp = temp + "<a href=" + filename + "?xcid=" + xcid + "&page=" + pagecount + "&" + xcid + ">末 页</a>&nbsp;&nbsp;";
        }
        else
        {
            temp = temp + "下一页&nbsp;&nbsp;";
            temp = temp + "末 页&nbsp;&nbsp;";
        }

        return temp.ToString();
    }
    private string aboutlist()
    {
        //*排列出本版面下文章*/
        string temp = "";
        // Lists up to 20 help_1 rows with lei=0, newest id first, rendering help/class_1.html once
        // for each row.
        string sql3 = string.Format("select top 20 id,title1,nr from help_1 where lei=0 ORDER BY id DESC");
        System.Data.SqlClient.SqlDataAdapter sda3 = new System.Data.SqlClient.SqlDataAdapter(sql3, conStr);
        System.Data.DataSet ds3 = new DataSet();
        sda3.Fill(ds3, "help_1"); //本站栏目
        System.Data.DataTable dt3 = ds3.Tables["help_1"];
        int dtcount3 = dt3.Rows.Count;
        for (int j = 0; j < dtcount3; j++)
        {
            // readjbxx reads the template again for every row. {$classlist} is replaced across all
            // the text built so far. Earlier items have already had theirs replaced, so each title
            // lands in its own item unless a title itself contains {$classlist}.
            string strhz3 = news1.readjbxx("", "help/class_1.html");
            temp += strhz3.Replace("{$id}", dt3.Rows[j]["id"].ToString());
            temp = temp.Replace("{$classlist}", dt3.Rows[j]["title1"].ToString());
        }
        return temp.ToString();
    }

}
