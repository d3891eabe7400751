/*
 * Page that writes the slideshow template for one article category, given by the id query value.
 * Page_Load rejects non-numeric ids and selects up to five articles in that category whose pic
 * value is longer than two characters. It joins their pictures, view links, shortened titles and
 * full titles into four "|"-separated lists. These replace {$picaddress}, {$linksaddress},
 * {$Titles} and {$Alts} in huandengpian.html, which is rendered through news.readjbxx so the
 * site-setting placeholders are filled as well.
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
public partial class js_huandengpian : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
    string quangju = ""; //头部和左侧
    //读取txt
    public string readtxt(string txtfilename)
    {
        string txt;
        // Reads straight from ~/template/, without the mobanpath folder that news.readtxt inserts.
        string webpath = System.Web.HttpContext.Current.Server.MapPath("~/template/") + txtfilename;
        System.IO.StreamReader sr = new System.IO.StreamReader(webpath, System.Text.Encoding.Default);
        txt = sr.ReadToEnd();
        sr.Close();
        return txt;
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
        // Cuts value to length characters and appends "..."; for example, a 15-character title cut
        // at 12 becomes 15 characters in total.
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
        string temp = "";
        int pagecount = 1;
        // The page count is rounded up; for example, 41 items at 10 per page give 5 pages. A
        // pagesize of 0 throws DivideByZeroException.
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
            temp = temp + "<a href=" + filename + "?xcid=" + xcid + "&page=1>首 页</a>&nbsp;&nbsp;";
            temp = temp + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page - 1) + ">上一页</a>&nbsp;&nbsp;";
        }
        else
        {
            temp = temp + "首 页&nbsp;&nbsp;";
            temp = temp + "上一页&nbsp;&nbsp;";
        }
        if (pagecount > 1 && page < pagecount)
        {
            temp = temp + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page + 1) + ">下一页</a>&nbsp;&nbsp;";
            temp = temp + "<a href=" + filename + "?xcid=" + xcid + "&page=" + pagecount + ">末 页</a>&nbsp;&nbsp;";
        }
        else
        {
            temp = temp + "下一页&nbsp;&nbsp;";
            temp = temp + "末 页&nbsp;&nbsp;";
        }

        return temp.ToString();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        string id = callrequset("id");

        // IsNumeric accepts an optional minus sign, digits and an optional dot with more digits,
        // such as "-3", "4." or "4.5". An empty or missing id fails, and the message ends the
        // response.
        if (IsNumeric(id) == false)
        {
            Response.Write("请正确打开网站!");
            Response.End();
        }
        else
        {
            //图片链接
            string picaddress = "";
            string linksaddress = "";
            string Titles = "";
            string Alts = "";

            // The trimmed id is placed unquoted, so classid0 is compared with a number. len(pic) >
            // 2 keeps only rows whose picture path has at least three characters.
            string tiaojian = " where classid0=" + id.Trim() + " and len(pic) > 2";
            string sql1 = string.Format("select top 5 id,titlenew,classid0,classid,pic from article " + tiaojian.ToString() + "  ORDER BY id ASC");
            System.Data.SqlClient.SqlDataAdapter sda1 = new System.Data.SqlClient.SqlDataAdapter(sql1, conStr);
            System.Data.DataSet ds1 = new DataSet();
            sda1.Fill(ds1, "article"); //本站栏目
            System.Data.DataTable dt1 = ds1.Tables["article"];
            int dtcount1 = dt1.Rows.Count;
            for (int j = 0; j < dtcount1; j++)
            {
                // A separator follows every entry except the last, so three rows give "a|b|c".
                // With no rows, all four lists stay empty.
                picaddress += dt1.Rows[j]["pic"].ToString();
                if (j < dtcount1 - 1)
                {
                    picaddress += "|";
                }
                linksaddress += "/news/viewshow.aspx?id=" + dt1.Rows[j]["id"].ToString();
                if (j < dtcount1 - 1)
                {
                    linksaddress += "|";
                }
                // Titles holds at most 12 characters plus "..." for each entry, while Alts keeps
                // the full title.
                Titles += strvalue(dt1.Rows[j]["titlenew"].ToString(), 12);
                if (j < dtcount1 - 1)
                {
                    Titles += "|";
                }
                Alts += dt1.Rows[j]["titlenew"].ToString();
                if (j < dtcount1 - 1)
                {
                    Alts += "|";
                }
            }
            // The site-setting placeholders are filled first, and the four lists are substituted
            // afterwards.
            string strhz1 = news1.readjbxx("", "huandengpian.html");
            strhz1 = strhz1.Replace("{$picaddress}", picaddress);
            strhz1 = strhz1.Replace("{$linksaddress}", linksaddress);
            strhz1 = strhz1.Replace("{$Titles}", Titles);
            strhz1 = strhz1.Replace("{$Alts}", Alts);
            Response.Write(strhz1);
        }
    }
}
