namespace CarryOver.Web.FrmCarryOver_CarryOver
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.ObjectDataSource ODS_codDepartName;
        protected global::System.Web.UI.WebControls.ObjectDataSource ODS_GridView2;
        protected global::System.Web.UI.WebControls.Panel pnlSearch;
        protected global::System.Web.UI.WebControls.TextBox txttsbDate;
        protected global::System.Web.UI.WebControls.TextBox txttsbApplyWordNum;
        protected global::System.Web.UI.WebControls.TextBox txttsbWorkUserNo;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbWorkUnitNo;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbPlanCode;
        protected global::System.Web.UI.WebControls.TextBox txttsbTrustSubsidyName;
        protected global::System.Web.UI.WebControls.TextBox txttsbPayeeName;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Button btnSearchClear;
        protected global::System.Web.UI.WebControls.Button btnCarryOver;
        protected global::System.Web.UI.WebControls.Label lab_title;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfMenuID;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.GridView GridView2;
    }
}
