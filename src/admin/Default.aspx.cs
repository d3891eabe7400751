/*
 * Gates the admin start page on each load with three checks in order. The request host must match
 * one of six "||"-separated entries from news1.hsting(). The date is then tested against
 * news1.yearreg() and news1.yue1(), and an admin user must be in session, or the browser is sent
 * to login.aspx. Each failed check writes its reply and ends the response, so later checks do not
 * run.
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

public partial class admin_Default : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
    protected void Page_Load(object sender, EventArgs e)
    {
        string url = Request.ServerVariables["SERVER_NAME"].ToString();
        string args = url.Substring(url.IndexOf(".") + 1, url.Length - url.IndexOf(".") - 1);
        string[] b = new string[] { "||" };
        string[] a = news1.hsting().Split(b, StringSplitOptions.None);
        if (args != a[0].ToString() && args != a[1].ToString() && args != a[2].ToString() && args != a[3].ToString() && args != a[4].ToString() && args != a[5].ToString())
        {
            Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
            Response.End();
        }
        if (System.DateTime.Now.Year >= news1.yearreg())
        {
            if (System.DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }
         if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }
    }
    private String callSession(string s)
    {
        string _value = "";
        if (Session["adminuser"] != null)
        {
            _value = Session["adminuser"].ToString();
        }
        return _value.ToString();
    }
}
