<%@ Control Language="C#" %>
<%@ Register TagPrefix="SBUtils" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder.Forums" %>
<%@ Import Namespace="SpaceBuilder.Forums.Components" %>
<div class="forumHeader">
    <h2><asp:Literal ID="ForumName" runat="server" /></h2>
    <div class="forumStats">
        主题：<span class="themeCount"><asp:Literal ID="ThemeCount" runat="server" /></span>
        帖子：<span class="replayCount"><asp:Literal ID="ReplayCount" runat="server" /></span>
        <asp:Literal ID="TodayReplayCount" runat="server" />
        版主：<span class="forumModerators"><asp:Literal ID="ForumModerators" runat="server" /></span>
        <SBForum:ForumRssLink ID="RssLink" runat="server" />
    </div>
</div>
<div id="ChildForumsDiv" class="childForums" runat="server">
    <SBUtils:ExpanderPanel ID="FroumSectionName" runat="server">
        <table class="forumList">
            <tr><th></th><th>子论坛</th><th>主题</th><th>帖子</th><th>最新帖子</th><th>版主</th></tr>
            <SBForum:ForumRepeater ID="ChildForums" runat="server">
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
    </SBUtils:ExpanderPanel>
</div>
<div class="forumTabs">
    <asp:HyperLink ID="AllThemes" runat="server" />
    <asp:HyperLink ID="ElitePost" runat="server" />
    <asp:HyperLink ID="MostRecentPost" runat="server" />
    <asp:HyperLink ID="HotThemes" runat="server" />
    <asp:HyperLink ID="MyParticipatedThemes" runat="server" />
    <asp:HyperLink ID="UnResolvedThemes" runat="server" />
</div>
<div class="pagerBar">
    <div id="HeaderPublishDiv" class="publish" runat="server"><asp:HyperLink ID="HeaderCreateNewThread" CssClass="createThread" runat="server" /></div>
    <SBUtils:PostBackPager ID="HeadePager" runat="server" />
</div>
<table class="threadList">
    <tr><th></th><th>主题</th><th>作者</th><th>回复/查看</th><th>最后回复</th></tr>
    <asp:Repeater ID="ForumThemes" runat="server">
        <ItemTemplate>
            <tbody id="RowSpace" class="rowSpace" visible="false" runat="server"><tr><td colspan="5"></td></tr></tbody>
            <tr class="thread">
                <td><asp:Literal ID="StatusIcon" runat="server" /></td>
                <td>
                    <asp:HyperLink ID="ThemeTitle" CssClass="threadTitle" runat="server" />
                    <asp:Image ID="ThreadStatusImage" CssClass="essential" AlternateText="精华" Visible="false" runat="server" />
                    <SBForum:ThreadStatusImage ID="AnswerStatus" ThreadStatus='<%# ((ForumThread)Container.DataItem).Status %>' runat="server" />
                    <SBUtils:HelpIcon ID="StatusHelper" runat="server" />
                    <SBForum:ThreadPager ID="ReplayPages" runat="server" />
                </td>
                <td>
                    <asp:HyperLink ID="ThemePostAutor" CssClass="author" runat="server" />
                    <div class="postTime"><asp:Literal ID="ThemePostTime" runat="server" /></div>
                </td>
                <td><span class="replies"><asp:Literal ID="ReplayTimes" runat="server" /></span>/<span class="hits"><asp:Literal ID="HitTimes" runat="server" /></span></td>
                <td>
                    <asp:HyperLink ID="PosterName" CssClass="lastPoster" runat="server" />
                    <asp:Literal ID="PostDate" runat="server" />
                    <asp:HyperLink ID="ShowLeastReplay" CssClass="lastPost" ToolTip="最后回复" runat="server"><asp:Image ID="GotoButton" AlternateText="最后回复" runat="server" /></asp:HyperLink>
                </td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
<div class="pagerBar">
    <div id="FooterPublishDiv" class="publish" runat="server"><asp:HyperLink ID="FooterCreateNewThread" CssClass="createThread" runat="server" /></div>
    <SBUtils:PostBackPager ID="FootPager" runat="server" />
</div>
