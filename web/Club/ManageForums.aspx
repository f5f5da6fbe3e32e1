<%@ Page Language="C#" MasterPageFile="~/Club/Club.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:BreadCrumbForClub ShowHome="true" runat="server" />
    <SBForum:ManageForumsForClub runat="server" />
</asp:Content>
