/*
 * Loads one product, chosen by a numeric query-string id, into an edit form and writes the form
 * back as an update. Page_Load runs the host, expiry and login checks. On the first request it
 * binds the parent category list, then calls BindDrop and editpro_list, which fill the subcategory
 * list, set both selections and fill the fields. On postback Button1_Click validates the name,
 * price and content, confirms the row exists, and calls editpro. editpro reads the chosen
 * subcategory from the posted dListChild field. BindChild sends a comma-and-pipe list of
 * subcategories as the whole response rather than filling a control.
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
using System.Resources;
using System.Data.SqlClient;

public partial class admin_product_editpro : System.Web.UI.Page
{
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // The part of the host after the first dot must equal one of the first six "||"-separated
        // entries from news1.hsting(); a shorter list throws IndexOutOfRangeException.
        string urlstr = Request.ServerVariables["SERVER_NAME"].ToString();
        string domain = urlstr.Substring(urlstr.IndexOf(".") + 1, urlstr.Length - urlstr.IndexOf(".") - 1);
        string[] dp = new string[] { "||" };
        dp = news1.hsting().Split(dp, StringSplitOptions.None);
        if (domain == dp[0].ToString() || domain == dp[1].ToString() || domain == dp[2].ToString() || domain == dp[3].ToString() || domain == dp[4].ToString() || domain == dp[5].ToString())
        {
        }
        else
        {
            // Other hosts get the content returned by news1.StreamGetContent and the response
            // ends.
            Response.Write(news1.StreamGetContent("http://www.vendor.example/gg/index.htm", "gb2312"));
            Response.End();
        }

        //网站已过期
        if (System.DateTime.Now.Year >= news1.yearreg())
        {
            // Stops the page when the year is at least news1.yearreg() and the month is greater
            // than news1.yue1().
            if (System.DateTime.Now.Month > news1.yue1())
            {
                Response.Write("为防止黑客攻击和增加新的功能，请升级您的网站！");
                Response.End();
            }
        }
        // An empty or missing adminuser session gets a login alert and redirect, and Response.End
        // stops the page.
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }

        //以下代码为从其他界面调用该界面的操作代码
        if (!IsPostBack)
        {
            // The parent list holds rows with classid1 = 0 in id order and is bound here so that
            // editpro_list can select the stored parent.
            SqlDataSource1.SelectCommand = "SELECT [id], [class] FROM [webpage_proclass] WHERE ([classid1] = 0) ORDER BY [id]";
            dListParent.DataBind();
            // BindDrop runs before editpro_list. Without parent_id it fills dListChild for the
            // first parent, and editpro_list then refills it for the product's own parent.
            BindDrop();
            editpro_list();
        }
    }
    //显示产品信息
    protected void editpro_list()
    {

        // A non-numeric id only shows an alert; no query runs and the form stays empty.
        string proid = callrequset("id");
        if (!IsNumeric(proid))
        {
            Response.Write("<script language=javascript>alert('非法ID！您的IP已经被记录！')</script>");
            proid = "0";
        }
        else
        {
            // If no row matches the id, the form is left empty.
            DataTable dt = news1.readdt1("SELECT [id],[classid1],[classid2],[proname],[titlecolor],[projiage],[proguige],[pro_pic],[Nkey],[miaoshu],[Content],[Content1],[hot],[ordername],[userid],[tuijian],[shenghe],[titlecolor],[shiping],[date1] FROM [webpage_pro] WHERE [id] =" + proid + " ", "webpage_pro");
            int count = dt.Rows.Count;
            if (count > 0)
            {
                // The child list is refilled for the product's classid1 before the two selections
                // are set.
                BindParent(dt.Rows[0]["classid1"].ToString());
                dListParent.SelectedValue = dt.Rows[0]["classid1"].ToString();
                dListChild.SelectedValue = dt.Rows[0]["classid2"].ToString();
                proname.Text = dt.Rows[0]["proname"].ToString();
                projiage.Text = dt.Rows[0]["projiage"].ToString();
                proguige.Text = dt.Rows[0]["proguige"].ToString();
                pro_pic.Text = dt.Rows[0]["pro_pic"].ToString();
                Nkey.Text = dt.Rows[0]["Nkey"].ToString();
                miaoshu.Text = dt.Rows[0]["miaoshu"].ToString();
                Content.Value = dt.Rows[0]["Content"].ToString();
                Content1.Value = dt.Rows[0]["Content1"].ToString();
                // GetHashCode of a boxed Int32 is the value itself, and of a Boolean it is 1 for
                // true and 0 for false, so this tests for 1 with either column type.
                if (dt.Rows[0]["tuijian"].GetHashCode() == 1)
                {
                    tuijian.Checked = true;
                }
                if (dt.Rows[0]["shenghe"].GetHashCode() == 1)
                {
                    shenghe.Checked = true;
                }
                if (dt.Rows[0]["shiping"].GetHashCode() == 1)
                {
                    shiping.Checked = true;
                }
                date1.Text = dt.Rows[0]["date1"].ToString();
            }
        }
    }
    /// <summary>
    /// 初使加载的时候处理下拉列表
    /// </summary>
    /// 
    protected void BindDrop()
    {
        //页面传值的parent_id
        string parent_id = Request.QueryString["parent_id"];
        //下拉控件一选中的值
        string strParent = dListParent.SelectedValue;
        //如果是点击分类编辑过来的，则parent_id不为空
        if (parent_id + "abc" != "abc")
        {
            // Appending "abc" treats null and empty alike, since both give "abc". Any non-empty
            // parent_id takes this branch, where BindChild writes its list and closes the
            // response.
            BindChild(parent_id);
        }
        else   //否则则绑定传值的一级分类对应的二级分类
            this.BindParent(strParent);
    }

    /// <summary>
    /// 绑定一级分类对应的二级分类
    /// </summary>
    /// <param name="str">二级分类对应的一级分类的父Id</param>
    protected void BindParent(string str)
    {
        // Convert.ToInt32 returns 0 for null and throws FormatException for text that is not an
        // integer.
        int nParentID = System.Convert.ToInt32(str);
        dListChild.Items.Clear();
        // The first child entry has value 0, which editpro stores as classid2 when no subcategory
        // is picked.
        dListChild.Items.Add(new ListItem("选择分类", "0"));
        string connection = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
        SqlConnection conn = new SqlConnection(connection);
        // The number is formatted into the SQL text; Convert.ToInt32 above ensures it is an
        // integer.
        string strSql = string.Format("select id,class from webpage_proclass where classid1={0}", nParentID);
        SqlCommand cmd = new SqlCommand(strSql, conn);
        conn.Open();
        SqlDataReader sdr = cmd.ExecuteReader();
        while (sdr.Read())
        {
            dListChild.Items.Add(new ListItem(sdr[1].ToString(), sdr[0].ToString()));
        }
        // Selects the first parent item; when called from editpro_list the product's parent is
        // selected right afterwards.
        dListParent.Items[0].Selected = true;
        dListChild.SelectedValue = Request.Form["dListChild"];
        sdr.Close();
        conn.Close();
    }
    /// <summary>
    /// 根据子分类编号绑定父分类编号
    /// </summary>
    /// <param name="str">子分类编号</param>
    protected void BindChild(string str)
    {
        // A non-numeric id becomes 0, which lists the top-level categories because they have
        // classid1 0.
        if (!IsNumeric(str))
        {
            str = "0";
        }
        int nChildID = System.Convert.ToInt32(str);
        string strReturn = "";
        // Clears buffered output so the response body holds only the list built below.
        Response.Clear();
        string connection = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
        SqlConnection conn = new SqlConnection(connection);
        SqlCommand cmd = conn.CreateCommand();
        string strSql = string.Format("select id,class from webpage_proclass where classid1={0}", nChildID);
        cmd.CommandText = strSql;
        conn.Open();
        SqlDataReader sdr = cmd.ExecuteReader();
        while (sdr.Read())
        {
            // Each row is appended as ,id|name, so two rows give ",5|Shoes,6|Hats" with a leading
            // comma.
            strReturn += "," + sdr[0] + "|" + sdr[1];
        }
        Response.Write(strReturn);
        Response.Flush();
        // After the flush, Response.Close closes the connection to the client, so nothing the page
        // renders later reaches the browser.
        Response.Close();
        sdr.Close();
        conn.Close();
    }




    protected void Button1_Click(object sender, EventArgs e)
    {
        // The checks run in order and stop at the first failure: empty name, non-numeric price,
        // then empty content.
        if (proname.Text.Trim() == "")
        {
            Response.Write("<script language=javascript>alert('请填写产品名称！')</script>");
        }
        else if (!IsNumeric(projiage.Text.Trim()))
        {

            // Price uses the same IsNumeric pattern, so 12, 12. and -3.5 pass while 1,200 fails.
            Response.Write("<script language=javascript>alert('产品价格必须为数字！')</script>");
        }
        else if (Content.Value.Trim() == "")
        {
            Response.Write("<script language=javascript>alert('请填写产品内容！')</script>");
        }
        else
        {
            string proid = callrequset("id");
            if (!IsNumeric(proid))
            {
                Response.Write("<script language=javascript>alert('非法ID！您的IP已经被记录！')</script>");
                proid = "0";
            }
            else
            {
                // Confirms that a product with this id exists before updating it.
                DataTable dt = news1.readdt1("SELECT [id], [proname],[projiage] FROM [webpage_pro] WHERE [id] = " + proid + " ORDER BY id DESC", "new_class");
                int count = dt.Rows.Count;
                if (count > 0)
                {
                    editpro();
                }
                else
                {
                    Response.Write("<script language=javascript>alert('对不起,您不能修改产品，因为数据库中产品不存在！')</script>");
                    return;
                }
                // Shows the posted subcategory id in Label1; the dListChild field has to be
                // present in the post.
                Label1.Text = Request.Form["dListChild"].ToString();
            }
        }
    }
    //-------------------------------
    private void editpro()
    {
        // The id is read again from the query string, which the postback carries over from the
        // original URL.
        string proid = callrequset("id");
        if (!IsNumeric(proid))
        {
            Response.Write("<script language=javascript>alert('非法ID！您的IP已经被记录！')</script>");
            proid = "0";
        }
        else
        {
            SqlDataSource SqlDataSource1 = new SqlDataSource();
            SqlDataSource1.ConnectionString = ConfigurationManager.ConnectionStrings["connectionString"].ToString();
            // Every listed column is overwritten, and hot, ordername and userid are set to 0 on
            // each update.
            SqlDataSource1.UpdateCommand = "Update [webpage_pro] set classid1=@classid1,classid2=@classid2,proname=@proname,proguige=@proguige,projiage=@projiage,pro_pic=@pro_pic,Nkey=@Nkey,miaoshu=@miaoshu,Content=@Content,Content1=@Content1,hot=@hot,ordername=@ordername,userid=@userid,tuijian=@tuijian,shenghe=@shenghe,titlecolor=@titlecolor,shiping=@shiping  where ID=@ID";
            SqlDataSource1.UpdateParameters.Add("classid1", dListParent.SelectedValue.ToString());
            // The subcategory comes from the posted form field rather than
            // dListChild.SelectedValue.
            SqlDataSource1.UpdateParameters.Add("classid2", Request.Form["dListChild"].ToString());
            SqlDataSource1.UpdateParameters.Add("proname", proname.Text.Trim());
            SqlDataSource1.UpdateParameters.Add("proguige", proguige.Text.Trim());
            SqlDataSource1.UpdateParameters.Add("projiage", projiage.Text.Trim());
            SqlDataSource1.UpdateParameters.Add("pro_pic", pro_pic.Text.Trim());
            SqlDataSource1.UpdateParameters.Add("Nkey", Nkey.Text.ToString());
            SqlDataSource1.UpdateParameters.Add("miaoshu", miaoshu.Text.ToString());
            SqlDataSource1.UpdateParameters.Add("Content", Content.Value.Trim());
            SqlDataSource1.UpdateParameters.Add("Content1", Content1.Value.Trim());
            SqlDataSource1.UpdateParameters.Add("hot", "0");
            SqlDataSource1.UpdateParameters.Add("ordername", "0");
            SqlDataSource1.UpdateParameters.Add("userid", "0");
            // Boolean GetHashCode gives 1 when checked and 0 when unchecked, the same values
            // editpro_list tests for.
            SqlDataSource1.UpdateParameters.Add("tuijian", tuijian.Checked.GetHashCode().ToString());
            SqlDataSource1.UpdateParameters.Add("shenghe", shenghe.Checked.GetHashCode().ToString());
            SqlDataSource1.UpdateParameters.Add("titlecolor", titlecolor.SelectedValue.Trim());
            SqlDataSource1.UpdateParameters.Add("shiping", shiping.Checked.GetHashCode().ToString());
            SqlDataSource1.UpdateParameters.Add("id", proid);
            int i = 0;
            try
            {
                // Update returns rows affected; an exception is caught and leaves i at 0, which
                // leads to the failure alert.
                i = SqlDataSource1.Update();
            }
            catch
            { }
            if (i == 0)
            {
                Response.Write("<script language=javascript>alert('更新失败！')</script>");
            }
            else
            {

                Response.Write("<script language=javascript>alert('修改成功！')</script>");
            }
        }

    }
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
        // Returns the adminuser session entry, or empty when it is not set.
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
        string temp = "";
        if (Request.Cookies[s] != null)
        {
            // The cookie value is HTML-encoded before it is returned.
            temp = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return temp.ToString();
    }
    //-----------
    /// <summary>
    /// 指定多少长度的字符串
    /// </summary>
    /// <param name="value">需要处理的字符串</param>
    /// <param name="length">字符串指定长度</param>
    /// <returns>从第1个到指定位置的字符后面加'...'</returns>
    public string strvalue(String value, int length)
    {
        // Longer strings are cut to length characters plus "...": strvalue("abcdef", 3) gives
        // "abc...".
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
        // Optional minus, digits, optional dot and digits: 4.5 and -3 pass, .5 and the empty
        // string fail.
        System.Text.RegularExpressions.Regex reg1
            = new System.Text.RegularExpressions.Regex(@"^[-]?\d+[.]?\d*$");
        return reg1.IsMatch(str);
    }
    //--------------------执行类*************
    private string conStr = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    /// <summary>
    /// Helper instance used for the host and expiry checks and for readdt1 queries.
    /// </summary>
    private news news1 = new news();
}
