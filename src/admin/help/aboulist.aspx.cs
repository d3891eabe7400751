/*
 * Admin page that adds a help_1 record from a title and an identifier typed into the form.
 * Page_Load calls callSession, which first checks the host name and the date against values from
 * news and ends the response if either check fails. It then returns the adminuser session value,
 * and an empty value sends the browser to login.aspx. Button1_Click checks the title length and
 * inserts the row through a parameterised SqlDataSource.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class admin_help_aboulist : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
  private string callSession(string s)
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

        // Ends the response when the year is at least yearreg() and the month is greater than
        // yue1(). In a later year, a month at or below yue1() still passes.
        if (System.DateTime.Now.Year >= news1.yearreg())
        {
            if (System.DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }

        string temp = "";
        if (Session["adminuser"] != null)
        {
            temp = Session["adminuser"].ToString();
        }
        return temp.ToString();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.End stops the request, so an unauthenticated request never reaches the button
        // handler.
        if (System.Web.HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        //开始增加新纪录
        if (this.biaotext.Text.Length < 2 || this.biaotext.Text.Length > 20)
        {
            Response.Write("<script language=javascript>alert('添加失败，标题长度不符！')</script>");
            return;
        }
        // The length check uses the untrimmed text but the trimmed text is stored. For example, "
        // a " passes as length 3 and is saved as "a".
        SqlDataSource SqlDataSource1 = new SqlDataSource();
        SqlDataSource1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
        SqlDataSource1.InsertCommand = "Insert into help_1(title1,biaoshi) values (@title1,@biaoshi)";
        SqlDataSource1.InsertParameters.Add("title1", this.biaotext.Text.Trim());
        SqlDataSource1.InsertParameters.Add("biaoshi", this.biaoshi.Text.Trim());
        int Count = 0;
        try
        {
            Count = SqlDataSource1.Insert();
        }
        catch { }
        // Insert exceptions are swallowed and leave Count at 0. A database error therefore shows
        // the same failure alert as an insert that affected no rows.
        if (Count == 0)
        {
            Response.Write("<script language=javascript>alert('添加失败！')</script>");
        }
        else
        {
            Response.Write("<script language=javascript>alert('添加成功！')</script>");
        }

    }
}
