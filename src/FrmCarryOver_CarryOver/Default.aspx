<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="CarryOver.Web.FrmCarryOver_CarryOver.Default" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>年度結轉</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ObjectDataSource ID="ODS_codDepartName" runat="server" TypeName="ShareTable.DAO.codDepartNameDAO" SelectMethod="getList" />
        <asp:ObjectDataSource ID="ODS_GridView2" runat="server" TypeName="ShareTable.DAO.tsbTransferDAO" SelectMethod="getList">
            <SelectParameters>
                <asp:SessionParameter Name="oldYear" SessionField="default_Year" Type="Int16" />
            </SelectParameters>
        </asp:ObjectDataSource>
        <h2><asp:Label ID="lab_title" runat="server" Text="年度結轉" /></h2>
        <input type="hidden" id="hdfMenuID" runat="server" />
        <asp:Panel ID="pnlSearch" runat="server">
            決議日期：<asp:TextBox ID="txttsbDate" runat="server" />
            文號：<asp:TextBox ID="txttsbApplyWordNum" runat="server" />
            承辦人：<asp:TextBox ID="txttsbWorkUserNo" runat="server" />
            承辦單位：<asp:DropDownList ID="ddltsbWorkUnitNo" runat="server" DataSourceID="ODS_codDepartName"
                DataValueField="DepartNo" DataTextField="DepartName" AppendDataBoundItems="true">
                <asp:ListItem Value="" Text="" />
            </asp:DropDownList>
            部會別：<asp:DropDownList ID="ddltsbPlanCode" runat="server" />
            受託/受補助單位：<asp:TextBox ID="txttsbTrustSubsidyName" runat="server" />
            受款人：<asp:TextBox ID="txttsbPayeeName" runat="server" />
            <asp:Button ID="btnSearch" runat="server" Text="查詢" OnClick="btnSearch_Click" />
            <asp:Button ID="btnSearchClear" runat="server" Text="清除" OnClick="btnSearchClear_Click" />
        </asp:Panel>
        <asp:Button ID="btnCarryOver" runat="server" Text="結轉" OnClick="btnCarryOver_Click" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField HeaderText="選取">
                    <ItemTemplate>
                        <asp:CheckBox ID="chkSelect" runat="server" />
                        <asp:HiddenField ID="hdftsbYear" runat="server" Value='<%# Eval("tsbYear") %>' />
                        <asp:HiddenField ID="hdftsbApplyNo" runat="server" Value='<%# Eval("tsbApplyNo") %>' />
                        <asp:HiddenField ID="hdftsbApplySeq" runat="server" Value='<%# Eval("tsbApplySeq") %>' />
                        <asp:HiddenField ID="hdftsbDecideNo" runat="server" Value='<%# Eval("tsbDecideNo") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="tsbApplyWordNum" HeaderText="文號" />
                <asp:BoundField DataField="tsbTrustSubsidyName" HeaderText="受託/受補助單位" />
                <asp:BoundField DataField="tsbPayeeName" HeaderText="受款人" />
                <asp:TemplateField HeaderText="決議序號">
                    <ItemTemplate><asp:Label ID="lbltsbDecideSeq" runat="server" Text='<%# Eval("tsbDecideSeq") %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="預付金額">
                    <ItemTemplate><asp:Label ID="lbltsbPreMoney" runat="server" Text='<%# Eval("tsbPreMoney") %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="預估金額">
                    <ItemTemplate><asp:Label ID="lbltsbEstimateMoney" runat="server" Text='<%# Eval("tsbEstimateMoney") %>' /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <h3><asp:Label ID="Label1" runat="server" Text="已結轉資料" /></h3>
        <asp:Button ID="btnDelete" runat="server" Text="刪除" OnClick="btnDelete_Click" />
        <asp:GridView ID="GridView2" runat="server" DataSourceID="ODS_GridView2" AutoGenerateColumns="false"
            AllowPaging="true" PageSize='<%# PageSetting.PageSize %>'>
            <Columns>
                <asp:TemplateField HeaderText="選取">
                    <ItemTemplate>
                        <asp:CheckBox ID="chkSelect" runat="server" />
                        <asp:HiddenField ID="hdftsbYear" runat="server" Value='<%# Eval("tsbNewYear") %>' />
                        <asp:HiddenField ID="hdftsbApplyNo" runat="server" Value='<%# Eval("tsbNewApplyNo") %>' />
                        <asp:HiddenField ID="hdftsbApplySeq" runat="server" Value='<%# Eval("tsbNewApplySeq") %>' />
                        <asp:HiddenField ID="hdftsbDecideNo" runat="server" Value='<%# Eval("tsbNewDecideNo") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="tsbOldApplyWordNum" HeaderText="原文號" />
                <asp:BoundField DataField="tsbOldApplyNo" HeaderText="原申請編號" />
                <asp:BoundField DataField="tsbOldDecideSeq" HeaderText="原決議序號" />
                <asp:BoundField DataField="tsbNewYear" HeaderText="新年度" />
                <asp:BoundField DataField="tsbNewApplyNo" HeaderText="新申請編號" />
                <asp:TemplateField HeaderText="新決議序號">
                    <ItemTemplate><asp:Label ID="lbltsbDecideSeq" runat="server" Text='<%# Eval("tsbNewDecideSeq") %>' /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
