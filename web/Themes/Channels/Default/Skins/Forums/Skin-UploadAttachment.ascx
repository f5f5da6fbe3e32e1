<%@ Control Language="C#" %>
<%@ Register TagPrefix="SBC" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder.Forums" %>
<div class="uploadAttachment">
    <SBC:StatusMessage ID="StatusMessage" runat="server" Visible="false" />
    <div class="tips"><asp:Literal ID="Tips" runat="server" /></div>
    <div>选择文件：<asp:FileUpload ID="AttachmentFile" runat="server" />
        <asp:CustomValidator ID="AttachmentFileCustomValidator" runat="server" Display="None" EnableClientScript="false" /></div>
    <div>显示为（可不填）：<asp:TextBox ID="AttachmentSaveAsFileName" runat="server" Columns="30" /></div>
    <div>
        <asp:Button ID="UploadAttachmentButton" runat="server" Text="上 传" />
        <asp:Button ID="CancelButton" runat="server" Text="返回附件列表" CausesValidation="false" />
    </div>
</div>
