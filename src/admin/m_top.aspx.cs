/*
 * Web Forms page code-behind with an empty load handler, so the markup renders unchanged.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class admin_m_top : System.Web.UI.Page
{
    /// <summary>
    /// Runs on every request, postbacks included, and changes nothing.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
