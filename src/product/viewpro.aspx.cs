/*
 * Shows one product's detail page by filling templates through news1.readjbxx with a single
 * product row. Page_Load runs the same host and year/month checks as the list page and requires a
 * numeric id query value. It then adds one to that product's hot counter and reads the product
 * only if its shenghe column is 1. The detail template gets breadcrumb names, the left menu, the
 * category tree from proclass and proclass1, and the product's columns. It is written between the
 * header and the footer, followed by content fetched from a remote address. A missing or
 * unapproved product gets the plain header and a script alert instead.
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
using System.IO;

public partial class product_viewpro : System.Web.UI.Page
{
    /// <summary>
    /// Taken from the "ConnectionString" configuration entry when the page is created and used by
    /// proclass and proclass1.
    /// </summary>
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    /// <summary>
    /// Helper instance for templates, lookups, product queries and the host and date checks.
    /// </summary>
    news news1 = new news();
    /// <summary>
    /// Collects the header, detail body and footer before the single write.
    /// </summary>
    string quangju = "";
    //读取文本
    public string readtxt(string txtfilename)
    {
        // Resolves the file name under the site's ~/template/ folder and reads the whole file
        // using the system's default code page; a missing file makes the StreamReader constructor
        // throw.
        string path = System.Web.HttpContext.Current.Server.MapPath("~/template/") + txtfilename;
        StreamReader objReader = new StreamReader(path, System.Text.Encoding.Default);
        string sReadoutstri = objReader.ReadToEnd();
        objReader.Close();
        return sReadoutstri;
    }
    /// <summary>
    /// Gives an empty string instead of null for an absent key, which IsNumeric then rejects.
    /// </summary>
    private string callrequset(string s)
    {
        string temp = "";

        if (Request.QueryString[s] != null)
        {
            temp = Request.QueryString[s];
        }

        return temp.ToString();
    }

    private string callcookie(string s)
    {
        string temp = "";

        // A present cookie is returned HTML-encoded; an absent one yields "".
        if (Request.Cookies[s] != null)
        {
            temp = Server.HtmlEncode(Request.Cookies[s].Value);
        }

        return temp.ToString();
    }
    /// <summary>
    /// 截取字符串
    /// </summary>
    /// <param name="value"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public string strvalue(String value, int length)
    {
        //如果字符串长度大于要截取的字符串的长度，截取该字符串


        if (value.Length > length)
        {
            //从字符串0开始截取length的字符串，赋值给新的value
            value = value.Substring(0, length);
            //加上"..."号
            value += "...";
            //返回value
            return value;
        }
        else
        {
            //返回值
            return value;
        }
    }
    /// <summary>
    /// 判断字符串是否为数字
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private static bool IsNumeric(string str)
    {
        // Matches an optional minus, digits, and an optional dot with trailing digits, so "7" and
        // "7.5" pass but "" and "abc" fail.
        System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        return reg1.IsMatch(str);
    }

    /// <summary>
    /// 翻页函数
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="count"></param>
    /// <param name="page"></param>
    /// <param name="pagesize"></param>
    /// <param name="xcid"></param>
    /// <returns></returns>
    private string callpage(string filename, int count, int page, int pagesize, string xcid)
    {
        string returnstring = "";
        // Rounds up: 13 items at 12 per page gives 13 % 12 = 1, so 1 + 1 = 2 pages. Zero items
        // gives 0 pages and only plain labels.
        int pagecount = 1;
        if (count % pagesize == 0)
        {
            pagecount = count / pagesize;
        }
        else
        {
            pagecount = count / pagesize + 1;
        }

        if (pagecount > 1 && page > 1)
        {
            // Links here put xcid first as its own parameter, filename?xcid=VALUE&page=N, while
            // the list page adds its filter pairs after page.
            returnstring += "<a href=" + filename + "?xcid=" + xcid + "&page=1>首 页</a>&nbsp;&nbsp;";
            returnstring += "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page - 1) + ">上一页</a>&nbsp;&nbsp;";
        }
        else
        {
            returnstring += "首 页&nbsp;&nbsp;";
            returnstring += "上一页&nbsp;&nbsp;";
        }

        // The last two entries become links only while page is below pagecount.
        if (pagecount > 1 && page < pagecount)
        {
            returnstring += "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page + 1) + ">下一页</a>&nbsp;&nbsp;";
            returnstring += "<a href=" + filename + "?xcid=" + xcid + "&page=" + pagecount + ">末 页</a>&nbsp;&nbsp;";
            return returnstring.ToString();
        }
        else
        {
            returnstring += "下一页&nbsp;&nbsp;";
            returnstring += "末 页&nbsp;&nbsp;";
            return returnstring.ToString();
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {

        //防止oem版本
        string getdomain = Request.ServerVariables["SERVER_NAME"].ToString();
        string getdomainame = getdomain.Substring(getdomain.IndexOf(".") + 1, getdomain.Length - getdomain.IndexOf(".") - 1);
        String[] strSeparator = new String[] { "||" };
        String[] hostse1 = news1.hsting().Split(strSeparator, System.StringSplitOptions.None);
        // hsting() must give at least six "||"-separated entries; a host matching none of them
        // ends the response with no output.
        if (getdomainame != hostse1[0].ToString() && getdomainame != hostse1[1].ToString() && getdomainame != hostse1[2].ToString() && getdomainame != hostse1[3].ToString() && getdomainame != hostse1[4].ToString() && getdomainame != hostse1[5].ToString())
        {
            Response.End();
        }
        // The month test applies only once the year test passes: both the year bound from
        // news1.yearreg() and the month bound from news1.yue1() must be met before the message is
        // written.
        if (DateTime.Now.Year >= news1.yearreg())
            if (DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！"); Response.End();
            }
        string id = callrequset("id");//商品ID
        // Any id that fails IsNumeric, including a missing one, writes a message and Response.End
        // stops the page, so the else branch always has a numeric id.
        if (IsNumeric(id) == false)
        {
            Response.Write("请正确打开网站!");
            Response.End();
        }
        else
        {
            //刷新点击次数
            SqlDataSource sd1 = new System.Web.UI.WebControls.SqlDataSource();
            sd1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
            // The update uses the @ID parameter and has no shenghe condition, so the counter rises
            // for any existing id, including products the select below will not show.
            sd1.UpdateCommand = "Update [webpage_pro] set hot=hot+1  where ID=@ID";
            sd1.UpdateParameters.Add("ID", id.Trim());
            int rows = 0;
            try
            {
                // Any exception from Update is swallowed and rows stays 0, so a database error and
                // an id with no matching row both lead to the same alert; the page still goes on
                // to render.
                rows = sd1.Update();
            }
            catch { }
            if (rows == 0)
            {
                Response.Write("<script language=javascript>alert('更新失败！')</script>");
            }




            DataTable dt = news1.readdt1("select id,classid1,classid2,proname,proguige,projiage,pro_pic,Nkey,miaoshu,Content,Content1,hot,ordername,userid,tuijian,shenghe,titlecolor,shiping from webpage_pro where shenghe=1 and id=" + id + "", "webpage_pro");
            int count = dt.Rows.Count;
            // count is 0 when no row has this id or its shenghe is not 1, which selects the
            // not-found branch.
            if (count > 0)
            {
                //读取头部文件
                quangju = news1.readjbxx(" - " + dt.Rows[0]["proname"].ToString(), "product/top.html");
                string vp = news1.readjbxx("商品信息", "product/viewpro.html");
                string bottom = news1.readjbxx("商品信息", "bottom.html");
                string prolist = news1.readjbxx("商品信息", "product/shangping.html");
                string leftproclass = news1.readjbxx(" - 产品信息", "product/left.html");
                //绑定架构
                string class1 = news1.readdb("class", "webpage_proclass", "id=1");
                // The second breadcrumb level is named after the product's classid2 column and
                // falls back to category 2 when that value is empty or not numeric.
                string classid1 = dt.Rows[0]["classid2"].ToString();
                if (IsNumeric(classid1) == false)
                {
                    classid1 = "2";
                }

                string class2 = news1.readdb("class", "webpage_proclass", "id=" + classid1 + "");
                vp = vp.Replace("{$class1}", class1).ToString();
                vp = vp.Replace("{$class2}", class2).ToString();

                // {$shangping} and {$leftall} are inserted before {$class_1} and the product
                // placeholders are replaced, so those placeholders are filled inside the inserted
                // templates as well.
                vp = vp.Replace("{$shangping}", prolist);
                vp = vp.Replace("{$leftall}", leftproclass);
                // Top-level branch of proclass: categories whose classid1 is 0, each with its
                // children.
                vp = vp.Replace("{$class_1}", proclass("0", 0));
                // Each product placeholder gets the column text as stored; ToString turns a DBNull
                // into an empty string.
                vp = vp.Replace("{$id}", dt.Rows[0]["id"].ToString());
                vp = vp.Replace("{$proname}", dt.Rows[0]["proname"].ToString());
                vp = vp.Replace("{$projiage}", dt.Rows[0]["projiage"].ToString());
                vp = vp.Replace("{$proguige}", dt.Rows[0]["proguige"].ToString());
                vp = vp.Replace("{$miaoshu}", dt.Rows[0]["miaoshu"].ToString());

                vp = vp.Replace("{$pro_pic}", dt.Rows[0]["pro_pic"].ToString());
                vp = vp.Replace("{$Content}", dt.Rows[0]["Content"].ToString());
                vp = vp.Replace("{$Content1}", dt.Rows[0]["Content1"].ToString());
                vp = vp.Replace("{$Nkey}", dt.Rows[0]["Nkey"].ToString());
                vp = vp.Replace("{$hot}", dt.Rows[0]["hot"].ToString());
                quangju = quangju + vp + bottom;
                Response.Write(quangju);
                // Content from news1.StreamGetContent for a fixed remote address, decoded as
                // gb2312, is written after the footer.
                Response.Write(news1.StreamGetContent("http://www.sitevendor.example/gg/top.asp", "gb2312"));
            }
            else
            {
                // Only top.html, not product/top.html, is written here, followed by the alert
                // script; no body or footer follows.
                Response.Write(news1.readjbxx(" - 商品信息", "top.html"));
                Response.Write("<script language=javascript>alert('你查看的商品不存在或已删除！')</script>");
            }

        }
    }

    /// <summary>
    /// Category menu: empty or "0" classid lists up to 20 rows with classid1 equal to id; any other
    /// classid selects that row if its classid1 is id. Results are ordered by id.
    /// </summary>
    private string proclass(string classid, int id)
    {
        string sql = "";
        string classlist = "";
        string tiaojian = "";
        if (classid != "" && classid != "0")
        {
            //不是顶级类别
            tiaojian = " where id=" + classid.Replace(" ", "").Trim() + " and classid1=" + id.ToString() + "";
            sql = string.Format("select top 20 id,class,classid1,pic from webpage_proclass " + tiaojian + "  ORDER BY id ASC", "webpage_proclass");
        }
        else
        {
            //是顶级类别
            sql = string.Format("select top 20  id,class,classid1,pic from webpage_proclass where classid1=" + id.ToString() + " ORDER BY id ASC", "webpage_proclass");
        }

        SqlDataAdapter sda = new SqlDataAdapter(sql, conStr);
        DataSet ds = new DataSet();
        sda.Fill(ds, "webpage_proclass");
        DataTable dt = ds.Tables["webpage_proclass"];
        int counts = dt.Rows.Count;
        for (int i = 0; i < counts; i++)
        {
            // The template is read again for every row, appended, and then replaced across the
            // whole string; earlier copies no longer hold placeholders, so only the newest copy
            // changes.
            string text1 = news1.readjbxx("", "product/class_1.html");
            classlist += text1.Replace("{$class_1_big_id}", dt.Rows[i]["id"].ToString());
            classlist = classlist.Replace("{$class_1_big_pic}", dt.Rows[i]["pic"].ToString());
            classlist = classlist.Replace("{$class_1_big}", dt.Rows[i]["class"].ToString());
            classlist = classlist.Replace("{$list_i}", i.ToString());
            // Adds one proclass1 query per category to fill its sub-category list.
            classlist = classlist.Replace("{$class_1_2}", proclass1(dt.Rows[i]["id"].ToString()));//小分类

        }
        return classlist.ToString();
    }
    private string proclass1(string id)
    {
        string subclasslist = "";
        // Up to 20 rows whose classid1 is the parent id, in id order, each rendered with
        // class_1_2.html; no children gives "".
        string sql = string.Format("select top 20  id,class,classid1,pic from webpage_proclass where classid1=" + id.ToString() + " ORDER BY id ASC", "webpage_proclass");
        SqlDataAdapter sda = new SqlDataAdapter(sql, conStr);
        DataSet ds = new DataSet();
        sda.Fill(ds, "webpage_proclass");
        DataTable dt = ds.Tables["webpage_proclass"];
        int counts = dt.Rows.Count;
        for (int i = 0; i < counts; i++)
        {
            string text1 = news1.readjbxx("", "product/class_1_2.html");
            subclasslist += text1.Replace("{$classid1}", dt.Rows[i]["id"].ToString());
            subclasslist = subclasslist.Replace("{$pic}", dt.Rows[i]["pic"].ToString());
            subclasslist = subclasslist.Replace("{$class}", dt.Rows[i]["class"].ToString());
        }
        return subclasslist.ToString();
    }
}
