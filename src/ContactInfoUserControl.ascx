<%@ Control Language="C#" AutoEventWireup="true" Inherits="FormPlugin_CervicalCancer.ContactInfoUserControl" %>
<%@ Register TagPrefix="ajax" Namespace="AjaxControlToolkit" Assembly="SecondOpinion" %>
<asp:LinkButton ID="lnkContactInfo" runat="server" Text="Contact info" />
<ajax:ModalPopupExtender ID="mpeContactInfo" runat="server" TargetControlID="lnkContactInfo" PopupControlID="pnlContactInfo"
    OkControlID="lnkCancel2" CancelControlID="lnkCancel" />
<asp:Panel ID="pnlContactInfo" runat="server">
    <asp:LinkButton ID="lnkCancel2" runat="server" Text="X" />
    <p><asp:Label ID="lblUserName" runat="server" /></p>
    <p><asp:Label ID="lblEmail" runat="server" /></p>
    <asp:ListView ID="lstvPhoneNumbers" runat="server">
        <LayoutTemplate><ul><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></ul></LayoutTemplate>
        <ItemTemplate><li><%# Eval("Number") %></li></ItemTemplate>
    </asp:ListView>
    <asp:ListView ID="lstvAddresses" runat="server">
        <LayoutTemplate><ul><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></ul></LayoutTemplate>
        <ItemTemplate><li><%# Eval("Street") %>, <%# Eval("City") %></li></ItemTemplate>
    </asp:ListView>
    <asp:LinkButton ID="lnkCancel" runat="server" Text="Close" />
</asp:Panel>
