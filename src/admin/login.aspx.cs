/*
 * Signs in an administrator. Page_Load applies the same host-name and year/month gates as the
 * add-article page before the form is used. Button1_Click checks the typed code against
 * Session["CheckCode"], then looks for a row matching both name and password through a
 * parameterized query. On a match it stores the URL-encoded name, level and id in the session,
 * sets cookies and sends the browser to Default.aspx; the other admin pages read the session name
 * back through callSession.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
public partial class login : System.Web.UI.Page
{
    news news1 = new news();
    protected void Page_Load(object sender, EventArgs e)
    {
        string url = Request.ServerVariables["SERVER_NAME"].ToString();
        String str = url.Substring(url.IndexOf(".") + 1, url.Length - url.IndexOf(".") - 1);
        String[] a = new String[] { "||" };
        // At least six "||"-separated pieces are needed, because a[0] to a[5] are all read.
        a = news1.hsting().Split(a, StringSplitOptions.None);
        if (!(str == a[0].ToString() || str == a[1].ToString() || str == a[2].ToString() || str == a[3].ToString() || str == a[4].ToString() || str == a[5].ToString()))
        {
            Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
            Response.End();
        }

        // Blocks only when the year is at or past yearreg() and the month is past yue1(). A later
        // year with a smaller month passes, because only the months are compared.
        if (DateTime.Now.Year >= news1.yearreg())
        {
            if (DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }

    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        if (IsPostBack)
        {
            // Returns silently when no code is stored in the session. Otherwise only the input is
            // lowercased, so stored "ab12" matches typed "AB12", but a stored code with capitals
            // can never match.
            if (this.Session["CheckCode"] == null)
            {
                return;
            }
            else if (Session["CheckCode"].ToString() != pagecode.Text.ToLower())
            {
                Response.Write("<script language=javascript>alert('对不起,您输入的验证码错误！')</script>");
                return;
            }
            else
            {
                SqlConnection conn = new SqlConnection();
                conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
                conn.Open();
                SqlCommand myCommand = new SqlCommand("SELECT id,admin,password,levels,date1,wenti,daan FROM [admin] WHERE [admin]=@admin and [password]=@password ORDER BY [id] DESC", conn);
                myCommand.Parameters.AddWithValue("@admin", username1.Text.ToString());
                myCommand.Parameters.AddWithValue("@password", password.Text.ToString());
                SqlDataReader dr = myCommand.ExecuteReader();
                // Only the first row is read; ORDER BY id DESC makes the highest id win if a name
                // and password pair appears twice.
                if (dr.Read())
                {
                    // Values are stored URL-encoded; the admin pages UrlDecode the name to test
                    // for a login.
                    Session["adminuser"] = System.Web.HttpUtility.UrlEncode(username1.Text.ToString());
                    Session["levels"] = System.Web.HttpUtility.UrlEncode(dr["levels"].ToString());
                    Session["id"] = System.Web.HttpUtility.UrlEncode(dr["id"].ToString());
                    Response.Cookies["levels"].Value = System.Web.HttpUtility.UrlEncode(dr["levels"].ToString());
                    // Only the levels cookie gets a one-day expiry. The adminuser cookie has none,
                    // so it lasts only for the browser session, and the second levels write
                    // repeats the same value.
                    Response.Cookies["levels"].Expires = DateTime.Now.AddDays(1);
                    Response.Cookies["adminuser"].Value = System.Web.HttpUtility.UrlEncode(username1.Text.ToString());
                    Response.Cookies["levels"].Value = System.Web.HttpUtility.UrlEncode(dr["levels"].ToString());
                    // Session.Timeout is in minutes, so 3600 keeps the session for 60 hours of
                    // inactivity.
                    Session.Timeout = 3600;
                    Response.Write("<script language=javascript>alert('欢迎您登陆管理系统！');window.location.href='Default.aspx';</script>");
                }
                else
                {
                    Response.Write("<script language=javascript>alert('对不起,您输入的用户名或密码错误！')</script>");

                }
                conn.Close();
            }
        }
    }
}
