<%@ Control Language="C#" %>
<div class="deletePost">
    <h2>删除帖子</h2>
    <table class="form">
        <tr><th>标题：</th><td><asp:Label ID="PreviewSubject" runat="server" /></td></tr>
        <tr><th>内容：</th><td class="postBody"><asp:Label ID="PreviewBody" runat="server" /></td></tr>
        <tr><th>删除人：</th><td><asp:Label ID="DeletedBy" runat="server" /></td></tr>
    </table>
    <p class="tips">删除主题帖将删除整个主题及其所有回复。</p>
    <div class="buttons"><asp:Button ID="DeletePost" runat="server" /> <asp:Button ID="CancelDelete" runat="server" /></div>
</div>
