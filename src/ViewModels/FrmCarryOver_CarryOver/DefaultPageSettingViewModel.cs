/*
 * Serializable page-setting model whose constructor starts PageSize at ten; callers may overwrite
 * it afterward.
 */
using System;
using System.Web;
namespace CarryOver.Web.ViewModels.FrmCarryOver_CarryOver
{
    [Serializable]
    public class DefaultPageSettingViewModel
    {
        public DefaultPageSettingViewModel()
        {
            PageSize = 10;
        }
        public int PageSize { get; set; }
    }
}
