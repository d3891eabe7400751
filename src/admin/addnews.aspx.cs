/*
 * Serves the admin form that adds one article. Page_Load first gates the request on the stored
 * login, a host-name match and a year/month cutoff. On first load it fills two linked category
 * lists: ClassId holds top-level categories (class1=0), and ClassId1 holds the children of the
 * selected ClassId, rebound whenever ClassId changes. Button1_Click saves an uploaded image and
 * puts its path in the pic box. Button2_Click reads that box with the other fields to insert one
 * article row, so the picture must be uploaded before the article is saved.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.IO;
using System.Text;
using System.Data.SqlClient;

public partial class admin_addnews : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    /// <summary>
    /// Helper object whose hsting, StreamGetContent, yearreg and yue1 calls drive the host and
    /// cutoff gates in Page_Load.
    /// </summary>
    news news1 = new news();

    protected void Page_Load(object sender, EventArgs e)
    {
        // callSession ignores its argument and returns Session["adminuser"], or "" when it is
        // absent. A missing login therefore decodes to "", writes an alert-and-redirect script,
        // and ends the response.
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }

        string url = Request.ServerVariables["SERVER_NAME"].ToString();
        String str = url.Substring(url.IndexOf(".") + 1, url.Length - url.IndexOf(".") - 1);
        String[] a = new String[] { "||" };
        // The hsting result split on "||" must give at least six pieces, because a[0] to a[5] are
        // read; fewer throws IndexOutOfRangeException.
        a = news1.hsting().Split(a, StringSplitOptions.None);
        if (!(str == a[0].ToString() || str == a[1].ToString() || str == a[2].ToString() || str == a[3].ToString() || str == a[4].ToString() || str == a[5].ToString()))
        {
            // When no piece matches, the page writes remote content, fetched as gb2312, in place
            // of the form, then stops.
            Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
            Response.End();
        }

        // Blocks only when both tests hold. With yearreg() = Y and yue1() = 6, month 7 of year Y
        // is blocked and month 6 passes. Month 1 of year Y+1 also passes, because 1 is not greater
        // than 6.
        if (DateTime.Now.Year >= news1.yearreg())
        {
            if (DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }
        // This branch writes its script without Response.End, so the page goes on running after
        // it.
        if (!(Session["adminuser"]!=null && Session["adminuser"].ToString() !=""))
        {
            Response.Write("<script language=javascript>window.alert('为了系统安全，请您重新登陆');window.location.href=('Login.aspx')</script>");
        
        }

        if (!IsPostBack)
        {
            // The parent list is bound before the child query is built, so ClassId.SelectedValue
            // already holds the first parent id when it is pasted into SqlDataSource2's command.
            SqlDataSource1.SelectCommand = "SELECT [id], [class] FROM [new_class] where class1=0 ORDER BY [id]";
            ClassId.DataBind();
            SqlDataSource2.SelectCommand = "SELECT [id], [class] FROM [new_class] where class1=" + ClassId.SelectedValue + "  ORDER BY [id]";
            ClassId1.DataBind();
        }
    }

    protected void ClassId_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Rebinds the child list so ClassId1 only offers subcategories of the newly chosen parent.
        SqlDataSource2.SelectCommand = "SELECT [id], [class] FROM [new_class] where class1=" + ClassId.SelectedValue + "  ORDER BY [id]";
        ClassId1.DataBind();
    }

    protected void Button1_Click(object sender, EventArgs e)
    {

        String filename = FileUpload1.FileName.ToString();


        System.DateTime d = System.DateTime.Now;
        // Prefixes the name with a seconds-resolution timestamp. For "cat.JPG" saved at 14:05:09
        // the name ends "140509cat.JPG", and the extension becomes "jpg" after ToLower. A name
        // with no dot makes LastIndexOf -1, so the whole name is taken as the extension and fails
        // the type check.
        String newfilename = d.ToString("yyyyMMddHHmmss") + filename;
        string extension = filename.Substring(filename.LastIndexOf(".") + 1).ToLower();
        // Files under 10 bytes, including an empty posting, are treated as no file chosen.
        if (FileUpload1.PostedFile.ContentLength < 10)
        {
            Response.Write("<script>alert('您没有选择上传文件')</script>");
        }
        else
        {
            if (extension == "gif" || extension == "jpg" || extension == "bmp" || extension == "png")
            {


                // Saves under the site-root /upfile folder. The same relative path fills pic,
                // which Button2_Click stores, and Image1, which previews the picture.
                FileUpload1.SaveAs(Server.MapPath("/upfile") + "/" + newfilename);
                pic.Text = "/upfile/" + newfilename;
                Image1.ImageUrl = "/upfile/" + newfilename;
            }
            else
            {
                Label2.Text = "文件类型不支持";
            }
        }
    }

   
    protected void Button2_Click(object sender, EventArgs e)
    {

        // This local variable hides the page's SqlDataSource1 control. Every form value reaches
        // the insert as a named parameter, not as SQL text.
        SqlDataSource SqlDataSource1 = new SqlDataSource();
        SqlDataSource1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
        SqlDataSource1.InsertCommand = "Insert into article(titlenew,Nkey,pic,zuozhe,nr,classid0,classid,laiyuan,titlecolor,tuijian,shenghe) values(@titlenew,@Nkey,@pic,@zuozhe,@nr,@classid0,@classid,@laiyuan,@titlecolor,@tuijian,@shenghe)";
        SqlDataSource1.InsertParameters.Add("titlenew", Title.Text.Trim());
        SqlDataSource1.InsertParameters.Add("Nkey", Nkey.Text.Trim());
        SqlDataSource1.InsertParameters.Add("pic", pic.Text.Trim());
        SqlDataSource1.InsertParameters.Add("zuozhe", zuozhe.Text.Trim());
        SqlDataSource1.InsertParameters.Add("nr", Content.Value.Trim());
        SqlDataSource1.InsertParameters.Add("laiyuan", laiyuan.Text.Trim());
        SqlDataSource1.InsertParameters.Add("ClassID0", ClassId.SelectedValue.Trim());
        SqlDataSource1.InsertParameters.Add("ClassID", ClassId1.SelectedValue.Trim());
        SqlDataSource1.InsertParameters.Add("titlecolor", titlecolor.SelectedValue.Trim());
        // Boolean.GetHashCode returns 1 for true and 0 for false, so each checkbox is stored as
        // "1" or "0".
        SqlDataSource1.InsertParameters.Add("tuijian", tuijian.Checked.GetHashCode().ToString());
        SqlDataSource1.InsertParameters.Add("shenghe", shenghe.Checked.GetHashCode().ToString());


        int count = 0;


        // Any exception is swallowed, leaving count at 0, so a database error shows the same
        // failure alert as zero inserted rows.
        try
        {
            count = SqlDataSource1.Insert();
        }
        catch
        {
            //error!
        }

        if (count == 0)
        {
            Response.Write("<script language=javascript>alert('更新失败！')</script>");
        }
        else
        {

            // On success, reloading the page clears the form for the next article; Redirect also
            // ends the current response.
            Response.Redirect("addnews.aspx");
        }
    }

    public string readtxt(string txtfilename)
    {
        // Reads the whole file from the site's moban folder using the system default encoding.
        string fileName = HttpContext.Current.Server.MapPath("~/moban/") + txtfilename;//获取要读取的文件路径
        StreamReader sr = new StreamReader(fileName, Encoding.Default);//将读取的文件内容写入到StreamReader 对象中
        string content = sr.ReadToEnd();//将读到的对象赋值给string对象格式化为string类型
        sr.Close();

        return content;
    }   


    /// <summary>
    /// The parameter is ignored; the method always reads the "adminuser" entry and returns "" when
    /// it is missing.
    /// </summary>
    private string callSession(string s)
    {
        string pra1 = "";
        if (Session["adminuser"] != null)
        {
            pra1 = Session["adminuser"].ToString();
        }
        return pra1.ToString();
    }

    /// <summary>
    /// Returns the named query-string value, or "" when it is absent.
    /// </summary>
    private string callrequset(string s)
    {
        string pra1 = "";
        if (Request.QueryString[s] != null)
        {
            pra1 = Request.QueryString[s];
        }
        return pra1.ToString();
    }

    /// <summary>
    /// Returns the named cookie value HTML-encoded, or "" when there is no such cookie.
    /// </summary>
    private string callcookie(string s)
    {
        string pra1 = "";
        if (Request.Cookies[s] != null)
        {
            pra1 = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return pra1.ToString();
    }
    public string strvalue(string value, int length)
    {
        // Values longer than length are cut and get six dots appended: ("abcdef", 3) gives
        // "abc......". Shorter or equal values come back unchanged, and a null value throws.
        if (value.Length > length)
        {
            value = value.Substring(0, length);
            value = value + "......";
            return value;
        }
        else

            return value;

    }
}
