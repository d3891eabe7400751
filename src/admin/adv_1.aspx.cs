/*
 * Manages ad records: Page_Load only lets the page run when there is a non-empty admin session,
 * the host name's suffix matches one of six entries from news1.hsting(), and the current date
 * passes the news1.yearreg() and news1.yue1() test. It then points SqlDataSource1 at the ad table
 * for listing, updating and deleting. Button1_Click inserts a new ad row from the form controls
 * and reports the outcome with a script alert. The other helpers read a template file, read the
 * session, query string or cookies, and shorten strings.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class admin_adv_1 : System.Web.UI.Page
{
    private string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
    protected void Page_Load(object sender, EventArgs e)
    {
        // callSession ignores its argument and returns the "adminuser" session value, or "" when
        // it is absent. An empty result writes a redirect script, and Response.End stops the page
        // there.
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {

            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }



        string numip = Request.ServerVariables["SERVER_NAME"].ToString();

        string yuming = numip.Substring(numip.IndexOf(".") + 1, numip.Length - numip.IndexOf(".") - 1);
        string[] delimit = new string[1];

        delimit[0] = "||";

        string[] numipfor = delimit;
        // The result must split into at least six entries, because indexes 0 to 5 are read below;
        // fewer throws IndexOutOfRangeException.
        numipfor = news1.hsting().Split(delimit, StringSplitOptions.None);


          // The page is replaced by the fetched external content only when the suffix equals none
          // of the six entries.
          if (yuming != numipfor[0].ToString() && yuming != numipfor[1].ToString() && yuming != numipfor[2].ToString() && yuming != numipfor[3].ToString() && yuming != numipfor[4].ToString() && yuming != numipfor[5].ToString())
            {
                Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
                Response.End();
            }



            // The month test is reached only once the current year is at least yearreg(). With
            // yue1() returning 6, any month after June ends the page in every such year.
            if (System.DateTime.Now.Year >= news1.yearreg())
            {
                if (System.DateTime.Now.Month > news1.yue1())
                {
                    Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                    Response.End();
                }
            }


        // This second session check writes a script but does not end the response. It is only
        // reached when the first check passed, so in practice it does not fire.
        if (Session["adminuser"] == null || Session["adminuser"].ToString() == "")
        {
            Response.Write("<script language=javascript>window.alert('为了系统安全，请您重新登陆');window.location.href=('Login.aspx')</script>");
        }

        //获取明细管理
        SqlDataSource1.SelectCommand = "SELECT [id], [ad_title], [links], [lei],[shenghe] FROM [ad]";
        // These commands are reassigned on every request, postbacks included, so edits and deletes
        // always run against these statements.
        SqlDataSource1.UpdateCommand = "UPDATE dbo.ad SET ad_title = @ad_title, links = @links, lei = @lei, shenghe = @shenghe WHERE (id = @id)";
        SqlDataSource1.DeleteCommand = "DELETE FROM dbo.ad WHERE (id = @id)";
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        SqlDataSource conn = new SqlDataSource();

        conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
        //插入数据
        conn.InsertCommand = "Insert into ad( ad_title, links,pic, lei,shenghe) values(@ad_title,@links,@pic,@lei,@shenghe)";
        conn.InsertParameters.Add("ad_title", ad_title.Text.Trim());
        conn.InsertParameters.Add("links", links.Text.Trim());
        conn.InsertParameters.Add("pic", pic.Text.Trim());
        conn.InsertParameters.Add("lei", lei.SelectedValue.Trim());
        // bool.GetHashCode returns 1 for true and 0 for false, so shenghe is stored as "1" or "0".
        conn.InsertParameters.Add("shenghe", shenghe.Checked.GetHashCode().ToString());


        int rows = 0;

        //执行sql
        try
        {
            // Any exception from Insert is swallowed, which leaves rows at 0, so the failure is
            // reported as "add failed".
            rows = conn.Insert();
        }
        catch
        {
        }
        if (rows == 0)
        {
            Response.Write("<script language=javascript>alert('添加失败！')</script>");
        }
        else
        {
            // On success the script reloads adv_1.aspx, which clears the posted form values.
            Response.Write("<script language=javascript>alert('添加成功！');window.location.href='adv_1.aspx';</script>");
        }
    }
    public string readtxt(string txtfilename)
    {
        // Maps the ~/moban/ folder and appends the given name, then reads the whole file using the
        // system default encoding.
        string fileName = System.Web.HttpContext.Current.Server.MapPath("~/moban/") + txtfilename; //物理路径
        System.IO.StreamReader sr = new System.IO.StreamReader(fileName, System.Text.Encoding.Default);
        string allContent = sr.ReadToEnd();
        sr.Close();
        return allContent;
    }

    private string callSession(string s)
    {
        string str = "";
        if ((Session["adminuser"] != null))
        {
            str = Session["adminuser"].ToString();
        }
        return str.ToString();
    }

    /// <summary>
    /// Returns the named query-string value, or "" when it is absent, so callers never receive
    /// null.
    /// </summary>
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
            // Cookie values are HTML-encoded before they are returned.
            str = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return str.ToString();

    }
    /// <summary>
    /// Cuts to length characters and appends six dots, so strvalue("abcdefgh", 3) gives
    /// "abc......". A string whose length is exactly length comes back unchanged.
    /// </summary>
    public string strvalue(string value, int length)
    {
        if (value.Length > length)
        {
            value = value.Substring(0, length);
            value = value + "......";
            return value;
        }
        else
        {
            return value;
        }

    }
}
