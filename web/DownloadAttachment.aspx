<%@ Page Language="C#" %>
<SBForum:DownloadPostAttachment runat="server" />
