<%@ Page Language="C#" MasterPageFile="~/Forum.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:ForumEditorForClub runat="server" />
</asp:Content>
