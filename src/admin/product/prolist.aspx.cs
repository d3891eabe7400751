/*
 * Shows a filtered, editable product list through the datas1 data source and GridView1. On every
 * request, postbacks included, Page_Load first runs the host, expiry and login checks. It then
 * builds the WHERE text from the keyword box, the chosen search field and a numeric classid1 or
 * classid2 in the query string, and rebinds datas1. The keyword goes in as the @keystr select
 * parameter, which setkeyparam creates once and updates afterwards. Button1_Click repeats the same
 * build through seclistup and also rebinds the grid, while the delete and update commands target
 * one row by @id.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Resources;
using System.Data.SqlClient;

public partial class admin_product_prolist : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Takes the host after its first dot and compares it with the first six "||"-separated
        // entries of news1.hsting().
        string urlstr = Request.ServerVariables["SERVER_NAME"].ToString();
        string domain = urlstr.Substring(urlstr.IndexOf(".") + 1, urlstr.Length - urlstr.IndexOf(".") - 1);
        string[] dp = new string[] { "||" };
        dp = news1.hsting().Split(dp, StringSplitOptions.None);
        if (domain == dp[0].ToString() || domain == dp[1].ToString() || domain == dp[2].ToString() || domain == dp[3].ToString() || domain == dp[4].ToString() || domain == dp[5].ToString())
        {
        }
        else
        {
            Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
            Response.End();
        }

        //网站已过期
        if (System.DateTime.Now.Year >= news1.yearreg())
        {
            // Stops the page when the year is at least news1.yearreg() and the month is greater
            // than news1.yue1().
            if (System.DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }
        // An empty or missing adminuser session gets a login alert, and Response.End stops the
        // page.
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }

        //以下代码为从其他界面调用该界面的操作代码
        string classid1 = callrequset("classid1");
        string classid2 = callrequset("classid2");
        //------
        string keystr = keywords.Text;
        string secfield = seclist.SelectedValue;
        string whstr = "";
        // A blank keyword adds no text filter, whichever field is selected.
        if (keystr.Trim() != "")
        {
            // Field 1 searches proname and field 2 searches miaoshu; any other value adds no text
            // condition, though @keystr is still set.
            if (secfield.Trim() == "1")
            {
                whstr = " and proname like '%' + @keystr + '%'";
            }
            if (secfield.Trim() == "2")
            {
                whstr = whstr + " and miaoshu like '%' + @keystr + '%'";
            }
            setkeyparam(keystr);
        }
        // A missing id is the empty string, which fails IsNumeric and adds nothing; both ids can
        // apply at once.
        if (IsNumeric(classid1))
        {
            whstr = whstr + " and classid1=" + classid1.Trim() + "";
        }
        if (IsNumeric(classid2))
        {
            whstr = whstr + " and classid2=" + classid2.Trim() + "";
        }

        // "where 1=1" lets every condition start with "and". Keyword shoe in field 1 with
        // classid1=3 gives: where 1=1 and proname like '%' + @keystr + '%' and classid1=3.
        this.datas1.SelectCommand = "SELECT [id], [proname], [projiage], [date1], [hot], [shenghe], [tuijian] FROM [webpage_pro] where 1=1 " + whstr + " ORDER BY [id] DESC";
        datas1.DeleteCommand = "DELETE FROM dbo.webpage_pro WHERE (id = @id)";
        // Grid edits change only price, hot, shenghe and tuijian.
        datas1.UpdateCommand = "UPDATE dbo.webpage_pro SET projiage = @projiage, hot = @hot, shenghe = @shenghe, tuijian = @tuijian WHERE (id = @id)";
        this.datas1.DataBind();
    }

    //---------------------------------函数库------------------------------------
    #region 

    //--------------------------------------    
    private string callrequset(string s)//从客户端获取单个传值
    {
        // Returns the query-string value, or an empty string when the key is absent.
        string temp = "";
        if (Request.QueryString[s] != null)
        {
            temp = Request.QueryString[s];
        }
        return temp.ToString();
    }
    //----------
    private string callcookie(string s)//从客户端获取单个传值
    {
        string temp = "";
        if (Request.Cookies[s] != null)
        {
            // The cookie value is HTML-encoded before it is returned.
            temp = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return temp.ToString();
    }
    //--------------------
    private string callSession(string s)
    {
        string tempStr = "";
        if (Session["adminuser"] != null)
        {
            // Returns the adminuser session entry, or empty when it is not set.
            tempStr = Session["adminuser"].ToString();
        }
        return tempStr.ToString();
    }

    //-----------
    /// <summary>
    /// 指定多少长度的字符串
    /// </summary>
    /// <param name="value">需要处理的字符串</param>
    /// <param name="length">字符串指定长度</param>
    /// <returns>从第1个到指定位置的字符后面加'......'</returns>
    public string strvalue(String value, int length)
    {
        // This version appends six dots: strvalue("abcdef", 3) gives "abc......".
        if (value.Length > length)
        {
            value = value.Substring(0, length);
            value += "......";
            return value;
        }
        else
        {
            return value;
        }
    }
    //----------------
    /// <summary>
    /// 判断是否为数字
    /// </summary>
    /// <param name="str">字符串</param>
    /// <returns>类型为bool</returns>
    private static bool IsNumeric(string str)
    {
        // Optional minus, digits, optional dot and digits: 3 and -3 pass, .5 and the empty string
        // fail.
        System.Text.RegularExpressions.Regex reg1
            = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        return reg1.IsMatch(str);
    }
    //----------------
    private void setkeyparam(string keystr)
    {
        // Looks the parameter up by name so repeated calls, from Page_Load and then seclistup,
        // reuse one entry; its DefaultValue supplies @keystr when the select runs.
        Parameter keyparam = datas1.SelectParameters["keystr"];
        if (keyparam == null)
        {
            datas1.SelectParameters.Add("keystr", keystr);
        }
        else
        {
            keyparam.DefaultValue = keystr;
        }
    }
    //--------------------执行类*************
    private string conStr = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    /// <summary>
    /// Helper instance used by Page_Load for the host and expiry checks.
    /// </summary>
    private news news1 = new news();

    //--
    #endregion

    //----------------------
    //产品搜索
    protected void Button1_Click(object sender, EventArgs e)
    {
        // Page_Load has already bound the same filter by the time this handler runs; seclistup
        // binds datas1 again and also rebinds GridView1.
        seclistup();
    }
    //---------------------------
    private void seclistup()
    {
        // Rebuilds the filter as Page_Load does, except that the search field value is compared
        // without trimming.
        string classid1 = callrequset("classid1");
        string classid2 = callrequset("classid2");
        //------
        string keystr = keywords.Text;
        string whstr = "";
        if (keystr.Trim() != "")
        {
            if (seclist.SelectedValue == "1")
            {
                whstr = " and proname like '%' + @keystr + '%'";
            }
            if (seclist.SelectedValue == "2")
            {
                whstr = whstr + " and miaoshu like '%' + @keystr + '%'";
            }
            setkeyparam(keystr);
        }
        if (IsNumeric(classid1))
        {
            whstr = whstr + " and classid1=" + classid1.Trim() + "";
        }
        if (IsNumeric(classid2))
        {
            whstr = whstr + " and classid2=" + classid2.Trim() + "";
        }

        this.datas1.SelectCommand = "SELECT [id], [proname], [projiage], [date1], [hot], [shenghe], [tuijian] FROM [webpage_pro] where 1=1 " + whstr + " ORDER BY [id] DESC";
        datas1.DeleteCommand = "DELETE FROM dbo.webpage_pro WHERE (id = @id)";
        datas1.UpdateCommand = "UPDATE dbo.webpage_pro SET projiage = @projiage, hot = @hot, shenghe = @shenghe, tuijian = @tuijian WHERE (id = @id)";
        this.datas1.DataBind();
        // Rebinding the grid makes it read the filtered rows from datas1 right away.
        this.GridView1.DataBind();
    }
    //--------------
    protected void GridView1_Load(object sender, EventArgs e)
    {

    }
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {

    }
}
