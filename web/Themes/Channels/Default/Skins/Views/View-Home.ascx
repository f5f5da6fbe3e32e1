<%@ Control Language="C#" %>
<SBForum:ListGroups runat="server" />
