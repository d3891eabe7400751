// FCKeditor.Net 的替代品（stand-in）：原控件 FredCK.FCKeditorV2 没有可用的包。
// 只有页面用到的成员：Value 以 textarea 输出，回发时从表单读回。
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;

namespace FredCK.FCKeditorV2
{
    public class FCKeditor : Control, IPostBackDataHandler
    {
        public string Value
        {
            get { return (string)ViewState["Value"] ?? ""; }
            set { ViewState["Value"] = value; }
        }

        /// <summary>
        /// Writes only a textarea; the library's control renders a script-driven rich-text editor
        /// in its place.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<textarea name=\"" + UniqueID + "\" id=\"" + ClientID + "\" rows=\"15\" cols=\"80\">"
                + HttpUtility.HtmlEncode(Value) + "</textarea>");
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            Value = postCollection[postDataKey] ?? "";
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
