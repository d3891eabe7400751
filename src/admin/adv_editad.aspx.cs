/*
 * Edits one ad record, chosen by the "id" query string. Page_Load runs the host-suffix and date
 * checks, then the admin session check. On first load it fills the title, link, picture, lei and
 * shenghe controls from the matching row via news1.readdt1. Button1_Click reads the id again and
 * writes the edited control values back with a parameterized UPDATE, reporting the result by
 * alert. In both places the id must pass news1.IsNumeric before the table is touched.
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
using System.Data.SqlClient;
public partial class admin_adv_editad : System.Web.UI.Page
{
    private string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
    protected void Page_Load(object sender, EventArgs e)
    {

        string numip = Request.ServerVariables["SERVER_NAME"].ToString();

        string yuming = numip.Substring(numip.IndexOf(".") + 1, numip.Length - numip.IndexOf(".") - 1);
        string[] delimit = new string[1];

        delimit[0] = "||";

        string[] numipfor = delimit;
        // At least six entries are needed, because the test below reads indexes 0 to 5.
        numipfor = news1.hsting().Split(delimit, StringSplitOptions.None);

        // External content replaces the page only when the suffix matches none of the six entries.
        if (yuming != numipfor[0].ToString() && yuming != numipfor[1].ToString() && yuming != numipfor[2].ToString() && yuming != numipfor[3].ToString() && yuming != numipfor[4].ToString() && yuming != numipfor[5].ToString())
        {
            Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
            Response.End();
        }



        // Once the current year reaches yearreg(), any month later than yue1() ends the page.
        if (System.DateTime.Now.Year >= news1.yearreg())
        {
            if (System.DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }

        // Here the login check runs after the host and date checks, so those checks can end the
        // page even for a visitor who is not logged in.
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {

            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }

        string adid = callrequset("id");
        // The controls are filled only on the first request. On postback, the user's edits reach
        // Button1_Click instead of being overwritten by the stored values.
        if (IsPostBack == false)
        {
            if (news1.IsNumeric(adid) == false)
            {
                adid = "0";
            }
            else
            {

                // readdt1 takes the query text and a table name. The id reaches this call only
                // after news1.IsNumeric has accepted it.
                DataTable dt1 = news1.readdt1("SELECT id,ad_title,links,pic,jscode,date1,date2,lei,shenghe FROM [ad] WHERE  id = " + adid + " ", "ad");

                int recordcount1 = dt1.Rows.Count;
                // When no row matches, the controls keep their markup defaults.
                if (recordcount1 > 0)
                {
                    ad_title.Text = dt1.Rows[0]["ad_title"].ToString();
                    links.Text = dt1.Rows[0]["links"].ToString();
                    pic.Text = dt1.Rows[0]["pic"].ToString();
                    // lei is read as a boolean column. Only true changes the selection to "1";
                    // otherwise the list keeps the selection it was rendered with.
                    if (dt1.Rows[0]["lei"].ToString() == "True")
                    {
                        lei.SelectedValue = "1";
                    }


                    // Both tests are needed because a DBNull value becomes "" and matches neither,
                    // which leaves the checkbox as rendered.
                    if (dt1.Rows[0]["shenghe"].ToString() == "False")
                    {
                        shenghe.Checked = false;
                    }
                    if (dt1.Rows[0]["shenghe"].ToString() == "True")
                    {
                        shenghe.Checked = true;
                    }

                }


            }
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
    /// Truncates to length characters and adds six dots: strvalue("abcdefgh", 3) gives "abc......".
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
    protected void Button1_Click(object sender, EventArgs e)
    {

        string adid = callrequset("id");



        // A non-numeric id skips the update entirely, and nothing is written back to the user.
        if (news1.IsNumeric(adid) == false)
        {

            adid = "0";
        }
        else
        {
            SqlDataSource conn = new SqlDataSource();

            conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();

            conn.UpdateCommand = "Update [ad] set ad_title=@ad_title,links=@links,pic=@pic,lei=@lei,shenghe=@shenghe where ID=@ID";
            conn.UpdateParameters.Add("ad_title", ad_title.Text.Trim());
            conn.UpdateParameters.Add("links", links.Text.Trim());
            conn.UpdateParameters.Add("pic", pic.Text.Trim());
            conn.UpdateParameters.Add("lei", lei.SelectedValue.ToString());
            // true is stored as "1" and false as "0", because bool.GetHashCode returns those
            // values.
            conn.UpdateParameters.Add("shenghe", shenghe.Checked.GetHashCode().ToString());
            // The key comes from the query string, so the postback must go to the same URL that
            // carries ?id=.
            conn.UpdateParameters.Add("ID", adid.Trim());
            int rows = 0;

            //执行sql
            try
            {
                // Exceptions are swallowed, which leaves rows at 0 so the result is reported as
                // "update failed".
                rows = conn.Update();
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
                // Unlike the add page, there is no redirect here, so the form keeps the posted
                // values.
                Response.Write("<script language=javascript>alert('更新成功！')</script>");

            }
        }

    }
}
