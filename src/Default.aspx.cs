/*
 * Builds the home page by filling HTML templates from news1.readjbxx with database rows and
 * writing them out as one response. Page_Load first runs the host and date checks, which can end
 * the response early. It then loads the header, body and footer templates and replaces {$...}
 * placeholders with the left menu, a company introduction, a news block and two product strips.
 * newslistpic fills the news template and pulls two lists from the same host over HTTP. The two
 * StreamGetContent methods share FormatString and CheckURL, and both return an empty string on
 * failure, so a missing fragment leaves the rest of the page intact.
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
using System.Text;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
public partial class _Default : System.Web.UI.Page 
{
    /// <summary>
    /// Read when the page object is created. If the "ConnectionString" entry is absent, the indexer
    /// yields null and ToString throws.
    /// </summary>
    private string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();

    /*新闻类*/
    news news1 = new news();
    /*全局公用部分*/
    string quangju = "";

 

    #region 参数传递
    /*--------querystring传递参数-----*/
    private string callrequset(string s)
    {
        string callstring = "";
        // A missing key yields "" rather than null, so callers can compare or concatenate
        // directly.
        if (Request.QueryString[s] !=null)
        {
            callstring =Request.QueryString[s];
        }
        return callstring.ToString();
    }
    /*--------Cookies传递参数-----*/
    private string callcookie(string s)
    {
        string callstring = "";
        if (Request.Cookies[s] !=null)
        {
            // Cookie values are HTML-encoded before use; query-string values from callrequset are
            // not.
            callstring =Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return callstring.ToString();
    }
    #endregion
    /*字符串截取*/
    public string strvalue(string value, int length)
    {
        // Cuts to length characters and then appends "...", so the result can be three characters
        // longer than length: a 360-character text with length 350 becomes 353 characters. A null
        // value throws.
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
    /*自定义过程名:IsNumeric()
     *主要功能:检测该字符串是否为数字字符串 
    */
    private static bool IsNumeric(string str)
    {
        // Accepts an optional minus, digits, an optional single dot and more digits: "12", "-3.5"
        // and "7." match, while ".5", "+1", "1e3" and "" do not.
        Regex objNotNaturalPattern = new Regex("^[-]?\\d+[.]?\\d*$");
        return objNotNaturalPattern.IsMatch(str);
    }

    /*分页过程名:callpage()
    *主要功能:返回页码
   */
    private string callpage(string filename, int count, int page, int pagesize,string xcid)
    {
        string message = "";

        #region 取得总页码数

        int i = 1;

        // The page count is rounded up: count 25 with pagesize 10 gives 3 pages, count 20 gives 2,
        // and count 0 gives 0, which leaves all four labels as plain text. A pagesize of 0 throws
        // DivideByZeroException.
        if (count % pagesize == 0)
        {
            i = count / pagesize;
        }
        else
        {
            i = count / pagesize + 1;
        }

        #endregion

        // First and previous links appear only when there is more than one page and the current
        // page is past page 1.
        if (i > 1 && page > 1)
        {
            // xcid appears both as the xcid value and again as a bare segment at the end: filename
            // "list.aspx", xcid "3" and page 2 give "list.aspx?xcid=3&page=1&3". The href is
            // unquoted.
            message = message + "<a href=" + filename + "?xcid=" + xcid + "&page=1&"+xcid+">首 页</a>&nbsp;&nbsp;";
            message = message + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page - 1) + "&"+xcid+">上一页</a>&nbsp;&nbsp;";
        }
        else
        {
            message = message + "首 页&nbsp;&nbsp;";
            message = message + "上一页&nbsp;&nbsp;";
        }

        // Next and last links appear while page is below the total page count i.
        if (i > 1 && page < i)
        {
            message = message + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page + 1) + "&"+xcid+">下一页</a>&nbsp;&nbsp;";
            message = message + "<a href=" + filename + "?xcid=" + xcid + "&page=" + i + "&"+xcid+">末 页</a>&nbsp;&nbsp;";
        }
        else
        {
            message = message + "下一页&nbsp;&nbsp;";
            message = message + "末 页&nbsp;&nbsp;";
        }


        return message.ToString();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
       
        //域名权限控制
        string adress = Request.ServerVariables["SERVER_NAME"].ToString();
        string adressarg = adress.Substring(adress.IndexOf(".") + 1, (adress.Length - adress.IndexOf(".") - 1));
        string[] substr = new string[] { "||" };
        // news1.hsting() is split on "||" and the host suffix is compared with the first six
        // entries. Fewer than six entries throws IndexOutOfRangeException. No match ends the
        // response with nothing written.
        substr = news1.hsting().Split(substr, StringSplitOptions.None);
        if (adressarg != substr[0].ToString() && adressarg != substr[1].ToString() && adressarg != substr[2].ToString()
            && adressarg != substr[3].ToString() && adressarg != substr[4].ToString() && adressarg != substr[5].ToString())
        {
            Response.End();
        }
        // Once the current year reaches yearreg(), any month after yue1() stops the page with a
        // message. With yue1() returning 6, months 7 to 12 stop and months 1 to 6 pass.
        if (System.DateTime.Now.Year >= news1.yearreg())
        {
            if (System.DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }
        
        quangju = news1.readjbxx(" - 首页", "indextop.html");



        string indexbody = news1.readjbxx(" - 首页", "indexbody.html"); ;
        string indexbottom = news1.readjbxx("文章显示", "bottom.html"); ;


        /*左侧菜单栏目css操作开始*/
        string leftcssstr = news1.readjbxx(" - 产品信息", "left.html");
        // The menu template gets huandengpian(1) at {$lefts1} before being placed into the body at
        // {$leftall}.
        leftcssstr = leftcssstr.Replace("{$lefts1}", news1.huandengpian(1));
        indexbody = indexbody.Replace("{$leftall}", leftcssstr);
        /*左侧菜单栏目css操作结束*/

        string classid = "4";
        string biaoshi = "gsjj";
        // Loads the one help_1 row tagged "gsjj". Everything inside the following block depends on
        // that row, so with no row the intro, news and product placeholders stay as literal text
        // in the output.
        DataTable helpdt = news1.readdt1("select top 1  * from help_1 where 1=1 and biaoshi='" + biaoshi + "' ", "help_1");
        int rowscount = helpdt.Rows.Count;
        if (rowscount > 0)
        {
            string contents = news1.StripHTML(helpdt.Rows[0]["jianjie"].ToString());
            indexbody = indexbody.Replace("{$atitle}", helpdt.Rows[0]["title1"].ToString());
            indexbody = indexbody.Replace("{$zidingyi}", helpdt.Rows[0]["pic"].ToString());
            // The introduction has its HTML stripped and is cut to 350 characters.
            indexbody = indexbody.Replace("{$connect1}", strvalue(contents, 350));

            indexbody = indexbody.Replace("{$indexmokuai2}", newslistpic(classid, 1));
            string picindex = news1.readjbxx("文章显示", "picindex.html"); ;
            indexbody = indexbody.Replace("{$promokuai}", picindex);

        // Fetches the ten newest products whose pro_pic value is longer than five characters,
        // highest id first.
        string sqlStr = string.Format("select top 10 id,proname,pro_pic from webpage_pro where len(pro_pic)>5  ORDER BY id DESC");

        SqlDataAdapter sda = new SqlDataAdapter(sqlStr, conStr);

        DataSet ds = new DataSet();

        sda.Fill(ds, "webpage_pro");

        DataTable dt = ds.Tables["webpage_pro"];

        int a = dt.Rows.Count;
        String str = ""; string strbig = "";
        // Builds two parallel rows of table cells, one with images and one with names, both
        // linking to viewpro.aspx by id. The i-th image cell and the i-th name cell therefore
        // describe the same product.
        for (int i = 0; i < a; i++)
        {
            
               str = str + "<td><a href=\"/product/viewpro.aspx?id=" + dt.Rows[i]["id"].ToString() + "\" target=\"_blank\"><img src=\"" + dt.Rows[i]["pro_pic"].ToString() + "\" width=\"114\" height=\"122\" border=\"0\"> </a> </td>";
             strbig = strbig + "<td><a href=\"/product/viewpro.aspx?id=" + dt.Rows[i]["id"].ToString() + "\" target=\"_blank\">" + dt.Rows[i]["proname"].ToString() + " </a></td>";
            }

        indexbody = indexbody.Replace("{$pic}", str);
        indexbody = indexbody.Replace("{$proname}", strbig);

        
        }
        // The output order is header, body, remotely fetched fragment, then footer. The fragment
        // is "" when the fetch fails.
        Response.Write(quangju+indexbody+StreamGetContent("http://www.vendor.example/gg/webpage.asp")+indexbottom);
    }
    /*
     *作用:新闻列表图文
     *classid 栏目
     * pic=0 全部  pic=1 带有图片的              
    */
    private string newslistpic(string classid, int pic)
    {

        string newsstr = "";

        newsstr = news1.readjbxx(" - 首页", "indexmokuai2.html"); ;

        // pic 0 filters by category only, and pic 1 also requires a pic value longer than five
        // characters. The resulting text is appended after "shenghe=1".
        if (pic == 0)
        {
            classid = " and classid=" + classid;
        }

        if (pic == 1)
        {
            classid = " and classid=" + classid + " and len(pic)>5 ";
        }

        //新闻
        DataTable dt = news1.readdt1("select top 1 id,classid,classid0,titlenew,nr,pic,shenghe,Nkey from article where shenghe=1 " + classid, "article");
        int dtcount = dt.Rows.Count;
        //只显示一页
        if (dtcount > 0)
        {
            // The title is cut to 18 characters, and the body is HTML-stripped and cut to 90.
            newsstr = newsstr.Replace("{$atitle2}", strvalue(dt.Rows[0]["titlenew"].ToString(), 18));
            newsstr = newsstr.Replace("{$zidingyi2}", dt.Rows[0]["pic"].ToString());
            newsstr = newsstr.Replace("{$id}", dt.Rows[0]["id"].ToString());
            newsstr = newsstr.Replace("{$connect2}", strvalue(news1.StripHTML(dt.Rows[0]["nr"].ToString()), 90));
        }

        // Both lists come from the current host: category 4 with 6 items and category 5 with 11
        // items, each title capped at 28 characters. The colour "#000033" is URL-encoded as
        // "%23000033". These run even when no article row was found.
        newsstr = newsstr.Replace("{$newlist2}", StreamGetContentutf8("http://" + System.Web.HttpContext.Current.Request.Url.Host + "/js/topnew_index.aspx?id=4&topnum=6&len=28&bg_pic=&ltext=▲&color=true&titlecolor=" + HttpUtility.UrlEncode("#000033")));
        newsstr = newsstr.Replace("{$newlist3}", StreamGetContentutf8("http://" + System.Web.HttpContext.Current.Request.Url.Host + "/js/topnew_index.aspx?id=5&topnum=11&len=28&bg_pic=&ltext=▲&color=true&titlecolor=" + HttpUtility.UrlEncode("#000033")));
        return newsstr;
    }
    /// <summary>
    /// 获取指定URL的值（utf-8）
    /// </summary>
    /// <param name="strUrl">URL地址 http形式</param>
    /// <returns></returns>
    public string StreamGetContentutf8(string strUrl)
    {
        strUrl = FormatString(strUrl); //判断http是否存在
        if (CheckURL(strUrl))
        {
            try
            {
                WebClient wc = new WebClient();
                // Reads the whole body as UTF-8 and trims it. Any network or decoding exception
                // returns "".
                StreamReader sr = new StreamReader(wc.OpenRead(strUrl), System.Text.Encoding.GetEncoding("UTF-8"));
                string mystr = sr.ReadToEnd().ToString().Trim();
                sr.Close();
                wc.Dispose();
                return mystr;
            }
            catch (Exception)
            {
                return "";
            }
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// 获取指定URL的值（gb2312）
    /// </summary>
    /// <param name="strUrl">URL地址 http形式</param>
    /// <returns></returns>
    public string StreamGetContent(string strUrl)
    {
        strUrl = FormatString(strUrl); //判断http是否存在
        if (CheckURL(strUrl))
        {
            try
            {
                WebClient wc = new WebClient();
                // Same as StreamGetContentutf8 but decodes as gb2312. Page_Load uses it for the
                // fragment placed between body and footer.
                StreamReader sr = new StreamReader(wc.OpenRead(strUrl), System.Text.Encoding.GetEncoding("gb2312"));
                string mystr = sr.ReadToEnd().ToString().Trim();
                sr.Close();
                wc.Dispose();
                return mystr;
            }
            catch (Exception)
            {
                return "";
            }
        }
        else
        {
            return "";
        }
    }

    private bool CheckURL(string strUrl)
    {//检查指定URL的语法是否正确
        // Matches when a word-character scheme followed by "://" and non-space characters appears
        // at the start or after whitespace.
        if (Regex.IsMatch(strUrl, "(\\s|\\n|^)(\\w+://[^\\s\\n]+)"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    private string FormatString(string strUrl)
    {
        if (strUrl.ToLower().Substring(0, 7) != "http://")
        {
            strUrl = "http://" + strUrl;
        }
        return strUrl;
    }
}
