/*
 * Edits one article chosen by the numeric "id" query value. Page_Load repeats the host, date and
 * login guards. On first load it binds the top-level category list, reads the article and copies
 * its columns into the form, binding the subcategory list for the article's category before
 * selecting its subcategory. Button1_Click only saves an uploaded image and puts its path in pic
 * and Image1, and Button2_Click writes every form field back to the row, so an upload is kept only
 * after saving. ClassId_SelectedIndexChanged rebinds the subcategory list whenever the top
 * category changes.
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

public partial class admin_editnews : System.Web.UI.Page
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
        if (!IsPostBack)
        {
            SqlDataSource1.SelectCommand = "SELECT [id], [class] FROM [new_class] where class1=0 ORDER BY [id]";
            ClassId.DataBind();
            string id = callrequset("id");
            // The regex accepts forms such as "12", "-3" or "1.5" but not "" or ".5"; a
            // non-numeric id leaves the form unfilled.
            if (!IsNumeric(id))
            {
                id = "0";
            }
            else
            {
                DataTable dt = news1.readdt1("SELECT id,titlenew,Nkey,pic,zuozhe,nr,classid0,classid,laiyuan,titlecolor,tuijian,shenghe FROM [article] WHERE  id = " + id + " ", "article");
                // With a unique id this runs at most once, and a missing article leaves every
                // field empty.
                for (int i = 0, k = dt.Rows.Count; i < k; i++)
                {
                    // The top category must be selected first, because SqlDataSource2's query is
                    // built from it, and ClassId1 must be bound before its subcategory value can
                    // be selected.
                    ClassId.SelectedValue = dt.Rows[i]["classid0"].ToString();
                    SqlDataSource2.SelectCommand = "SELECT [id], [class] FROM [new_class] where class1=" + ClassId.SelectedValue + " ORDER BY [id]";
                    ClassId1.DataBind();
                    ClassId1.SelectedValue = dt.Rows[i]["classid"].ToString();
                    Title.Text = dt.Rows[i]["titlenew"].ToString();
                    Nkey.Text = dt.Rows[i]["Nkey"].ToString();
                    pic.Text = dt.Rows[i]["pic"].ToString();
                    Image1.ImageUrl = pic.Text;
                    zuozhe.Text = dt.Rows[i]["zuozhe"].ToString();
                    Content.Value = dt.Rows[i]["nr"].ToString();
                    laiyuan.Text = dt.Rows[i]["laiyuan"].ToString();
                    titlecolor.SelectedValue = dt.Rows[i]["titlecolor"].ToString();
                    tuijian.Checked = System.Convert.ToBoolean(dt.Rows[i]["tuijian"]);
                    shenghe.Checked = System.Convert.ToBoolean(dt.Rows[i]["shenghe"]);
                }

            }
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string filename1 = FileUpload1.FileName.ToString();
        DateTime Time = System.DateTime.Now;
        string strRandom = Time.ToString("yyyyMMddHHmmss") + filename1;
        // Takes the text after the last dot, so "a.b.JPG" gives "JPG", which fails the
        // case-sensitive test below; a name with no dot is taken whole.
        string kzm = filename1.Substring(filename1.LastIndexOf(".") + 1);
        // Under 10 bytes counts as no file chosen.
        if (FileUpload1.PostedFile.ContentLength < 10)
        {
            
            Response.Write("<script>alert('您没有选择上传文件')</script>");
        }
        else if (kzm == "gif" || kzm == "jpg" || kzm == "bmp" || kzm == "png")
        {

            // The stored name is a 14-digit timestamp followed by the original file name, so
            // uploads of the same name in different seconds get different names.
            FileUpload1.SaveAs(Server.MapPath("/upfile") + "/" + strRandom);
            // Only the form changes here; the article row keeps its old picture until Button2
            // saves.
            pic.Text = "/upfile/" + strRandom;
            Image1.ImageUrl = "/upfile/" + strRandom;   
        }
        else
        {
            Label2.Text = "文件类型不支持";
        }
    }

    protected void Button2_Click(object sender, EventArgs e)
    {
        string id = callrequset("id");
        // A non-numeric id makes the button do nothing.
        if (!IsNumeric(id))
        {
            id = "0";
        }
        else
        {
            SqlDataSource sd1 = new SqlDataSource();
            sd1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
            sd1.UpdateCommand = "Update [article] set titlenew=@titlenew,Nkey=@Nkey,pic=@pic,zuozhe=@zuozhe,nr=@nr,classid0=@classid0,classid=@classid,laiyuan=@laiyuan,titlecolor=@titlecolor,tuijian=@tuijian,shenghe=@shenghe where ID=@ID";
            sd1.UpdateParameters.Add("titlenew", Title.Text.Trim());
            sd1.UpdateParameters.Add("Nkey", Nkey.Text.Trim());
            sd1.UpdateParameters.Add("pic", pic.Text.Trim());
            sd1.UpdateParameters.Add("zuozhe", zuozhe.Text.Trim());
            sd1.UpdateParameters.Add("nr", Content.Value.Trim());
            sd1.UpdateParameters.Add("laiyuan", laiyuan.Text.Trim());
            sd1.UpdateParameters.Add("ClassID0", ClassId.SelectedValue.Trim());
            sd1.UpdateParameters.Add("ClassID", ClassId1.SelectedValue.Trim());
            sd1.UpdateParameters.Add("titlecolor", titlecolor.SelectedValue.Trim());
            // Boolean.GetHashCode returns 1 for true and 0 for false, so the flags are passed as
            // "1" or "0".
            sd1.UpdateParameters.Add("tuijian", tuijian.Checked.GetHashCode().ToString());
            sd1.UpdateParameters.Add("shenghe", shenghe.Checked.GetHashCode().ToString());
            sd1.UpdateParameters.Add("ID", id.Trim());
            int count = 0;
            // Any exception from the update is swallowed and leaves count at 0, so it reports the
            // same failure as when no row matched.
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
                Response.Write("<script language=javascript>alert('更新成功！')</script>");
            }
        }
    }
    /// <summary>
    /// Returns "" rather than null when the query key is absent, so callers can compare the result
    /// without null checks.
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
    private String callSession(string s)
    {
        string _value = "";
        if (Session["adminuser"] != null)
        {
            _value = Session["adminuser"].ToString();
        }
        return _value.ToString();
    }
    /// <summary>
    /// 获取 cookie
    /// </summary>
    private String callcookie(string s)
    {
        string _value = "";
        if (Request.Cookies[s ] != null)
        {
            _value = Server.HtmlEncode(Request.Cookies[s ].Value);
        }
        return _value.ToString();
    }
    /// <summary>
    /// Cuts value to length characters and appends six dots when it is longer, so
    /// strvalue("abcdef", 3) returns "abc......"; shorter or equal input is returned unchanged.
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
    /// <summary>
    /// Runs when the top category changes and rebinds the subcategory list from the newly selected
    /// value.
    /// </summary>
    protected void ClassId_SelectedIndexChanged(object sender, EventArgs e)
    {
        SqlDataSource2.SelectCommand = "SELECT [id], [class] FROM [new_class] where class1=" + ClassId.SelectedValue + " ORDER BY [id]";
        ClassId1.DataBind();
    }
}
