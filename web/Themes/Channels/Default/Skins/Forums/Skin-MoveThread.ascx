<%@ Control Language="C#" %>
<div class="moveThread">
    <h3>移动主题</h3>
    <table class="formTable">
        <tr><th>操作人</th><td><asp:Literal ID="MovedBy" runat="server" /></td></tr>
        <tr><th>原论坛</th><td><asp:Literal ID="OldSectionName" runat="server" /></td></tr>
        <tr><th>移到</th><td><SBForum:ForumSectionDropDownList ID="ForumSections" runat="server" /></td></tr>
        <tr><th>主题</th><td class="previewSubject"><asp:Literal ID="PreviewSubject" runat="server" /></td></tr>
        <tr><th>内容</th><td class="previewBody"><asp:Literal ID="PreviewBody" runat="server" /></td></tr>
    </table>
    <asp:Button ID="MoveButton" runat="server" />
    <asp:Button ID="CancelButton" CausesValidation="false" runat="server" />
</div>
