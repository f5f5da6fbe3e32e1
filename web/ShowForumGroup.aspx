<%@ Page Language="C#" MasterPageFile="~/Forum.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:ShowForumGroup runat="server" />
    <SBForum:ListThreads SkinName="Skin-ListThreadsOfGroup.ascx" runat="server" />
</asp:Content>
