<%@ Page Language="C#" MasterPageFile="~/Forum.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:ManageForumsForClub runat="server" />
</asp:Content>
