<%@ Control Language="C#" %>
<div class="forumGroupHeader">
    <h2><asp:HyperLink ID="ClubName" runat="server" /></h2>
    <div class="groupModerator">圈主：<asp:HyperLink ID="ForumGroupModerators" runat="server" /></div>
</div>
<table class="forumList">
    <tr><th></th><th>论坛</th><th>主题</th><th>帖子</th><th>最新帖子</th><th>版主</th></tr>
    <SBForum:ForumRepeater ID="ForumRepeater" runat="server">
        <ItemTemplate>
            <tr class="forum">
                <td><asp:Literal ID="StatusIcon" runat="server" /></td>
                <td>
                    <asp:HyperLink ID="SectionName" runat="server" />
                    <div class="description"><asp:Literal ID="SectionDescription" runat="server" /></div>
                </td>
                <td class="totalThreads"><asp:Literal ID="TotalThreads" runat="server" /></td>
                <td class="totalPosts"><asp:Literal ID="TotalPosts" runat="server" /></td>
                <td>
                    <asp:HyperLink ID="MostRecentPostSubject" runat="server" />
                    <asp:HyperLink ID="MostRecentPostAuthor" runat="server" />
                    <asp:HyperLink ID="MostRecentPostDate" runat="server" />
                </td>
                <td class="moderators"><asp:Literal ID="Moderators" runat="server" /></td>
            </tr>
        </ItemTemplate>
    </SBForum:ForumRepeater>
</table>
<div class="forumTabs">
    <asp:HyperLink ID="AllThemes" runat="server" />
    <asp:HyperLink ID="ElitePost" runat="server" />
    <asp:HyperLink ID="MostRecentPost" runat="server" />
    <asp:HyperLink ID="HotThemes" runat="server" />
    <asp:HyperLink ID="MyParticipatedThemes" runat="server" />
    <asp:HyperLink ID="UnResolvedThemes" runat="server" />
</div>
