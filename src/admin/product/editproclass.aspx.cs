/*
 * Admin page that adds, renames or deletes one row of webpage_proclass, choosing the action from
 * the "ation" query value. Page_Load first requires a non-empty "adminuser" session value. On the
 * first request it fills the name and id boxes from the "e" and "id" query values and disables the
 * fields the chosen action must not change. OK1_Click runs on postback: it checks that the id box
 * is numeric, then runs a parameterised insert, update or delete through a new SqlDataSource. It
 * reports the affected-row count with a script alert and goes back to addproclass.aspx on success,
 * and Button1_Click just returns to that page.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using FredCK.FCKeditorV2;
using System.IO;  //引用了StreamReader和StreamWriter的命名空间

public partial class admin_product_editproclass : System.Web.UI.Page
{
    /// <summary>
    /// Returns the named value, or "" when the query string lacks the key; the check reads
    /// QueryString but the value comes through Request[s], whose lookup starts with the query
    /// string.
    /// </summary>
    private string callrequset(string s)
    {
        string str;
        str = "";

        if (Request.QueryString[s] != null)
        {
            str = Request[s];
        }
        return str.ToString();
    }
    /// <summary>
    /// Returns the HTML-encoded cookie value, so a stored a&lt;b comes back as a&amp;lt;b, or ""
    /// when the cookie is absent.
    /// </summary>
    private string callcookie(string s)
    {
        string str;
        str = "";
        if (Request.Cookies[s] != null)
        {
            str = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return str.ToString();
    }
    /// <summary>
    /// Cuts to length characters and appends "...", so strvalue("abcdef", 3) gives "abc...";
    /// shorter or equal strings come back unchanged, and a null value throws.
    /// </summary>
    public string strvalue(String value, int length)    //截取字符串
    {
        if (value.Length > length)
        {
            value = value.Substring(0, length);
            value += "...";
            return value;
        }
        else
        {
            return value;
        }
    }
    /// <summary>
    /// Accepts an optional minus, at least one digit, an optional dot, then more digits: "12",
    /// "-3", "4." and "4.5" match, while "", ".5", "+1" and "1e3" do not.
    /// </summary>
    private static bool IsNumeric(string str)
    {
        Regex reg1 = new Regex(@"^[-]?\d+[.]?\d*$");
        return reg1.IsMatch(str);
    }
    /// <summary>
    /// The argument is ignored; the "adminuser" session key is always read, giving "" when the
    /// session holds none.
    /// </summary>
    private string callSession(string s)
    {
        string str;
        str = "";
        if (Session["adminuser"] != null)
        {
            str = Session["adminuser"].ToString();
        }
        return str.ToString();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing or expired login session shows an alert, redirects to login.aspx and ends the
        // response before any field is filled.
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }
        else
        {
            // Fields are filled only on the first request, so that text typed by the user survives
            // the postback that reaches OK1_Click.
            if (!IsPostBack)
            {
                classname1.Text = Server.UrlDecode(callrequset("e"));
                classid.Text = callrequset("id");
                check1.Text = callrequset("ation");
                // For add the name box starts empty, while the disabled id box keeps the query id,
                // which the insert later writes to both classid1 and classid2.
                if (callrequset("ation") == "add")
                {
                    classname1.Text = "";
                    classid.Enabled = false;
                }
                if (callrequset("ation") == "edit")
                {
                    classid.Enabled = false;
                }
                // Both boxes are locked for delete, so the row removed is the one named by the
                // query id.
                if (callrequset("ation") == "del")
                {
                    classid.Enabled = false;
                    classname1.Enabled = false;
                }
            }
        }
    }

    protected void OK1_Click(object sender, EventArgs e)
    {
        // A non-numeric id box, including an empty one, makes the click do nothing and show no
        // message.
        if (IsNumeric(classid.Text) == false)
        {

        }
        else
        {
            // The action is read again from the query string rather than from check1, so the
            // postback URL must still carry "ation".
            if (callrequset("ation") == "add")
            {
                SqlDataSource sd1 = new SqlDataSource();
                sd1.ConnectionString = ConfigurationManager.ConnectionStrings["connectionString"].ToString();
                sd1.InsertCommand = "Insert into webpage_proclass(class,classid1,classid2) values (@class,@classid1,@classid2)";
                // Apostrophes become a full-width quote, "src" is spaced out, and literal "%20" is
                // removed before trimming; the edit branch removes every "%" instead.
                sd1.InsertParameters.Add("class", classname1.Text.Replace("'", "‘").Replace("src", "s　r　c").Replace("%20", "").Trim());
                sd1.InsertParameters.Add("classid1", classid.Text);
                sd1.InsertParameters.Add("classid2", classid.Text);
                int rows;
                rows = 0;
                // Any exception from Insert is swallowed and leaves rows at 0, so it is reported
                // with the failure alert.
                try
                {
                    rows = sd1.Insert();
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
                    Response.Write("<script language=javascript>alert('添加成功！');window.location.href='addproclass.aspx';</script>");
                    classname1.Text = "";
                }
            }
            if (callrequset("ation") == "edit")
            {
                SqlDataSource sd1 = new SqlDataSource();
                sd1.ConnectionString = ConfigurationManager.ConnectionStrings["connectionString"].ToString();
                // Only the class name changes; the row is matched by ID against the id box.
                sd1.UpdateCommand = "Update [webpage_proclass] set class=@class  where ID=@ID";
                sd1.UpdateParameters.Add("class", classname1.Text.Replace("'", "‘").Replace("src", "s　r　c").Replace("%", "").Trim());
                sd1.UpdateParameters.Add("ID", classid.Text);
                int rows;
                rows = 0;
                try
                {
                    rows = sd1.Update();
                }
                catch
                {
                }
                if (rows == 0)
                {
                    Response.Write("<script language=javascript>alert('更新失败！')</script>");
                }
                else
                {
                    Response.Write("<script language=javascript>alert('修改成功！');window.location.href='addproclass.aspx';</script>");
                }
            }
            if (callrequset("ation") == "del")
            {
                SqlDataSource sd1 = new SqlDataSource();
                sd1.ConnectionString = ConfigurationManager.ConnectionStrings["connectionString"].ToString();
                // Zero rows affected, including a swallowed exception, shows the failure alert and
                // stays on this page.
                sd1.DeleteCommand = "Delete from webpage_proclass where ID=@ID";
                sd1.DeleteParameters.Add("ID", classid.Text);
                int rows;
                rows = 0;
                try
                {
                    rows = sd1.Delete();
                }
                catch
                {
                }
                if (rows == 0)
                {
                    Response.Write("<script language=javascript>alert('删除失败！');</script>");
                }
                else
                {
                    Response.Write("<script language=javascript>alert('删除成功！');window.location.href='addproclass.aspx';</script>");
                }
            }
        }
    }
    /// <summary>
    /// Sends the browser back to the class list without saving anything.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        Response.Write("<script language=javascript>window.location.href='addproclass.aspx';</script>");
    }

    string conStr = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();

}
