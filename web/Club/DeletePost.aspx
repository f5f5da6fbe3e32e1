<%@ Page Language="C#" MasterPageFile="~/Forum.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:BreadCrumbForClub ShowHome="true" runat="server" />
    <SBForum:DeletePost runat="server" />
</asp:Content>
