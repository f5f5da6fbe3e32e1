<%@ Control Language="C#" %>
<div class="listAttachments">
    <table class="attachmentList">
        <tr><th>文件</th><th>类型</th><th>大小</th><th>上传日期</th><th></th></tr>
        <asp:Repeater ID="AttachmentsRepeater" runat="server">
            <ItemTemplate>
                <tr class="attachment">
                    <td><asp:HyperLink ID="FileName" runat="server" /></td>
                    <td><asp:Literal ID="ContentType" runat="server" /></td>
                    <td><asp:Literal ID="ContentSize" runat="server" /></td>
                    <td><asp:Literal ID="CreateDate" runat="server" /></td>
                    <td><asp:HyperLink ID="InsertIntoHtmlEditor" runat="server" Text="插入帖子" /> <asp:LinkButton ID="DeleteButton" runat="server" Text="删除" CausesValidation="false" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="TempAttachmentsRepeater" runat="server">
            <ItemTemplate>
                <tr class="tempAttachment">
                    <td><asp:HyperLink ID="FileName" runat="server" /></td>
                    <td><asp:Literal ID="ContentType" runat="server" /></td>
                    <td><asp:Literal ID="ContentSize" runat="server" /></td>
                    <td><asp:Literal ID="CreateDate" runat="server" /></td>
                    <td><asp:HyperLink ID="InsertIntoHtmlEditor" runat="server" Text="插入帖子" /> <asp:LinkButton ID="DeleteButton" runat="server" Text="删除" CausesValidation="false" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:Button ID="UploadAttachmentLink" runat="server" CausesValidation="false" />
</div>
