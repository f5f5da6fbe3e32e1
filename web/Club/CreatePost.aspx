<%@ Page Language="C#" MasterPageFile="~/Forum.master" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:CreateEditPost InClub="true" runat="server" />
</asp:Content>
