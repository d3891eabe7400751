/*
 * Shows one article and counts the visit. Page_Load runs the same host and date checks as the list
 * page, but a host mismatch ends the response with nothing written. It then loads the header,
 * article and footer templates and reads the article row for the numeric "id" query value. It
 * fills the placeholders, writes the page, and adds one to the article's hot column through a
 * parameterised update.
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

public partial class news_viewshow : System.Web.UI.Page
{
    /// <summary>
    /// 读取文本文件的数据
    /// </summary>
    /// <param name="txtfilename"></param>
    /// <returns></returns>
    public string readtxt(string txtfilename)
    {
        // Maps ~/template/ plus the given name and reads the whole file with the system default
        // encoding; a missing file throws.
        string str;
        //处理txt文本
        str = System.Web.HttpContext.Current.Server.MapPath("~/template/") + txtfilename;
        //读取txt文本
        System.IO.StreamReader reader = new System.IO.StreamReader(str, System.Text.Encoding.Default);
        string fhstr = reader.ReadToEnd();
        //关闭reader阅读器
        reader.Close();
        return fhstr;

    }
    private string callrequset(string s)
    {
        string str;
        str = "";

        if (Request.QueryString[s] != null)
        {
            // Returns "" rather than null when the key is absent.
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
        // strvalue("abcdef", 3) gives "abc...".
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
        // Accepts "12", "-3" and "4.5"; rejects "", ".5" and "1e3".
        Regex reg1 = new Regex(@"^[-]?\d+[.]?\d*$");
        return reg1.IsMatch(str);
    }
    /// <summary>
    /// Same page math as the list page, e.g. 40 rows at 20 per page gives exactly 2, but xcid is
    /// written as the value of an xcid parameter placed before page.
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
        if (pagecount > 1 && page > 1)
        {
            str = str + "<a href=" + filename + "?xcid=" + xcid + "&page=1>首 页</a>&nbsp;&nbsp;";
            str = str + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page - 1) + ">上一页</a>&nbsp;&nbsp;";
        }
        else
        {
            str = str + "首 页&nbsp;&nbsp;";
            str = str + "上一页&nbsp;&nbsp;";
        }
        if (pagecount > 1 && page < pagecount)
        {
            str = str + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page + 1) + ">下一页</a>&nbsp;&nbsp;";
            str = str + "<a href=" + filename + "?xcid=" + xcid + "&page=" + pagecount + ">末 页</a>&nbsp;&nbsp;";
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
        mzzz = (news1.hsting()).Split(words1, StringSplitOptions.None);
        // An unmatched host ends the response with nothing written.
        if (domainy != mzzz[0].ToString() && domainy != mzzz[1].ToString() && domainy != mzzz[2].ToString() && domainy != mzzz[3].ToString() && domainy != mzzz[4].ToString() && domainy != mzzz[5].ToString())
        {

            Response.End();
        }
        // With yue1() at 6, July to December of any year at or past yearreg() show the upgrade
        // notice and stop.
        if (DateTime.Now.Year >= news1.yearreg())
        {
            if (DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }
        quangju = news1.readjbxx(" - 文章显示", "top.html");

        string viewhtml;
        viewhtml = news1.readjbxx("文章显示", "viewshow.html");
        
        string bottomhtml;
        bottomhtml = news1.readjbxx("文章显示", "bottom.html");

        string idcate;
        idcate = callrequset("id");
        // A non-numeric id writes a message and ends; values such as "-1" or "12.5" pass and
        // simply find no row.
        if (IsNumeric(idcate) == false)
        {
            Response.Write("请正确打开网站!");
            Response.End();
        }
        else
        {
            DataTable dt = news1.readdt1("select * from article where id=" + idcate + "", "article");

            if (dt.Rows.Count > 0)
            {
                viewhtml = viewhtml.Replace("{$newstitle}", dt.Rows[0]["titlenew"].ToString());
                viewhtml = viewhtml.Replace("{$newspic}", dt.Rows[0]["pic"].ToString());
                // The full body text is inserted here, not the 100-character cut used on the list
                // page.
                viewhtml = viewhtml.Replace("{$newsconcent}", dt.Rows[0]["nr"].ToString());
                viewhtml = viewhtml.Replace("{$newszuozhe}", dt.Rows[0]["zuozhe"].ToString());
                viewhtml = viewhtml.Replace("{$newshot}", dt.Rows[0]["hot"].ToString());
                viewhtml = viewhtml.Replace("{$newsdate}", dt.Rows[0]["date1"].ToString());




                quangju = quangju + viewhtml + bottomhtml;
                Response.Write(quangju);
            }
            else
            {
                // A missing article gets only the header and an alert, with no footer.
                Response.Write(quangju);
                Response.Write("<script language=javascript>alert('你查看的文章不存在或已删除！')</script>");
            }
            //开始更新Hits的内容
            SqlDataSource sd1 = new SqlDataSource();
            // The hit update runs whether or not the article was found; a missing id affects 0
            // rows and adds the failure alert.
            sd1.ConnectionString = ConfigurationManager.ConnectionStrings["connectionString"].ToString();
            sd1.UpdateCommand = "Update [article] set hot=hot+1  where ID=@ID";
            sd1.UpdateParameters.Add("ID", callrequset("id").Trim());

            int rows;
            rows = 0;
            // Exceptions from Update are swallowed and leave rows at 0, which shows the failure
            // alert.
            try
            {
                rows = sd1.Update();

            }
            catch
            {
            }
            if (rows == 0)
            {
                Response.Write("<script language=javascript>alert('更新失败！')</script>");
            }
            else
            {

            }
        }

    }

    string conStr = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
    string quangju = "";
}
