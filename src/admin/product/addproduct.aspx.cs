/*
 * Admin page for adding a product. Page_Load repeats the home page's host and date checks and then
 * requires a non-empty "adminuser" session value. On first load it binds the top-level category
 * list and either answers an Ajax request for child categories as plain text or fills dListChild.
 * Button1_Click validates the form, stores the uploaded image under /upfile/pro with a time-based
 * name, refuses a product whose name and price already exist, and calls addpro. addpro inserts the
 * row through parameterised SqlDataSource values and returns an alert script.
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
using System.Text.RegularExpressions;
public partial class admin_product_addproduct : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();

    /*新闻类*/
    news news1 = new news();

    /*--------用session传递参数-----*/
    private string callSession(string s)
    {
        // The argument is ignored: it always reads Session["adminuser"] and returns "" when that
        // is absent.
        string callstring = "";
        if (Session["adminuser"] != null)
        {
            callstring = Session["adminuser"].ToString();
        }

        return callstring.ToString();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        //域名权限控制
        string adress = Request.ServerVariables["SERVER_NAME"].ToString();
        // Same host-suffix rule as the home page, except that a mismatch first writes content
        // fetched through news1.StreamGetContent before ending.
        string adressarg = adress.Substring(adress.IndexOf(".") + 1, (adress.Length - adress.IndexOf(".") - 1));
        string[] substr = new string[] { "||" };
        substr = news1.hsting().Split(substr, StringSplitOptions.None);
        if (adressarg != substr[0].ToString() && adressarg != substr[1].ToString() && adressarg != substr[2].ToString()
            && adressarg != substr[3].ToString() && adressarg != substr[4].ToString() && adressarg != substr[5].ToString())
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

        // An empty (URL-decoded) session value writes an alert and a redirect to login.aspx, then
        // ends the response.
        if (System.Web.HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();
        }
        else
        {
            if (!IsPostBack)
            {
                // Top-level categories are those with classid1 = 0, ordered by id. The command
                // must be set before DataBind so the list is filled from it.
                SqlDataSource1.SelectCommand = "SELECT [id], [class] FROM [webpage_proclass] WHERE ([classid1] = 0) ORDER BY [id]";

                // dListParent is bound before BindDrop so its SelectedValue is available there.
                dListParent.DataBind();

                BindDrop();

            }

        }
    }
    /*对下列框进行操作 */
    protected void BindDrop()
    {

        /*父亲值,用于在onchange时使用*/
        string Parent_1 = Request.QueryString["parent_id"];


        //当前的父亲值
        string parentid = dListParent.SelectedValue;

        // Concatenating with "abc" turns both a null and an empty parent_id into "abc", so only a
        // non-empty parent_id takes the Ajax branch.
        if ((Parent_1 + "abc") != "abc")
        {
            /*绑定*/
            this.BindChild(Parent_1);

        }
        else
            this.BindParent(parentid);

    }
    /*当dListParent的index改变的时候，对dListChild绑定操作
    Action:绑定*/
    protected void BindParent(string str)
    {

        //int标识
        int i = Convert.ToInt32(str);

        dListChild.Items.Clear();

        // The "0" entry comes first so an unchosen child category posts 0.
        dListChild.Items.Add(new ListItem("选择分类", "0"));

        string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();

        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(conStr);
        string sqlStr = string.Format("select id,class from webpage_proclass where classid1={0}", i);
        System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(sqlStr, conn);
        conn.Open();

        System.Data.SqlClient.SqlDataReader dr = myCommand.ExecuteReader();

        while (dr.Read())
        {
            dListChild.Items.Add(new ListItem(dr[1].ToString(), dr[0].ToString()));
        }
        // The parent list is reset to its first item after the children load.
        dListParent.Items[0].Selected = true;

        // Reselects the child that was posted with the form, keeping the user's choice across a
        // round trip.
        dListChild.SelectedValue = Request.Form["dListChild"];

        dr.Close();
        conn.Close();

    }

    /*Ajax:dListParent的index改变的时候，对dListChild绑定操作
        Action:绑定*/
    protected void BindChild(string str)
    {

        // A non-numeric parent_id becomes 0, which returns the top-level categories instead.
        if (!IsNumeric(str))
        {
            str = "0";
        }
        //int标识
        int i = Convert.ToInt32(str);
        string returnstr = "";

        Response.Clear();


        string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();

        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(conStr);

        System.Data.SqlClient.SqlCommand myCommand = conn.CreateCommand();

        string sqlStr = string.Format("select id,class from webpage_proclass where classid1={0}", i);
        myCommand.CommandText = sqlStr;
        conn.Open();

        System.Data.SqlClient.SqlDataReader dr = myCommand.ExecuteReader();

        while (dr.Read())
        {

            // Each row is prefixed with a comma, giving for example ",5|A,6|B". No rows give "".
            returnstr = returnstr + "," + dr[0].ToString() + "|" + dr[1].ToString();

        }



        // The earlier Response.Clear means only this text is sent. Close then ends the client
        // connection so no page markup follows. The reader and connection are closed after that.
        Response.Write(returnstr);
        Response.Flush();
        Response.Close();

        dr.Close();
        conn.Close();

    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        // Checks run in order: name, price, then content. Only the first failure writes an alert,
        // and nothing is saved.
        if (proname.Text.Trim() == "")
        {
            Response.Write("<script language=javascript>alert('请填写产品名称！')</script>");
        }
        else if (!IsNumeric(projiage.Text.Trim()))
            {
            Response.Write("<script language=javascript>alert('产品价格必须为数字！')</script>");
            }
        else if (Content.Value.Trim() == "")
{ Response.Write("<script language=javascript>alert('请填写产品内容！')</script>"); 
}
else
{
        /*参数设置*/
        string filestr = FileUpload1.FileName.ToString();
        // Takes the text after the last dot, and the comparison below is case-sensitive: "a.JPG"
        // gives "JPG" and is refused. A name with no dot yields the whole name.
        string fileType = filestr.Substring(filestr.LastIndexOf(".") + 1);
        string fileName = "";

        // Uploads under 10 bytes are treated as no file chosen.
        if (FileUpload1.PostedFile.ContentLength < 10)
        {
            Response.Write("<script>alert('您没有选择上传文件')</script>");
        }
        else
        {
            if (fileType == "gif" || fileType == "jpg" || fileType == "bmp" || fileType == "png")
            {
                System.DateTime time = DateTime.Now;
                Random ran = new Random(time.Millisecond);

                // randnum falls in 1001–1998. For example, 357 becomes 1357, giving a name like
                // the timestamp followed by "1357.jpg".
                int randnum = ran.Next(1, 999);
                randnum = randnum + 1000;
                time = System.DateTime.Now;
                fileName = time.ToString("yyyyMMddHHmmss") + randnum.ToString() + "." + fileType.ToString();

                // The image is saved before the duplicate check, so a refused duplicate still
                // leaves its file in /upfile/pro.
                FileUpload1.SaveAs(Server.MapPath("/upfile/pro") + "/" + fileName);

            }
            else
            {
                Response.Write("<script>alert('您选择的文件类型不支持！')</script>"); return;
            }

           
            
            //判断产品名称和价格是否相同
            DataTable dt = news1.readdt1("SELECT [id], [proname],[projiage] FROM [webpage_pro] WHERE [proname] = '" + proname.Text.Replace("'", "''") + "' and projiage=" + projiage.Text + "  ORDER BY id DESC", "new_class");
            int dtcount = dt.Rows.Count;
            if (dtcount == 0)
            {
                
                //添加数据
                Response.Write(addpro("/upfile/pro/" + fileName));


            }
            else
            {
                Response.Write("<script language=javascript>alert('对不起,您不能添加产品，因为您的产品名称和价格在数据库中已经存在！')</script>");
                return;
            }

            // Shows the posted child category. ToString throws if dListChild was not posted.
            Label1.Text = Request.Form["dListChild"].ToString();
        }
      
}
    }



   

    /*添加产品*/
    private string addpro(string pro_pic)
    {
        SqlDataSource sqlDataSource1 = new SqlDataSource();
        //设置数据库连接字符串
        sqlDataSource1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
        //设置SQL语句
        sqlDataSource1.InsertCommand = "Insert into webpage_pro(classid1,classid2,proname,proguige,projiage,pro_pic,Nkey,miaoshu,Content,Content1,hot,ordername,userid,tuijian,shenghe,titlecolor,shiping)  values(@classid1,@classid2,@proname,@proguige,@projiage,@pro_pic,@Nkey,@miaoshu,@Content,@Content1,@hot,@ordername,@userid,@tuijian,@shenghe,@titlecolor,@shiping)";

        sqlDataSource1.InsertParameters.Add("classid1", dListParent.SelectedValue.ToString());
        // The child category comes from the raw form field rather than from
        // dListChild.SelectedValue.
        sqlDataSource1.InsertParameters.Add("classid2", Request.Form["dListChild"].ToString());
        sqlDataSource1.InsertParameters.Add("proname", proname.Text.Trim());
        sqlDataSource1.InsertParameters.Add("proguige", proguige.Text.Trim());
        sqlDataSource1.InsertParameters.Add("projiage", projiage.Text.Trim());
        sqlDataSource1.InsertParameters.Add("pro_pic", pro_pic.Trim());
        sqlDataSource1.InsertParameters.Add("Nkey", Nkey.Text.ToString());
        sqlDataSource1.InsertParameters.Add("miaoshu", miaoshu.Text.ToString());
        sqlDataSource1.InsertParameters.Add("Content", Content.Value.Trim());
        sqlDataSource1.InsertParameters.Add("Content1", Content1.Value.Trim());
        // hot, ordername and userid are always stored as "0".
        sqlDataSource1.InsertParameters.Add("hot", "0");
        sqlDataSource1.InsertParameters.Add("ordername", "0");
        sqlDataSource1.InsertParameters.Add("userid", "0");
        // Boolean.GetHashCode returns 1 for true and 0 for false, so each checkbox is stored as
        // "1" or "0".
        sqlDataSource1.InsertParameters.Add("tuijian", tuijian.Checked.GetHashCode().ToString());
        sqlDataSource1.InsertParameters.Add("shenghe", shenghe.Checked.GetHashCode().ToString());
        sqlDataSource1.InsertParameters.Add("shiping",shiping.Checked.GetHashCode().ToString());
        sqlDataSource1.InsertParameters.Add("titlecolor", titlecolor.SelectedValue.Trim());


        //执行添加命令
        int rowAffected = 0;
        try
        {
            // Any exception is swallowed, which leaves rowAffected at 0 and produces the failure
            // alert.
            rowAffected = sqlDataSource1.Insert();
        }
        catch
        {


        }
        //添加是否成功判断
        if (rowAffected == 0)
        {
            return ("<script language=javascript>alert('添加失败！')</script>") ;
        }
        else
        {
            return ("<script language=javascript>alert('添加成功！')</script>");
        }
    }


    #region 参数传递
    /*--------querystring传递参数-----*/
    private string callrequset(string s)
    {
        string callstring = "";
        // A missing key yields "" rather than null.
        if (Request.QueryString[s] != null)
        {
            callstring = Request.QueryString[s];
        }
        return callstring.ToString();
    }
    /*--------Cookies传递参数-----*/
    private string callcookie(string s)
    {
        string callstring = "";
        if (Request.Cookies[s] != null)
        {
            // Cookie values are HTML-encoded; query-string values are not.
            callstring = Server.HtmlEncode(Request.Cookies[s].Value);
        }
        return callstring.ToString();
    }
    #endregion
    /*字符串截取*/
    public string strvalue(string value, int length)
    {
        // The result can be up to three characters longer than length because "..." is appended
        // after cutting. Null throws.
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

    /*自定义过程名:IsNumeric()
     *主要功能:检测该字符串是否为数字字符串 
    */
    private static bool IsNumeric(string str)
    {
       
        // "12.5" and "-3" match; "1,000", "1e3", ".5" and "" do not. The price check in
        // Button1_Click relies on this before the price goes into the duplicate query.
        Regex objNotNaturalPattern = new Regex("^[-]?\\d+[.]?\\d*$");
        return objNotNaturalPattern.IsMatch(str);
    }

}
