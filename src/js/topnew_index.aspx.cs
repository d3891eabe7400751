/*
 * Writes a list fragment for the first topnum articles of one category, ordered by ascending id,
 * without requiring a login. Page_Load runs the host-suffix and date checks and validates id and
 * topnum. It then queries article directly with a SqlDataAdapter and fills one copy of the
 * template from news1.readjbxx("文章列表", "js_topindex.html") per row, using row values and
 * query-string options. The concatenated result is written to the response.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public partial class js_topnew_index : System.Web.UI.Page
{
    private string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
    private string quangju = "";
    #region
    private string callrequset(string s)
    {
        string str = "";
        if (Request.QueryString[s] != null)
        {
            str = Request.QueryString[s];
        }
        return str.ToString();
    }

    private string callcookie(string s)
    {
        string str = "";
        if (Request.Cookies[s] != null)
        {
            str = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return str.ToString();

    }

    public string strvalue(string value, int length)
    {
        if (value.Length > length)
        {
            value = value.Substring(0, length);
            value = value + "...";
            return value;
        }
        else
        {
            return value;
        }
    }

    private static bool IsNumeric(string str)
    {

        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        return rex.IsMatch(str);
    }
    /// <summary>
    /// Here xcid is a ready-made query fragment appended after "&amp;". callpage("list.aspx", 25,
    /// 2, 10, "id=5") links first and previous to page=1&amp;id=5, and next and last to
    /// page=3&amp;id=5.
    /// </summary>
    private string callpage(string filename, int count, int page, int pagesize, string xcid)
    {
        string pagestr = "";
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
            pagestr += "<a href=" + filename + "?page=1&" + xcid + ">首 页</a>&nbsp;&nbsp;";
            pagestr += "<a href=" + filename + "?page=" + (page - 1) + "&" + xcid + ">上一页</a>&nbsp;&nbsp;";

        }
        else
        {
            pagestr += "首 页&nbsp;&nbsp;";
            pagestr += "上一页&nbsp;&nbsp;";
        }

        if (pagecount > 1 && page < pagecount)
        {
            pagestr += "<a href=" + filename + "?page=" + (page + 1) + "&" + xcid + ">下一页</a>&nbsp;&nbsp;";
            pagestr += "<a href=" + filename + "?page=" + pagecount + "&" + xcid + ">末 页</a>&nbsp;&nbsp;";
        }
        else
        {
            pagestr += "下一页&nbsp;&nbsp;";
            pagestr += "末 页&nbsp;&nbsp;";
        }

        return pagestr.ToString();
    }
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        string numip = Request.ServerVariables["SERVER_NAME"].ToString();

        // Keeps the host name after its first dot, for comparison with the six entries from
        // hsting().
        string yuming = numip.Substring(numip.IndexOf(".") + 1, numip.Length - numip.IndexOf(".") - 1);
        string[] delimit = new string[1];

        delimit[0] = "||";

        string[] numipfor = delimit;
        numipfor = news1.hsting().Split(delimit, StringSplitOptions.None);

            if (yuming != numipfor[0].ToString() && yuming != numipfor[1].ToString() && yuming != numipfor[2].ToString() && yuming != numipfor[3].ToString() && yuming != numipfor[4].ToString() && yuming != numipfor[5].ToString())
            {
                Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
                Response.End();
            }



            // Once the current year reaches yearreg(), any month after yue1() ends the response.
            if (System.DateTime.Now.Year >= news1.yearreg())
            {
                if (System.DateTime.Now.Month > news1.yue1())
                {
                    Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                    Response.End();
                }
            }



        string id = callrequset("id");

        string topnum = callrequset("topnum");
        // len must be an integer. A missing value gives "", and Convert.ToInt32 then throws
        // FormatException before id is checked.
        int lens = System.Convert.ToInt32(callrequset("len"));
        string bg_pic = callrequset("bg_pic");
        string ltext = callrequset("ltext");
        // Both id and topnum must pass IsNumeric; otherwise a short message is written and the
        // response ends.
        if (IsNumeric(id) == false)
        {
            Response.Write("请正确打开网站!");
            Response.End();
        }
        else
        {
            if (IsNumeric(topnum) == false)
            {
                Response.Write("请正确打开网站!");
                Response.End();
            }
            else
            {

                string jsstring = "";
                string lei = " where classid=" + id.Trim() + " ";
                // string.Format has no placeholders here and returns the text as built. With
                // topnum=5 and id=3 the query reads "select top 5 ... where classid=3 ORDER BY id
                // ASC".
                string sql = string.Format(@"select top " + topnum + " id,titlenew,classid0,classid,pic,titlecolor from article " + lei.ToString() + "  ORDER BY id ASC");
                SqlDataAdapter da = new SqlDataAdapter(sql, conStr);
                DataSet ds = new DataSet();
                da.Fill(ds, "article");



                DataTable dt = ds.Tables["article"];
                int recordcount = dt.Rows.Count;
                for (int i = 0; i < recordcount; i++)
                {
                    // The template is read again for every row.
                    string newsinfo = news1.readjbxx("文章列表", "js_topindex.html");
                    // Each placeholder already replaced in earlier rows is gone, so the Replace
                    // calls below only affect the copy just appended. {$num0} becomes the
                    // zero-based row index.
                    jsstring += newsinfo.Replace("{$num0}", i.ToString());
                    // The title is cut to lens characters plus "..." and prefixed with the
                    // HTML-encoded ltext.
                    jsstring = jsstring.Replace("{$titlenew}", Server.HtmlEncode(ltext) + "&nbsp;&nbsp;" + strvalue(dt.Rows[i]["titlenew"].ToString(), lens));
                    jsstring = jsstring.Replace("{$id}", dt.Rows[i]["id"].ToString());
                    // color=true replaces every row's stored titlecolor with the HTML-encoded
                    // query value.
                    if (callrequset("color") == "true")
                    {
                        jsstring = jsstring.Replace("{$titlecolor}", Server.HtmlEncode(callrequset("titlecolor")));
                    }
                    else
                    {
                        jsstring = jsstring.Replace("{$titlecolor}", dt.Rows[i]["titlecolor"].ToString());
                    }

                    jsstring = jsstring.Replace("{$bg_pic}", Server.HtmlEncode(bg_pic));



                }
                // When the category has no rows, an empty string is written.
                Response.Write(jsstring);
            }

        }


    }
}
