/*
 * Lets a logged-in admin manage the admin table. Page_Load gives SqlDataSource1 its select, update
 * and delete commands on every request, so any control bound to it can list, edit and delete rows
 * on postbacks too. Button1_Click adds a new admin. It checks the name's length, then checks
 * through news1.readdt1 that the name is not already taken, and inserts name, password, question
 * and answer only when both password boxes match.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
public partial class admin_adminset : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
    protected void Page_Load(object sender, EventArgs e)
    {

        // callSession returns "" when no login is stored, so the alert-and-redirect script is
        // written and the response ends before any command is set.
        if (HttpUtility.UrlDecode(callSession("adminuser")) == "")
        {
            Response.Write("<script language=javascript>alert('您没有登陆或登陆已失效，请登陆！');window.location.href='login.aspx';</script>");
            Response.End();

        }
        else
        {
            // These commands are set on every request, not only the first, because update and
            // delete run during postbacks.
            SqlDataSource1.SelectCommand = "SELECT [id], [admin], [wenti], [daan] FROM [admin] ORDER BY [id]";
            SqlDataSource1.UpdateCommand = "UPDATE dbo.admin SET admin = @admin, wenti = @wenti, daan = @daan WHERE (id = @id)";
            SqlDataSource1.DeleteCommand = "DELETE FROM dbo.admin WHERE (id = @id)";
        }
    }

    private string callSession(string s)
    {
        string pra1 = "";
        if (Session["adminuser"] != null)
        {
            pra1 = Session["adminuser"].ToString();
        }
        return pra1.ToString();
    }

    protected void Button1_Click(object sender, EventArgs e)
    {

        // Length is measured before trimming, so " a" passes this check even though only "a" is
        // inserted.
        if (master1.Text.Length < 2)
        {
            Response.Write("<script language=javascript>alert('用户名不能小于2个字符！')</script>");
        }
        else
        {
            // Doubling single quotes keeps a name like O'Neil inside the SQL literal as O''Neil.
            // Any returned row means the name already exists.
            DataTable dt2 = news1.readdt1("SELECT [id], [admin],[wenti],[daan] FROM [admin] WHERE [admin] = '" + master1.Text.Replace("'", "''") + "' ORDER BY id DESC", "new_class");
            int row = dt2.Rows.Count;
            if (row > 0)
            {

                Response.Write("<script language=javascript>alert('对不起,您输入的名字已经存在！')</script>");
            }
            else
            {
                // When the two passwords differ, nothing is written and no message is shown.
                if (password.Text == password1.Text)
                {
                    SqlDataSource SqlDataSource1 = new SqlDataSource();
                    SqlDataSource1.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connectionString"].ToString();
                    SqlDataSource1.InsertCommand = "Insert into admin(admin,wenti,daan,password) values (@admin,@wenti,@daan,@password)";
                    // Name and password are trimmed; the question and answer are stored exactly as
                    // typed.
                    SqlDataSource1.InsertParameters.Add("admin", master1.Text.Trim());
                    SqlDataSource1.InsertParameters.Add("password", password.Text.Trim());
                    SqlDataSource1.InsertParameters.Add("wenti", wenti.Text);
                    SqlDataSource1.InsertParameters.Add("daan", daan.Text);

                    int count = 0;

                    try
                    {
                        // Exceptions are swallowed, so a database error leaves count at 0 and
                        // shows the failure alert.
                        count = SqlDataSource1.Insert();
                    }
                    catch
                    {
                        //error!
                    }

                    if (count == 0)
                    {
                        Response.Write("<script language=javascript>alert('添加失败！')</script>");
                    }
                    else
                    {
                        // On success, the page reloads so the list shows the new admin.
                        Response.Write("<script language=javascript>alert('添加成功！');window.location.href='adminset.aspx';</script>");

                    }
                }
            }
        }
    }

}
