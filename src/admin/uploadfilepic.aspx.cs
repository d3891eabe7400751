/*
 * Uploads an image for a field on the window that opened this page. Page_Load applies the same
 * host, date and admin-session guards as the other admin pages. uploadf_Click saves a gif, jpg,
 * bmp or png file under /upfile/pro with a generated name. It then writes script that puts the
 * saved path into the opener's form field named by the "getfrom" and "getvalue" query values, and
 * closes the window.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class admin_uploadfilepic : System.Web.UI.Page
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
        string admin = HttpUtility.UrlDecode(callSession("adminuser"));

        if (admin == "")
        {
           
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }
    }
    /// <summary>
    /// Ignores s and reads only Session["adminuser"].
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
    protected void uploadf_Click(object sender, EventArgs e)
    {
        string filePath = "";
        string f = callrequset("getfrom");
        string f1 = callrequset("getvalue");

        string FileName = FileUpload1.FileName.ToString();
        // Text after the last dot; it is lowercased in the test below, so "A.PNG" is accepted.
        string FileExtension = FileName.Substring(FileName.LastIndexOf(".") + 1);
        string strfile = "";
        // Files under 10 bytes count as no file chosen.
        if (FileUpload1.PostedFile.ContentLength < 10)
        {
            Response.Write("<script>alert('您没有选择上传文件')</script>");
        }
        else
        {
            if (FileExtension.ToLower() == "gif" || FileExtension.ToLower() == "jpg" || FileExtension.ToLower() == "bmp" || FileExtension.ToLower() == "png")
            {
                // Seeding with the current millisecond means two Random instances made in the same
                // millisecond give the same x.
                Random rd = new Random(DateTime.Now.Millisecond);
                // Next(1, 999) returns 1 to 998, so x runs from 1001 to 1998.
                int x = rd.Next(1, 999) + 1000;
                // The name is a 14-digit timestamp, four random digits and the lowercased
                // extension; the original file name is dropped.
                strfile = DateTime.Now.ToString("yyyyMMddHHmmss") + x.ToString() + "." + FileExtension.ToLower();
                FileUpload1.SaveAs(Server.MapPath("/upfile/pro") + "/" + strfile);
                filePath = "/upfile/pro/" + strfile;
                Response.Write(filePath + " 文件上传成功！<a href=\"" + Request.ServerVariables["URL"].ToString() + "\">重新上传文件</a>");
                // f names the opener's form and f1 its field, and both are escaped for the quoted
                // script literals; filePath is built only from fixed text, digits and an allowed
                // extension.
                Response.Write("<script>window.opener.document['" + HttpUtility.JavaScriptStringEncode(f) + "']['" + HttpUtility.JavaScriptStringEncode(f1) + "'].value='" + filePath + "';</script>");
                // Closing the window returns the user to the opener, whose field now holds the
                // path.
                Response.Write("<script>window.alert('文件上传成功!');window.close();</script>");
            }
            else
            {
                Response.Write("<script>alert('您选择的文件类型不支持！')</script>");
            }
        }
    }
    /// <summary>
    /// Returns "" for an absent key, so a missing getfrom or getvalue gives empty names in the
    /// script.
    /// </summary>
    private String callrequset(string s)
    {
        string _value = "";
        if (Request.QueryString[s] != null)
        {
            _value = Request.QueryString[s];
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
    /// Longer text is cut to length characters plus six dots.
    /// </summary>
    public string strvalue(string value, int length)
    {
        if (value.Length > length)
        {
            value = value.Substring(0, length);
            value = value + "......";
            return value;
        }
        return value;
    }
    private static bool IsNumeric(string str)
    {
        System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        return reg1.IsMatch(str);
    }
}
