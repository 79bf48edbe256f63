using System;
using System.Collections.Generic;
using System.Web.UI;
using MyLibrary;
using ToolsFun;

namespace Core.BaseForm
{
    /// <summary>Base of the pages: the signed-in user's year and name from the Session.</summary>
    public class basePage : Page
    {
        /// <summary>The ROC year the user works in.</summary>
        public int DefYear
        {
            get { return DBConver.ToInt(Session["default_Year"]); }
        }

        public string UserName
        {
            get { return Session["default_UserName"] as string; }
        }

        protected override void OnPreInit(EventArgs e)
        {
            if (Session["SearchValue"] == null)
                Session["SearchValue"] = new Dictionary<string, string>();
            base.OnPreInit(e);
        }

        /// <summary>Alerts that the action failed, with the error's message.</summary>
        public void ShowErrorMsg(string action, Exception ex)
        {
            JavaScriptExt.Alert(action + "失敗：" + ex.Message);
        }
    }
}
