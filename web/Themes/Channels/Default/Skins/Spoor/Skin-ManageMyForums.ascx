<%@ Control Language="C#" %>
<%@ Register TagPrefix="SBUtils" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder.Forums" %>
<h2 class="pageTitle"><asp:Literal ID="PageTitle" runat="server" /></h2>
<ul class="spoorTabs">
    <li id="ClubsOwnerLi" runat="server"><asp:HyperLink ID="ClubsOwner" Text="我创建的圈子" runat="server" /></li>
    <li id="ClubsJoinLi" runat="server"><asp:HyperLink ID="ClubsJoin" Text="我参与的圈子" runat="server" /></li>
    <li id="EventsOwnerLi" runat="server"><asp:HyperLink ID="EventsOwner" Text="我发起的活动" runat="server" /></li>
    <li id="EventsJoinLi" runat="server"><asp:HyperLink ID="EventsJoin" Text="我参与的活动" runat="server" /></li>
    <li id="ForumsOwnerLi" runat="server"><asp:HyperLink ID="ForumsOwner" Text="我发起的主题" runat="server" /></li>
    <li id="ForumsJoinLi" runat="server"><asp:HyperLink ID="ForumsJoin" Text="我参与的主题" runat="server" /></li>
</ul>
<table class="threadList">
    <tr><th>主题</th><th>圈子</th><th>论坛</th><th>作者</th><th>回复/查看</th><th>最后回复</th><th>发表于</th></tr>
    <asp:Repeater ID="ForumThreadRepeater" runat="server">
        <ItemTemplate>
            <tr class="thread">
                <td><asp:HyperLink ID="Subject" CssClass="threadTitle" runat="server" /></td>
                <td><asp:HyperLink ID="ClubName" CssClass="clubName" runat="server" /></td>
                <td><asp:HyperLink ID="ForumName" CssClass="forumName" runat="server" /></td>
                <td><asp:HyperLink ID="PostAuthor" CssClass="author" runat="server" /></td>
                <td><span class="replies"><asp:Literal ID="ReplyCount" runat="server" /></span>/<span class="hits"><asp:Literal ID="HitTimes" runat="server" /></span></td>
                <td><asp:Literal ID="LastRepliedDate" runat="server" /></td>
                <td><asp:Literal ID="PubDate" runat="server" /></td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
<SBUtils:PostBackPager ID="Pager" runat="server" />
