using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ShareFunc
{
    /// <summary>Search fields: a TextBox or DropDownList keyed by its id without the 3-letter prefix (txttsbDate: tsbDate).</summary>
    public static class DataFunc
    {
        public static void SetSearchValue(Dictionary<string, string> values, Panel panel, string year)
        {
            foreach (Control ctrl in panel.Controls)
            {
                if (ctrl is TextBox)
                    values[ctrl.ID.Substring(3)] = ((TextBox)ctrl).Text;
                else if (ctrl is DropDownList)
                    values[ctrl.ID.Substring(3)] = ((DropDownList)ctrl).SelectedValue;
            }
            values["tsbYear"] = year;
        }

        /// <summary>Puts the saved values back into the fields; prefixLength is the length of the ids' prefix.</summary>
        public static void SetSearchCtrls(ControlCollection controls, Dictionary<string, string> values, int prefixLength)
        {
            foreach (Control ctrl in controls)
            {
                string value;
                if (ctrl.ID == null || !values.TryGetValue(ctrl.ID.Substring(prefixLength), out value))
                    continue;
                if (ctrl is TextBox)
                    ((TextBox)ctrl).Text = value;
                else if (ctrl is DropDownList)
                    ((DropDownList)ctrl).SelectedValue = value;
            }
        }

        /// <summary>Empties the TextBoxes and sets the DropDownLists to their first item.</summary>
        public static void ClearCtrlsData(ControlCollection controls, int year)
        {
            foreach (Control ctrl in controls)
            {
                if (ctrl is TextBox)
                    ((TextBox)ctrl).Text = "";
                else if (ctrl is DropDownList)
                    ((DropDownList)ctrl).ClearSelection();
            }
        }
    }
}
