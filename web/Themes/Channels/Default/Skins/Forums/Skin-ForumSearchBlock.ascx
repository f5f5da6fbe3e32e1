<%@ Control Language="C#" %>
<div class="forumSearch">
    <asp:TextBox ID="PostKeyword" runat="server" />
    <asp:Button ID="SearchButton" runat="server" Text="搜索" CausesValidation="false" />
</div>
