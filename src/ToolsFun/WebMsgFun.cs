using System.Web;

namespace ToolsFun
{
    public static class WebMsgFun
    {
        /// <summary>Writes an alert of the message straight into the response.</summary>
        public static void Show(string msg)
        {
            HttpContext.Current.Response.Write("<script>alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');</script>");
        }
    }
}
