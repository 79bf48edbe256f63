/*
 * Serializable model without properties or fields; its public constructor does nothing.
 */
using System;
using System.Web;

namespace CarryOver.Web.ViewModels.FrmCarryOver_CarryOver
{
    [Serializable]
    public class ViewPageSettingViewModel
    {
        public ViewPageSettingViewModel(){
        }
    }
}
