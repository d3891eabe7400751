/*
 * Admin page for editing one help_1 record, chosen by the bs query value. Page_Load runs the host
 * and date checks from news, then requires a non-empty adminuser session. On the first request it
 * fills the form from the row whose id equals bs. Postbacks also pass through Page_Load, so the
 * session check also applies before Button2_Click. That handler reads bs again from the query
 * string and writes title, pic, xiangmu and both editor values back through a parameterised
 * update; biaoshi is displayed but not written.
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


public partial class admin_help_editabout : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();

    /// <summary>
    /// Ignores s and returns the adminuser session value, or "" when there is none.
    /// </summary>
    private string callSession(string s)
    {
        string temp;
        temp = "";
        if (Session["adminuser"] != null)
        {
            temp = Session["adminuser"].ToString();
        }
        return temp.ToString();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        //域名
        string remoteurl = Request.ServerVariables["SERVER_NAME"].ToString();
        string domainname = remoteurl.Substring(remoteurl.IndexOf(".") + 1, remoteurl.Length - remoteurl.IndexOf(".") - 1);
        string[] sjdinterestgroup1 = { "||" };
        string[] ddjjdkgdjjm1 = news1.hsting().Split(sjdinterestgroup1, StringSplitOptions.None);
        if (domainname != ddjjdkgdjjm1[0].ToString() && domainname != ddjjdkgdjjm1[1].ToString() && domainname != ddjjdkgdjjm1[2].ToString() && domainname != ddjjdkgdjjm1[3].ToString() && domainname != ddjjdkgdjjm1[4].ToString() && domainname != ddjjdkgdjjm1[5].ToString())
        {
            Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
            Response.End();
        }

        // Same year and month gate as the other pages: the response ends once the year is at least
        // yearreg() and the month is above yue1().
        if (System.DateTime.Now.Year >= news1.yearreg())
        {
            if (System.DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }
        if (System.Web.HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }
        else
        {
            // Fields are filled only on the first request. On postback they keep the posted
            // values, which Button2_Click then reads.
            if (!IsPostBack)
            {
                string bs = callrequset("bs");
                // A bs longer than 20 characters skips the lookup, so the form stays empty.
                if (bs.Length > 20)
                {
                    bs = "0";
                }
                else
                {
                    //选定记录 id,classid,title1 根据传递过来的条件查找数据
                    string sql = "SELECT id,title1,nr,pic,jianjie,biaoshi,xiangmu FROM [help_1] WHERE  id = " + "'" + bs.Replace("'", "''") + "' ";
                    // Doubling single quotes keeps bs inside the quoted literal; for example, a'b
                    // becomes 'a''b'.
                    System.Data.DataTable dt = news1.readdt1(sql, "help_1");
                    int dtCount = dt.Rows.Count;
                    // If several rows matched, each one overwrites the fields, so the last row's
                    // values remain.
                    for (int j = 0; j < dtCount; j++)
                    {
                        this.Title.Text = dt.Rows[j]["title1"].ToString();
                        this.pic.Text = dt.Rows[j]["pic"].ToString();
                        this.biaoshi.Text = dt.Rows[j]["biaoshi"].ToString();
                        this.xiangmu.Text = dt.Rows[j]["xiangmu"].ToString();
                        this.Content.Value = dt.Rows[j]["nr"].ToString();
                        this.Content2.Value = dt.Rows[j]["jianjie"].ToString();
                    }

                }
            }
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        //成功编辑标题时更新该记录
        string bs = callrequset("bs");
        // Uses the same 20-character limit as Page_Load. Longer values skip the update without any
        // alert.
        if (bs.Length > 20)
        {
            bs = "0";
        }
        else
        {
            //选定记录 id,classid,title1 根据传递过来的条件查找数据
            SqlDataSource SqlDataSource1 = new SqlDataSource();
            SqlDataSource1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
            SqlDataSource1.UpdateCommand = "Update [help_1] set title1=@title1,nr=@nr,pic=@pic,jianjie=@jianjie,xiangmu=@xiangmu where id=@id";
            SqlDataSource1.UpdateParameters.Add("title1", this.Title.Text.Trim());
            SqlDataSource1.UpdateParameters.Add("pic", this.pic.Text);
            SqlDataSource1.UpdateParameters.Add("xiangmu", this.xiangmu.Text);
            SqlDataSource1.UpdateParameters.Add("nr", this.Content.Value.Trim());
            SqlDataSource1.UpdateParameters.Add("jianjie", this.Content2.Value.Trim());
            // id is passed as text taken from the query string, not from a form field.
            SqlDataSource1.UpdateParameters.Add("id", bs.Trim());
            int Count = 0;
            try
            {
                Count = SqlDataSource1.Update();
            }
            catch { }
            // Exceptions are swallowed. A database error and a bs that matches no row both show
            // the failure alert.
            if (Count == 0)
            {
                Response.Write("<script language=javascript>alert('更新失败！')</script>");
            }
            else
            {
                Response.Write("<script language=javascript>alert('更新成功！')</script>");
            }
        }

    }
    /// <summary>
    /// Returns the raw query-string value, or "" when the key is absent. The value is not trimmed.
    /// </summary>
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
    /// <summary>
    /// Returns the cookie value HTML-encoded, or "" when the cookie is missing.
    /// </summary>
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
        // Cuts value to length characters and appends six dots; for example, "abcdefgh" with
        // length 5 gives "abcde......". Strings of that length or shorter are returned unchanged.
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
    //判断是否为数字
    private static bool IsNumeric(string str)
    {
        //定义正则表达式
        System.Text.RegularExpressions.Regex reg1 =
        new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        //通过IsMatch方法进行判断
        return reg1.IsMatch(str);
    }
}
