/*
 * Manages a two-level category tree stored in new_class: a row whose class1 is 0 is top-level, and
 * any other row names its parent's id in class1. Page_Load requires an admin session. It handles
 * "ation=del" by deleting a category only when no row names it as parent, then on first load
 * builds the treetool TreeView with one node per top-level category and child nodes for its
 * subcategories. Button1_Click adds a top-level category and Button2_Click reloads the page.
 * callpage builds first, previous, next and last paging links.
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
public partial class admin_newclass : System.Web.UI.Page
{
    private string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();



    /// <summary>
    /// Returns the named query-string value, or "" when it is missing.
    /// </summary>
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
            // Cookie values come back HTML-encoded.
            str = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return str.ToString();

    }



    /// <summary>
    /// Truncates and appends three dots, so strvalue("abcdef", 4) gives "abcd...".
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

    private static bool IsNumeric(string str)
    {

        // Accepts an optional minus sign, at least one digit, and optionally one dot followed by
        // more digits. "-12", "3." and "4.5" match; "", ".5", "1e3", " 7" and "1.2.3" do not.
        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        return rex.IsMatch(str);
    }
    private string callpage(string filename, int count, int page, int pagesize, string xcid)
    {
        string pagestr = "";
        int pagecount = 1;
        // The page count is count / pagesize rounded up, so 25 rows at 10 per page give 3 pages. A
        // pagesize of 0 throws DivideByZeroException.
        if (count % pagesize == 0)
        {
            pagecount = count / pagesize;
        }
        else
        {
            pagecount = count / pagesize + 1;
        }




        // First and previous links appear only after page 1; otherwise plain text keeps the bar's
        // layout. Page 1 of 3 gives text for first and previous, and links to page=2 and page=3
        // for next and last.
        if (pagecount > 1 && page > 1)
        {
            pagestr += "<a href=" + filename + "?xcid=" + xcid + "&page=1>首 页</a>&nbsp;&nbsp;";
            pagestr += "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page - 1) + ">上一页</a>&nbsp;&nbsp;";

        }
        else
        {
            pagestr += "首 页&nbsp;&nbsp;";
            pagestr += "上一页&nbsp;&nbsp;";
        }

        // Next and last become links only before the final page. With a single page, all four
        // entries are plain text.
        if (pagecount > 1 && page < pagecount)
        {
            pagestr += "<a href=" + filename + "?xcid=" + xcid + "&page=" + (page + 1) + ">下一页</a>&nbsp;&nbsp;";
            pagestr += "<a href=" + filename + "?xcid=" + xcid + "&page=" + pagecount + ">末 页</a>&nbsp;&nbsp;";
        }
        else
        {
            pagestr += "下一页&nbsp;&nbsp;";
            pagestr += "末 页&nbsp;&nbsp;";
        }

        return pagestr.ToString();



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
    protected void Page_Load(object sender, EventArgs e)
    {
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {

            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }



        // A delete request is handled on every load, before the tree is built.
        if (callrequset("ation") == "del")
        {
            string dateid = callrequset("id");
            if (IsNumeric(dateid) == false)
            {
                // A non-numeric id becomes "0". The child query then returns every top-level
                // category, so the delete is refused whenever any top-level category exists.
                dateid = "0";
            }
            DataTable dt5 = news1.readdt1("SELECT [id], [class] FROM [new_class] WHERE ([class1] = " + dateid + ")  ORDER BY id DESC", "new_class");
            int recordcount5 = dt5.Rows.Count;
            // Only a category that no row names as parent is deleted; otherwise an alert asks for
            // the subcategories to be removed first.
            if (recordcount5 == 0)
            {
                SqlDataSource sd1 = new SqlDataSource();
                sd1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();

                sd1.DeleteCommand = "Delete from new_class where ID=@ID";
                sd1.DeleteParameters.Add("ID", dateid);
                int rows5 = 0;
                //执行sql
                try
                {
                    // Exceptions are swallowed, and the result is reported as a failed delete.
                    rows5 = sd1.Delete();
                }
                catch
                {
                }
                if (rows5 == 0)
                {
                    Response.Write("<script language=javascript>alert('删除失败！')</script>");
                }
                else
                {
                    // The URL server variable has no query string, so the redirect drops ation=del
                    // and a browser refresh does not repeat the delete.
                    Response.Redirect(Request.ServerVariables["URL"].ToString());
                }

            }
            else
            {
                Response.Write("<script language=javascript>alert('对不起,您正删除的分类存在小分类,请先删除小分类再删除大分类！')</script>");
            }


        }

        //显示
        if (IsPostBack == false)
        {


            // Top-level rows have class1 = 0 and are listed newest id first.
            DataTable dt = news1.readdt1("SELECT [id], [class] FROM [new_class] WHERE ([class1] = 0)  ORDER BY id DESC", "new_class");
            int recordcount = dt.Rows.Count;
            for (int i = 0; i < recordcount; i++)
            {
                TreeNode Parent;
                Parent = new TreeNode();
                // The node text is raw HTML. The category name is HTML-encoded for display and
                // URL-encoded in the edit and delete links, while ids are inserted as read from
                // the row.
                Parent.Text = "<font size=3><strong><a href='newslist.aspx?classid0=" + dt.Rows[i]["id"].ToString() + "' target='_blank'>" + Server.HtmlEncode(dt.Rows[i]["class"].ToString()) + "</a></strong></font>  &nbsp;<a href='newclassdate.aspx?ation=add&id=" + dt.Rows[i]["id"].ToString() + "' target='_blank'>添加</a>&nbsp;<a href='newclassdate.aspx?ation=edit&e=" + Server.UrlEncode(dt.Rows[i]["class"].ToString()) + "&id=" + dt.Rows[i]["id"].ToString() + "' target='_blank'>编辑</a> &nbsp;<a href='newclass.aspx?id=" + dt.Rows[i]["id"].ToString() + "&ation=del&e=" + Server.UrlEncode(dt.Rows[i]["class"].ToString()) + "' >删除</a>";
                treetool.Nodes.Add(Parent);




                //子类
                DataTable dt2 = news1.readdt1("SELECT [id], [class] FROM [new_class] WHERE  class1 = " + dt.Rows[i]["id"].ToString() + " ", "new_class");
                // Each top-level category runs its own child query, so N top-level categories cost
                // N + 1 queries.
                int recordcount2 = dt2.Rows.Count;
                for (int j = 0; j < recordcount2; j++)
                {
                    TreeNode Parent2;
                    Parent2 = new TreeNode();
                    Parent2.Text = "<a href='newslist.aspx?classid=" + dt2.Rows[j]["id"].ToString() + "'>" + Server.HtmlEncode(dt2.Rows[j]["class"].ToString()) + "</a>  &nbsp;<a href='newclassdate.aspx?ation=edit&e=" + Server.UrlEncode(dt2.Rows[j]["class"].ToString()) + "&id=" + dt2.Rows[j]["id"].ToString() + "' target='_blank'><font color=red>编辑</font></a> &nbsp;<a href='newclass.aspx?id=" + dt2.Rows[j]["id"].ToString() + "&ation=del&e=" + Server.UrlEncode(dt2.Rows[j]["class"].ToString()) + "' ><font color=red>删除</font></a>";
                    // Child nodes carry the category id as Value; top-level nodes set no Value.
                    Parent2.Value = dt2.Rows[j]["id"].ToString();
                    Parent.ChildNodes.Add(Parent2);



                }




            }


        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        SqlDataSource conn = new SqlDataSource();

        conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
        //插入数据
        conn.InsertCommand = "Insert into new_class(class,class1) values (@class,@class1)";
        conn.InsertParameters.Add("class", classname1.Text.Replace("'","‘").Replace("src", "s　r　c").Replace("%","").Trim());
        // class1 of "0" makes every category added here top-level.
        conn.InsertParameters.Add("class1", "0");
        int rows = 0;

        //执行sql
        try
        {
            rows = conn.Insert();
        }
        catch
        {
        }
        if (rows == 0)
        {
            // Both outcomes reload newclass.aspx, which rebuilds the tree on a fresh first load.
            Response.Write("<script language=javascript>alert('添加失败！');window.location.href='newclass.aspx';</script>");
        }
        else
        {
            Response.Write("<script language=javascript>alert('添加成功！');window.location.href='newclass.aspx';</script>");
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        Response.Redirect("newclass.aspx");
    }
}
