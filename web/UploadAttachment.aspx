<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>附件</title>
</head>
<body class="attachmentFrame">
    <form id="AttachmentForm" runat="server">
        <SBForum:UploadAttachment runat="server" />
    </form>
</body>
</html>
