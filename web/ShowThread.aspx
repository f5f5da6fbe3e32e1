<%@ Page Language="C#" MasterPageFile="~/Forum.master" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:ShowThread runat="server" />
    <SBForum:QuickFeedBackInForum runat="server" />
</asp:Content>
