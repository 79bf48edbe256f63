using System.Web.Configuration;
using System.Web.Script.Serialization;

namespace ToolsFun
{
    public static class WebPage
    {
        /// <summary>The page's settings: the JSON stored in appSettings under the page's name, or the defaults.</summary>
        public static T GetPageSettingsByModel<T>(string pageName) where T : new()
        {
            string json = WebConfigurationManager.AppSettings[pageName];
            return string.IsNullOrEmpty(json) ? new T() : new JavaScriptSerializer().Deserialize<T>(json);
        }
    }
}
