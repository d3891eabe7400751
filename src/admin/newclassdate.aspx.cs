/*
 * Adds, renames or deletes a row of new_class, with the mode taken from the "ation" query value.
 * Page_Load checks the admin session. On first load it fills the name from "e" and the number from
 * "id", enabling only the fields that the mode may change. OK1_Click requires a numeric number and
 * runs the matching insert, update or delete through a new SqlDataSource, reporting the affected
 * row count as success or failure. Unlike the other admin pages here, it has no host or date
 * check.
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

public partial class admin_newclassdate : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();

    /// <summary>
    /// Ignores s and always reads Session["adminuser"].
    /// </summary>
    private String callSession(string s)
    {
        string _value = "";
        if (Session["adminuser"] != null)
        {
            _value = Session["adminuser"].ToString();
        }
        return _value.ToString();
    }
    private String callrequset(string s)
    {
        string _value = "";
        if (Request.QueryString[s] != null)
        {
            // Request[s] looks in the query string first, so this returns the same value that was
            // just found non-null.
            _value = Request[s];
        }
        return _value.ToString();
    }
    /// <summary>
    /// 获取 cookie
    /// </summary>
    private String callcookie(string s)
    {
        string _value = "";
        if (Request.Cookies[s] != null)
        {
            _value = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return _value.ToString();
    }
    /// <summary>
    /// Cuts longer text to length characters plus three dots: strvalue("abcdef", 3) gives "abc...".
    /// </summary>
    public string strvalue(string value, int length)
    {
        if (value.Length > length)
        {
            value = value.Substring(0, length);
            value = value + "...";
            return value;
        }
        return value;
    }
    private static bool IsNumeric(string str)
    {
        System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        return reg1.IsMatch(str);
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }
        if (!IsPostBack)
        {
            classname1.Text = Server.UrlDecode(callrequset("e"));
            classid.Text = callrequset("id");
            check1.Text = callrequset("ation");

            // In add mode the number box keeps the id value but is locked; OK1_Click stores it as
            // class1 of the new row.
            if (callrequset("ation") == "add")
            {
                classname1.Text = "";
                classid.Enabled = false;
            }
            if (callrequset("ation") == "edit")
            {
                classid.Enabled = false;
            }
            // Delete mode locks both boxes, so only the row shown can be removed.
            if (callrequset("ation") == "del")
            {
                classid.Enabled = false;
                classname1.Enabled = false;
            }
        }
    }
    protected void OK1_Click(object sender, EventArgs e)
    {
        // A non-numeric number, including an empty box, makes the click do nothing.
        if (!IsNumeric(classid.Text))
        {

        }
        else
        {
            // The mode comes from the query string on each click, not from check1.
            if (callrequset("ation") == "add")
            {
                SqlDataSource sd1 = new SqlDataSource();
                sd1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
                sd1.InsertCommand = "Insert into new_class(class,class1) values (@class,@class1)";
                // Apostrophes become a full-width quote, "src" is spaced out with full-width
                // spaces and "%20" is removed; editing removes every "%" instead.
                sd1.InsertParameters.Add("class", classname1.Text.Replace("'", "‘").Replace("src", "s　r　c").Replace("%20", "").Trim());
                sd1.InsertParameters.Add("class1", classid.Text);
                int count = 0;
                try
                {
                    count = sd1.Insert();
                }
                catch
                {
                }
                // count stays 0 when the insert throws, because the exception is swallowed, so
                // errors and inserts that add nothing both report failure.
                if (count == 0)
                {
                    Response.Write("<script language=javascript>alert('添加失败！')</script>");

                }
                else
                {
                    Response.Write("<script language=javascript>alert('添加成功！')</script>");
                    // Clearing the box after success lets another category be typed under the same
                    // parent.
                    classname1.Text = "";
                }

            }
            if (callrequset("ation") == "edit")
            {
                SqlDataSource sd1 = new SqlDataSource();
                sd1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
                sd1.UpdateCommand = "Update [new_class] set class=@class  where ID=@ID";
                sd1.UpdateParameters.Add("class", classname1.Text.Replace("'", "‘").Replace("src", "s　r　c").Replace("%", "").Trim());
                sd1.UpdateParameters.Add("ID", classid.Text);

                int count = 0;
                try
                {
                    count = sd1.Update();
                }
                catch
                {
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
            if (callrequset("ation") == "del")
            {
                SqlDataSource sd1 = new SqlDataSource();
                sd1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
                sd1.DeleteCommand = "Delete from new_class where ID=@ID";
                sd1.DeleteParameters.Add("ID", classid.Text);

                int count = 0;
                try
                {
                    count = sd1.Delete();
                }
                catch
                {
                }
                if (count == 0)
                {
                    Response.Write("<script language=javascript>alert('删除失败！')</script>");

                }
                else
                {
                    // The URL server variable holds the path without the query string, so the page
                    // reloads with no mode and no selected row.
                    Response.Redirect(Request.ServerVariables["URL"].ToString());
                }

            }
        }
    }
}
