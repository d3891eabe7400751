/*
 * Lists articles through the listdate1 SqlDataSource, filtered by category from the query string.
 * Page_Load requires an admin session, builds a WHERE fragment from "classid0" (a top-level
 * category) or "classid", and sets the select, delete and update commands on every request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class admin_newslist : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {

            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }

        string class1 = callrequset("classid0");
        string class2 = callrequset("classid");
        // " 2=2 " is always true, so when neither value is numeric every article is listed.
        string x = " 2=2 ";
        if (IsNumeric(class1) == true)
        {
            x = "classid0=" + class1 + " ";
        }
        else
        {
            x = " 2=2 ";
        }
        // classid is tested after classid0 and overwrites its fragment, so ?classid0=3&classid=7
        // lists only classid=7.
        if (IsNumeric(class2) == true)
        {
            x = " classid=" + class2 + " ";
        }
        //获取明细管理
        listdate1.SelectCommand = "SELECT [id], [titlenew], [classid], [nr], [pic], [hot], [zuozhe], [tuijian], [shenghe], [titlecolor], [Nkey], [laiyuan] FROM [article] where 1=1 and " + x + " ORDER BY [id] DESC";
        listdate1.DeleteCommand = "Delete from article where ID=@ID";
        listdate1.UpdateCommand = "UPDATE dbo.article SET hot = @hot,zuozhe=@zuozhe,tuijian=@tuijian,shenghe=@shenghe,titlecolor=@titlecolor,Nkey=@Nkey,laiyuan=@laiyuan WHERE (id = @id)";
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

    private static bool IsNumeric(string str)
    {

        // Matches an optional minus sign, digits, and an optional dot with trailing digits, so
        // "1." and "-4.5" pass while "" and ".5" fail.
        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        return rex.IsMatch(str);
    }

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
            str = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return str.ToString();

    }

    /// <summary>
    /// Truncates to length characters and adds "...".
    /// </summary>
    public string strvalue(string value, int length)
    {
        if (value.Length > length)
        {
            value = value.Substring(0, length);
            value = value + "...";
            return value;
        }
        else
        {
            return value;
        }
    }
}
