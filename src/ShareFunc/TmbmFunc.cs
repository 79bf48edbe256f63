using System.Data;
using System.Web.UI.WebControls;

namespace ShareFunc
{
    public static class TmbmFunc
    {
        /// <summary>Binds the plan codes (values) and names (texts), after a leading item of emptyText when addEmpty is set.</summary>
        public static void BindPlanDDL(DropDownList ddl, DataTable table, string selectedValue, string emptyText, bool addEmpty)
        {
            ddl.DataSource = table;
            ddl.DataValueField = "PlanCode";
            ddl.DataTextField = "PlanName";
            ddl.DataBind();
            if (addEmpty)
                ddl.Items.Insert(0, new ListItem(emptyText, ""));
            if (!string.IsNullOrEmpty(selectedValue))
                ddl.SelectedValue = selectedValue;
        }
    }
}
