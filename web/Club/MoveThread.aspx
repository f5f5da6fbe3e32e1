<%@ Page Language="C#" MasterPageFile="~/Forum.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:MoveThread IsInClub="true" runat="server" />
</asp:Content>
