/*
 * Changes the password of the admin row whose id comes from the query string. Page_Load checks the
 * login, copies id into Label4 and replaces any non-numeric value with "0". On first load it also
 * shows that row's name in master1. Button1_Click queries the row again by Label4 and, when the
 * two password boxes match, updates its password. Label4 carries the id between requests, so both
 * queries and the update rely on it having passed IsNumeric.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
public partial class admin_deladminset : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();


    protected void Page_Load(object sender, EventArgs e)
    {
        // callSession returns "" with no stored login, which triggers the alert-and-redirect
        // script and ends the response.
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }
        else
        {
            Label4.Text = callrequset("id");
            // "12" is kept. "12a" or a missing id becomes "0", which shows the not-found alert
            // unless some row has id 0.
            if (!IsNumeric(Label4.Text))
            {
                Label4.Text = "0";
            }

            if (!IsPostBack)
            {
                // Loads the name only on first load, so a postback does not overwrite master1
                // before the click handler runs.
                DataTable dt2 = news1.readdt1("SELECT [id], [admin],[wenti],[daan] FROM [admin] WHERE [id] = " + Label4.Text + " ORDER BY id DESC", "new_class");
                int row = dt2.Rows.Count;
                if (row > 0)
                {
                    master1.Text = dt2.Rows[0]["admin"].ToString();
                }
                else
                {
                    Response.Write("<script language=javascript>alert('对不起,您所更改的用户不存在！')</script>");
                }
            }
        }
    }


    /*当前页面处理过程*/
    protected void Button1_Click(object sender, EventArgs e)
    {
        // Querying again at click time means a row deleted since the page loaded gives the
        // not-found alert instead of an update.
        DataTable dt2 = news1.readdt1("SELECT [id], [admin],[wenti],[daan] FROM [admin] WHERE [id] = " + Label4.Text + " ORDER BY id DESC", "new_class");
        int row = dt2.Rows.Count;
        if (row > 0)
        {
            master1.Text = dt2.Rows[0]["admin"].ToString();

            // When the two passwords differ, nothing is written and no message is shown.
            if (password.Text == password1.Text)
            {
                SqlDataSource SqlDataSource1 = new SqlDataSource();
                SqlDataSource1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
                SqlDataSource1.UpdateCommand = "Update [admin] set password=@password where ID=@ID";
                // password1 equals password after the check, but it is trimmed before storing, so
                // "abc " is saved as "abc".
                SqlDataSource1.UpdateParameters.Add("password", password1.Text.Trim());
                SqlDataSource1.UpdateParameters.Add("id", Label4.Text);

                int count = 0;

                try
                {
                    // Exceptions are swallowed; an error or an id with no row leaves count at 0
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
        else
        {
            Response.Write("<script language=javascript>alert('对不起,您所更改的用户不存在！')</script>");
        }
    }

    /// <summary>
    /// The parameter is ignored; the method always reads "adminuser" and returns "" when it is
    /// absent.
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


    /// <summary>
    /// Returns the query-string value, or "" when the key is missing.
    /// </summary>
    private string callrequset(string s)
    {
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
            // Cookie values are HTML-encoded before being returned.
            pra1 = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return pra1.ToString();
    }

    /*字符串截取:字符串(结果) --length:长度判断
     如果大于某个长度加上（...）*/
    public string strvalue(string value, int length)
    {
        // ("abcdef", 3) gives "abc..."; values no longer than length come back as they are.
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

        // Matches an optional leading minus, then digits, an optional single dot and more optional
        // digits. "-3", "4." and "4.25" match; ".5", "1e3" and "" do not.
        return reg1.IsMatch(str);
    }

}
