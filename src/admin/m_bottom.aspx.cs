/*
 * Code-behind for an admin footer page that fills one label with a centered link on every load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public partial class admin_m_bottom : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Label writes Text without HTML-encoding, so this markup shows as a link rather than
        // literal tags.
        Label1.Text = "<div align=\"center\">官方站点：<a href=\"http://www.vendor.example\" target=\"_blank\">示例工作室</a></div>";
    }
}
