<%@ Page Language="C#" MasterPageFile="~/Forum.master" ValidateRequest="false" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <div id="QuickFeedBack"><SBForum:QuickFeedBackInForum runat="server" /></div>
</asp:Content>
