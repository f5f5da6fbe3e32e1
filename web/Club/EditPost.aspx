<%@ Page Language="C#" MasterPageFile="~/Forum.master" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:CreateEditPost PostMode="Edit" InClub="true" runat="server" />
</asp:Content>
