<%-- Stand-in for the larger program's sign-in: puts the user number, user name and ROC year from the
     query into the Session and goes on to the page with the MenuID. It grants no right: the menu
     right still comes from the database (sysMenuBase). --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Session["default_UserSysNo"] = Request.QueryString["UserSysNo"];
        Session["default_UserName"] = Request.QueryString["UserName"];
        Session["default_Year"] = Request.QueryString["Year"];
        Response.Redirect("~/src/FrmCarryOver_CarryOver/Default.aspx?MenuID=" + Server.UrlEncode(Request.QueryString["MenuID"]));
    }
</script>
