<%@ Page Language="C#" MasterPageFile="~/Forum.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:ShowThread runat="server" />
    <%-- 俱乐部的快速回复与评分（[club]）放在这里：帖子的"回复"按钮指向 #QuickFeedBack --%>
    <div id="QuickFeedBack"></div>
</asp:Content>
