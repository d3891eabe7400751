/*
 * Holds the "ConnectionString" configuration entry and a news instance for the registration page;
 * Page_Load is empty, so loading runs no checks or queries.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;


public partial class user_WEBUserRegister : System.Web.UI.Page
{
    string conStr = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
    news news1 = new news();
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    }
