/*
 * Lists top-level product categories with their subcategories as a tree, adds new top-level
 * categories, and deletes a category requested through the query string. Every request first
 * passes Page_Load's host check, expiry check and session check. A request with ation=del then
 * tries the delete before any tree is built. The tree is filled only on the first request.
 * Button1_Click inserts a row with both parent ids set to 0 and reloads the page by script, so the
 * new node appears on the following GET, while Button2_Click redirects back to the page.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class admin_product_addproclass : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string urlstr = Request.ServerVariables["SERVER_NAME"].ToString();
        // Takes everything after the first dot of the host name, so shop.example.com gives
        // example.com; a host with no dot makes IndexOf return -1 and the whole name is kept.
        string domain = urlstr.Substring(urlstr.IndexOf(".") + 1, urlstr.Length - urlstr.IndexOf(".") - 1);
        string[] dp = new string[] { "||" };
        // The value from news1.hsting() is split on "||" and the next line reads indexes 0 to 5,
        // so it needs at least six parts or an IndexOutOfRangeException is thrown.
        dp = news1.hsting().Split(dp, StringSplitOptions.None);
        if (domain == dp[0].ToString() || domain == dp[1].ToString() || domain == dp[2].ToString() || domain == dp[3].ToString() || domain == dp[4].ToString() || domain == dp[5].ToString())
        {
        }
        else
        {
            // Any other host gets the content returned by news1.StreamGetContent with the gb2312
            // encoding, and Response.End stops the page.
            Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
            Response.End();
        }

        //网站已过期                                          
        if (System.DateTime.Now.Year >= news1.yearreg())
        {
            // Both conditions must hold: the year is at least news1.yearreg() and the month is
            // greater than news1.yue1(). With yue1() returning 6 in a qualifying year, the seventh
            // month stops the page and the sixth does not.
            if (System.DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }
        // callSession reads Session["adminuser"]; a missing or empty value brings a login alert
        // and a script redirect, and Response.End keeps the rest of Page_Load from running.
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }

        // The delete branch runs on any request carrying ation=del, postbacks included, and before
        // the tree is built.
        if (callrequset("ation") == "del")
        {
            string classid = callrequset("id");
            // A non-numeric id becomes 0 so the queries get a number; IsNumeric also accepts forms
            // such as -3 or 4.5.
            if (!IsNumeric(classid))
            {
                classid = "0";
            }
            // Finds rows whose classid1 points at this category; any such child row blocks the
            // delete.
            DataTable dt = news1.readdt1("SELECT [id], [class] FROM [webpage_proclass] WHERE [classid1] = " + classid + "  ORDER BY id DESC", "new_class");
            int count = dt.Rows.Count;
            if (count == 0)
            {
                SqlDataSource SqlDataSource2 = new SqlDataSource();
                SqlDataSource2.ConnectionString = ConfigurationManager.ConnectionStrings["connectionString"].ToString();
                SqlDataSource2.DeleteCommand = "Delete from webpage_proclass where ID=@ID";
                SqlDataSource2.DeleteParameters.Add("ID", classid);
                int i = 0;
                try
                {
                    // Delete returns the number of affected rows; an exception is caught and
                    // leaves i at 0, so a failure and a missing row both end in the failure alert.
                    i = SqlDataSource2.Delete();
                }
                catch
                { }
                if (i == 0)
                {
                    Response.Write("<script language=javascript>alert('删除失败！')</script>");

                }
                else
                {
                    // Redirects to the page's own path without the query string, so refreshing
                    // afterwards does not repeat the delete.
                    Response.Redirect(Request.ServerVariables["URL"].ToString());
                }

            }
            else
            {
                Response.Write("<script language=javascript>alert('对不起,您正删除的分类存在小分类,请先删除小分类再删除大分类！')</script>");
            }


        }

        // The tree is built only on the first request, not on postbacks.
        if (!IsPostBack)
        {
            // Top-level categories are rows with both classid1 and classid2 equal to 0, newest id
            // first.
            DataTable dt = news1.readdt1("SELECT [id], [class] FROM [webpage_proclass] WHERE [classid1] = 0 and classid2=0  ORDER BY id DESC", "new_class");
            int count = dt.Rows.Count;
            for (int i = 0; i < count; i++)
            {
                //父产品分类添加
                TreeNode parnode = new TreeNode();
                // Node text is raw HTML. The name is HTML-encoded in the link label and
                // URL-encoded in the e parameter. The links lead to the product list filtered by
                // classid1, to editproclass for adding a subcategory or editing, and back here
                // with ation=del.
                parnode.Text = "<font size=3><strong><a href='prolist.aspx?classid1=" + dt.Rows[i]["id"] + "'>" + Server.HtmlEncode(dt.Rows[i]["class"].ToString()) + "</a></strong></font>  &nbsp;<a href='editproclass.aspx?ation=add&id=" + dt.Rows[i]["id"] + "' >添加</a>&nbsp;<a href='editproclass.aspx?ation=edit&e=" + Server.UrlEncode(dt.Rows[i]["class"].ToString()) + "&id=" + dt.Rows[i]["id"] + "' >编辑</a> &nbsp;<a href='addproclass.aspx?id=" + dt.Rows[i]["id"] + "&ation=del&e=" + Server.UrlEncode(dt.Rows[i]["class"].ToString()) + "' >删除</a>";
                treetool.Nodes.Add(parnode);
                //子分类添加
                DataTable dt1 = news1.readdt1("SELECT [id], [class] FROM [webpage_proclass] WHERE  classid1 = " + dt.Rows[i]["id"].ToString() + " ", "new_class");
                int count1 = dt1.Rows.Count;
                for (int j = 0; j < count1; j++)
                {
                    TreeNode chldnode = new TreeNode();
                    // Subcategory links filter the product list by classid2 and offer edit and
                    // delete but no add, so the tree stays two levels deep.
                    chldnode.Text = "<a href='prolist.aspx?classid2=" + dt1.Rows[j]["id"] + "'>" + Server.HtmlEncode(dt1.Rows[j]["class"].ToString()) + "</a>  &nbsp;<a href='editproclass.aspx?ation=edit&e=" + Server.UrlEncode(dt1.Rows[j]["class"].ToString()) + "&id=" + dt1.Rows[j]["id"] + "' ><font color=red>编辑</font></a> &nbsp;<a href='addproclass.aspx?id=" + dt1.Rows[j]["id"] + "&ation=del&e=" + Server.UrlEncode(dt1.Rows[j]["class"].ToString()) + "' ><font color=red>删除</font></a>";
                    chldnode.Value = dt1.Rows[j]["id"].ToString();
                    parnode.ChildNodes.Add(chldnode);
                }
            }

        }
    }
    //执行添加操作
    protected void Button1_Click(object sender, EventArgs e)
    {
        // A new SqlDataSource is built on each click from the connectionString setting, with a
        // parameterized insert.
        SqlDataSource SqlDataSource1 = new SqlDataSource();
        SqlDataSource1.ConnectionString = ConfigurationManager.ConnectionStrings["connectionString"].ToString();
        SqlDataSource1.InsertCommand = "Insert into webpage_proclass(class,classid1,classid2) values (@class,@classid1,@classid2)";
        SqlDataSource1.InsertParameters.Add("class", classname1.Text.Replace("'","‘").Replace("src", "s\u3000r\u3000c").Replace("%", "").Trim());
        // classid1 and classid2 of 0 mark the row as top-level, matching the query that builds the
        // tree.
        SqlDataSource1.InsertParameters.Add("classid1", "0");
        SqlDataSource1.InsertParameters.Add("classid2", "0");
        int i = 0;
        try
        {
            // Insert returns rows affected; a thrown exception is caught and leaves i at 0.
            i = SqlDataSource1.Insert();
        }
        catch
        {
        }
        // Both outcomes reload the page by script so the tree is rebuilt on a fresh request.
        if (i == 0)
        {
            Response.Write("<script language=javascript>alert('添加失败！');window.location.href='addproclass.aspx';</script>");
        }
        else
        {
            Response.Write("<script language=javascript>alert('添加成功！');window.location.href='addproclass.aspx';</script>");
        }

    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        Response.Redirect("addproclass.aspx");
    }
    //---------------------------------函数库------------------------------------
    #region 

    //--------------------------------------    
    private string callrequset(string s)//从客户端获取单个传值
    {
        // Returns the query-string value, or an empty string when the key is absent.
        string temp = "";
        if (Request.QueryString[s] != null)
        {
            temp = Request.QueryString[s];
        }
        return temp.ToString();
    }
    //--------------------
    private string callSession(string s)
    {
        // Returns the adminuser session entry as a string, or empty when it is not set.
        string tempStr = "";
        if (Session["adminuser"] != null)
        {
            tempStr = Session["adminuser"].ToString();
        }
        return tempStr.ToString();
    }

    //----------------
    private string callcookie(string s)//从客户端获取单个传值
    {
        // Returns the cookie value HTML-encoded, or empty when the cookie is absent.
        string temp = "";
        if (Request.Cookies[s] != null)
        {
            temp = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return temp.ToString();
    }
    //--------------------执行类*************
    private string conStr = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    /// <summary>
    /// Helper instance used by Page_Load for the host and expiry checks and for readdt1 queries.
    /// </summary>
    private news news1 = new news();

    //-----------
    /// <summary>
    /// 指定多少长度的字符串
    /// </summary>
    /// <param name="value">需要处理的字符串</param>
    /// <param name="length">字符串指定长度</param>
    /// <returns>从第1个到指定位置的字符后面加'...'</returns>
    public string strvalue(String value, int length)
    {
        // Longer strings are cut to length characters plus "...", so strvalue("abcdef", 3) returns
        // "abc..."; strings of length or fewer characters come back unchanged.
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
    //----------------
    /// <summary>
    /// 判断是否为数字
    /// </summary>
    /// <param name="str">字符串</param>
    /// <returns>类型为bool</returns>
    private static bool IsNumeric(string str)
    {
        // Accepts an optional minus, one or more digits, an optional dot and further digits: 12,
        // -3, 4. and 4.5 pass, while .5, 1e3 and the empty string fail.
        System.Text.RegularExpressions.Regex reg1
            = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        return reg1.IsMatch(str);
    }
    //-----------------------
    private string callpage(string filename, int count, int page, int pagesize, string xcid)//数据库获取列表的单数
    {
        // Builds first, previous, next and last links to filename, carrying xcid and page in the
        // query; a link is made only where its target page exists, otherwise the label is plain
        // text.
        string tempstr = "";

        int countpage = 1;//总页数
        // The page count rounds up: 25 items at 10 per page give 3 pages, 20 give 2, 0 give 0; a
        // pagesize of 0 throws DivideByZeroException.
        if (count % pagesize == 0)
        {
            countpage = count / pagesize;
        }
        else
        {
            countpage = count / pagesize + 1;
        }

        // First and previous become links only from page 2 on. Next and last become links only
        // while page is below countpage. So page 1 of 3 shows plain first and previous with linked
        // next and last.
        if (countpage > 1 && page >= 2)
        {
            tempstr = tempstr + "<a href=" + filename + "?xcid=" + xcid + "&page=1>首 页</a>&nbsp;&nbsp;";
            tempstr = tempstr + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page - 1) + ">上一页</a>&nbsp;&nbsp;";
        }
        else
        {
            tempstr += "首 页&nbsp;&nbsp;";
            tempstr += "上一页&nbsp;&nbsp;";
        }

        if (countpage > 1 && page < countpage)
        {
            tempstr = tempstr + "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page + 1) + ">下一页</a>&nbsp;&nbsp;";
            tempstr = tempstr + "<a href=" + filename + "?xcid=" + xcid + "&page=" + countpage + ">末 页</a>&nbsp;&nbsp;";
        }
        else
        {
            tempstr += "下一页&nbsp;&nbsp;";
            tempstr += "末 页&nbsp;&nbsp;";
        }
        return tempstr.ToString();
    }

    //--
    #endregion
}
