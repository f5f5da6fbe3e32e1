<%@ Page Language="C#" MasterPageFile="~/Forum.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:ForumViewOfPage View="Home" runat="server" />
</asp:Content>
