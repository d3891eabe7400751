/*
 * Edits the site settings row in the setting table. On first load, Page_Load fills the text boxes
 * from the row with the highest id and keeps that id in Label1. Button1_Click checks that the id
 * is numeric, then writes every box back to that row through a parameterized update. The remaining
 * helpers cover query strings, cookies, string trimming, numeric checks, and callpage, which
 * builds first, previous, next and last links from a record count.
 */
using System;
using System.Linq;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
public partial class admin_setup_1 : System.Web.UI.Page
{
    /// <summary>
    /// Connection string used by Page_Load's SqlDataAdapter.
    /// </summary>
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    private string callrequset(string s)
    {
        // Returns the query-string value, or "" when the key is missing.
        string pra1 = "";
        if (Request.QueryString[s] != null)
        {
            pra1 = Request.QueryString[s];
        }
        return pra1.ToString();
    }

    private string callcookie(string s)
    {
        string pra1 = "";
        if (Request.Cookies[s] != null)
        {
            // The cookie value is HTML-encoded, or "" is returned when there is no such cookie.
            pra1 = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return pra1.ToString();
    }

    /*字符串截取:字符串(结果) --length:长度判断
     如果大于某个长度加上（...）*/
    public string strvalue(string value, int length)
    {
        // ("abcdef", 3) gives "abc..."; values no longer than length are returned unchanged.
        if (value.Length > length)
        {
            value = value.Substring(0, length);
            value = value + "...";
            return value;
        }
        else

            return value;

    }


    private static bool IsNumeric(string str)
    {
        System.Text.RegularExpressions.Regex reg1
            = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");

        // Accepts an optional minus, digits, an optional dot and more digits: "7" and "7.5" pass,
        // while "" and ".5" fail.
        return reg1.IsMatch(str);
    }

    /// <summary>
    /// 分页链接
    /// </summary>
    /// <param name="filename">文件名</param>
    /// <param name="count">条数</param>
    /// <param name="page">当前页数</param>
    /// <param name="pagesize">每页条数</param>
    /// <returns></returns>
    private string callpage(string filename, int count, int page, int pagesize, string xcid)
    {
        string fpage = "";
        //判断总条数是否可以被每页记录数整除
        int pagecount = 1;
        // Rounds the page count up: 25 records at 10 per page gives 25/10 + 1 = 3, and 20 gives
        // exactly 2. A count of 0 gives 0 pages, so all four labels render as plain text. A
        // pagesize of 0 throws DivideByZeroException.
        if (count % pagesize == 0)
        {
            pagecount = count / pagesize;
        }
        else
        {
            pagecount = count / pagesize + 1;
        }

        //如果总页数大于1并且当前页大于1，显示首页和上一页链接
        if (pagecount > 1 && page >= 2)
        {
            // The first and previous links appear only from page 2 on. Each href carries xcid
            // twice: for "list.aspx", xcid "5" and page 3, the previous link is
            // list.aspx?xcid=5&page=2&5.
            fpage = fpage + "<a href=" + filename + "?xcid=" + xcid + "&page=1&" + xcid + ">首 页</a>&nbsp;&nbsp;";
            fpage = fpage + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page - 1) + "&" + xcid + ">上一页</a>&nbsp;&nbsp;";
        }
        else
        {
            fpage = fpage + "首 页&nbsp;&nbsp;";
            fpage = fpage + "上一页&nbsp;&nbsp;";
        }

        //如果当前页数小于总页数，显示下一页和尾页链接
        if (pagecount > 1 && page < pagecount)
        {
            // The next and last links appear only before the last page: on page 3 of 3 both are
            // plain text, while on page 1 of 3 last points to page=3.
            fpage = fpage + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page + 1) + "&" + xcid + ">下一页</a>&nbsp;&nbsp;";
            fpage = fpage + "<a href=" + filename + "?xcid=" + xcid + "&page=" + pagecount + "&" + xcid + ">末 页</a>&nbsp;&nbsp;";
        }
        else
        {
            fpage = fpage + "下一页&nbsp;&nbsp;";
            fpage = fpage + "末 页&nbsp;&nbsp;";
        }
        return fpage.ToString();
    }

    /* 当前Session
     * 1.登陆状态
    */
    news news1 = new news();
    string quangju = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // callSession returns "" with no stored login, so the alert-and-redirect script is written
        // and the response ends.
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }

        if (!IsPostBack)
        {

            // TOP 1 with ORDER BY id DESC reads only the newest settings row. string.Format has no
            // placeholders here, so it returns the text unchanged.
            string sql = string.Format("select top 1 id,logo,webname,webhost,keywords1,keywords2,keywords3,foot,mobanpath,address,youbian,tel,chuanzhen from setting " + " ORDER BY id DESC");
            SqlDataAdapter sda = new SqlDataAdapter(sql, conStr);
            DataSet ds = new DataSet();
            sda.Fill(ds, "webpage_pro");
            DataTable dt = ds.Tables["webpage_pro"];
            int rowsum = dt.Rows.Count;
            int y = 0;
            // The loop runs at most once because of TOP 1 and always reads Rows[0]. With no row,
            // the boxes stay empty and Label1 keeps its markup value.
            for (; y < rowsum; y++)
            {
                logo1.Text = dt.Rows[0]["logo"].ToString();
                webname.Text = dt.Rows[0]["webname"].ToString();
                host1.Text = dt.Rows[0]["webhost"].ToString();
                keywords1.Text = dt.Rows[0]["keywords1"].ToString();
                keywords2.Text = dt.Rows[0]["keywords2"].ToString();
                keywords3.Text = dt.Rows[0]["keywords3"].ToString();
                foot.Text = dt.Rows[0]["foot"].ToString();
                mobanpath.Text = dt.Rows[0]["mobanpath"].ToString();
                address.Text = dt.Rows[0]["address"].ToString();
                youbian.Text = dt.Rows[0]["youbian"].ToString();
                tel.Text = dt.Rows[0]["tel"].ToString();
                chuanzhen.Text = dt.Rows[0]["chuanzhen"].ToString();
                Label1.Text = dt.Rows[0]["id"].ToString();
            }
        }
    }

    protected void Button1_Click(object sender, EventArgs e)
    {

        string newsid = Label1.Text;
        // An empty or non-numeric Label1, for example when no settings row exists, shows the alert
        // and skips the update entirely.
        if (!IsNumeric(newsid))
        {

            Response.Write("<script language=javascript>alert('非法ID！您的IP已经被记录！')</script>");

            newsid = "0";
        }

        else
        {
            SqlDataSource SqlDataSource1 = new SqlDataSource();
            SqlDataSource1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
            // The update targets only the id held in Label1. Fields are stored untrimmed, exactly
            // as typed.
            SqlDataSource1.UpdateCommand = "Update [setting] set logo=@logo,webname=@webname,webhost=@webhost,keywords1=@keywords1,keywords2=@keywords2,keywords3=@keywords3,foot=@foot,mobanpath=@mobanpath,address=@address,youbian=@youbian,tel=@tel,chuanzhen=@chuanzhen where ID=@ID";
            SqlDataSource1.UpdateParameters.Add("logo", logo1.Text);
            SqlDataSource1.UpdateParameters.Add("webname", webname.Text);
            SqlDataSource1.UpdateParameters.Add("webhost", host1.Text);
            SqlDataSource1.UpdateParameters.Add("keywords1", keywords1.Text);
            SqlDataSource1.UpdateParameters.Add("keywords2", keywords2.Text);
            SqlDataSource1.UpdateParameters.Add("keywords3", keywords3.Text);
            SqlDataSource1.UpdateParameters.Add("foot", foot.Text);
            SqlDataSource1.UpdateParameters.Add("mobanpath", mobanpath.Text);
            SqlDataSource1.UpdateParameters.Add("address", address.Text);
            SqlDataSource1.UpdateParameters.Add("youbian", youbian.Text);
            SqlDataSource1.UpdateParameters.Add("tel", tel.Text);
            SqlDataSource1.UpdateParameters.Add("chuanzhen", chuanzhen.Text);
            SqlDataSource1.UpdateParameters.Add("id", Label1.Text);

            int count = 0;

            try
            {

                // Exceptions are swallowed; an error, or an id matching no row, leaves count at 0
                // and shows the failure alert.
                count = SqlDataSource1.Update();
            }
            catch
            {
                //error!
            }

            if (count == 0)
            {
                Response.Write("<script language=javascript>alert('更新失败！')</script>");
            }
            else
            {
                Response.Write("<script language=javascript>alert('修改成功！')</script>");
            }
        }
    }
    /// <summary>
    /// The parameter is ignored; the method always returns the "adminuser" session value, or ""
    /// when it is absent.
    /// </summary>
    private string callSession(string s)
    {
        string pra1 = "";
        if (Session["adminuser"] != null)
        {
            pra1 = Session["adminuser"].ToString();
        }
        return pra1.ToString();
    }

}
