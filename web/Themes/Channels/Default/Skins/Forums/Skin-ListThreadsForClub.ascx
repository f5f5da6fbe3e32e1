<%@ Control Language="C#" %>
<%@ Register TagPrefix="SBC" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder.Forums" %>
<%@ Register TagPrefix="SBU" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder.Forums" %>
<div class="clubForum">
    <h2><asp:Literal ID="ForumName" runat="server" /></h2>
    <div id="ChildForumsDiv" class="childForums" runat="server" visible="false">
        <table class="forumList">
            <tr><th></th><th>子论坛</th><th>主题</th><th>帖子</th><th>最新帖子</th></tr>
            <SBForum:ForumRepeater ID="ChildForums" InClub="true" runat="server">
                <ItemTemplate>
                    <tr class="forum">
                        <td><asp:Literal ID="StatusIcon" runat="server" /></td>
                        <td><asp:HyperLink ID="SectionName" runat="server" />
                            <div class="description"><asp:Literal ID="SectionDescription" runat="server" /></div></td>
                        <td class="totalThreads"><asp:Literal ID="TotalThreads" runat="server" /></td>
                        <td class="totalPosts"><asp:Literal ID="TotalPosts" runat="server" /></td>
                        <td><asp:HyperLink ID="MostRecentPostSubject" runat="server" /> <asp:HyperLink ID="MostRecentPostDate" runat="server" /></td>
                    </tr>
                </ItemTemplate>
            </SBForum:ForumRepeater>
        </table>
    </div>
    <div class="toolbar">
        <span id="AllButtonSpan" runat="server"><asp:HyperLink ID="AllButton" Text="全部主题" runat="server" /></span>
        <span id="MostRecentButtonSpan" runat="server"><asp:HyperLink ID="MostRecentButton" Text="最新主题" runat="server" /></span>
        <asp:HyperLink ID="EssentialButton" Text="精华主题" runat="server" />
        <asp:HyperLink ID="UnAnsweredButton" Text="未解决的主题" runat="server" />
        <asp:HyperLink ID="MyForumButton" Text="我参与的主题" runat="server" />
    </div>
    <div id="HeadCreateThreadDiv" class="createThread" runat="server"><asp:HyperLink ID="HeadCreateThread" Text="发表新主题" runat="server" /></div>
    <SBU:PostBackPager ID="HeadPager" runat="server" />
    <table class="threadList">
        <asp:Repeater ID="Threads" runat="server">
            <HeaderTemplate>
                <tr><th></th><th>主题</th><th><span id="ForumBlock" runat="server">论坛</span></th><th>作者</th><th>回复</th><th>人气</th><th>最后回复</th></tr>
            </HeaderTemplate>
            <ItemTemplate>
                <tr class="thread">
                    <td><asp:Literal ID="StatusIcon" runat="server" /></td>
                    <td class="subject">
                        <asp:HyperLink ID="Subject" runat="server" />
                        <asp:Image ID="ThreadStatusImage" Visible="false" AlternateText="精华" runat="server" />
                        <SBU:HelpIcon ID="StatusHelper" runat="server" />
                        <SBForum:ThreadPager ID="ThreadPager" runat="server" />
                    </td>
                    <td><span id="ForumBlockShow" runat="server"><asp:HyperLink ID="ForumName" Visible="false" runat="server" /></span></td>
                    <td><asp:HyperLink ID="UsernameLink" runat="server" /><br /><asp:Literal ID="ThemePostTime" runat="server" /></td>
                    <td class="replyCount"><asp:Literal ID="ReplyCount" runat="server" /></td>
                    <td class="hitTimes"><asp:Literal ID="HitTimes" runat="server" /></td>
                    <td><asp:Literal ID="LastRepliedDate" runat="server" /> <asp:HyperLink ID="PosterName" runat="server" />
                        <asp:ImageButton ID="GotoButton" AlternateText="最后一帖" runat="server" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <SBC:StatusMessage ID="NoThreadsToDisplay" Text="没有主题" runat="server" />
    <SBU:PostBackPager ID="FootPager" runat="server" />
    <div id="FootCreateThreadDiv" class="createThread" runat="server"><asp:HyperLink ID="FootCreateThread" Text="发表新主题" runat="server" /></div>
    <div id="SortBlock" class="sortBlock" runat="server">
        <span id="SortTd" runat="server">
            排序方式：<SBForum:ThreadSortDropDownList ID="SortThreads" runat="server" />
            <SBC:SortOrderDropDownList ID="SortOrder" runat="server" />
            <asp:LinkButton ID="RememberSettingsButton" runat="server" />
        </span>
    </div>
</div>
