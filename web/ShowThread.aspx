<%@ Page Language="C#" MasterPageFile="~/Forum.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:ShowThread runat="server" />
    <%-- 快速回复（[posting]）放在这里：帖子的"回复"按钮指向 #QuickFeedBack --%>
    <div id="QuickFeedBack"></div>
</asp:Content>
