/*
 * Gates on the admin session: when the "adminuser" session value is missing or empty, it writes a
 * script that shows an alert and sends the browser to login.aspx, then ends the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class admin_newssec : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {

            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }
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
}
