using System.Web;
using System.Web.UI;

namespace MyLibrary
{
    public static class JavaScriptExt
    {
        /// <summary>Alerts the message when the current page has loaded.</summary>
        public static void Alert(string msg)
        {
            Page page = (Page)HttpContext.Current.Handler;
            page.ClientScript.RegisterStartupScript(typeof(JavaScriptExt), msg, "alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');", true);
        }
    }
}
