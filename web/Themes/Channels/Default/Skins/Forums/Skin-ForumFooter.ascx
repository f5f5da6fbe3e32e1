<%@ Control Language="C#" %>
<div class="forumFooter">
    <asp:HyperLink runat="server" NavigateUrl="~/Default.aspx" Text="论坛首页" />
</div>
