<%@ Control Language="C#" %>
<%@ Register TagPrefix="SBUtils" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder.Forums" %>
<%-- 论坛组页面上的主题列表：模式链接与圈主由 ShowForumGroup 给出 --%>
<h3 class="modeName"><asp:Literal ID="ModeName" runat="server" /></h3>
<table class="threadList">
    <tr><th></th><th>主题</th><th>论坛</th><th>作者</th><th>回复/查看</th><th>最后回复</th></tr>
    <asp:Repeater ID="ForumThemes" runat="server">
        <ItemTemplate>
            <tbody id="RowSpace" class="rowSpace" visible="false" runat="server"><tr><td colspan="6"></td></tr></tbody>
            <tr class="thread">
                <td><asp:Literal ID="StatusIcon" runat="server" /></td>
                <td>
                    <asp:HyperLink ID="ThemeTitle" CssClass="threadTitle" runat="server" />
                    <asp:Image ID="ThreadStatusImage" CssClass="essential" AlternateText="精华" Visible="false" runat="server" />
                    <SBUtils:HelpIcon ID="StatusHelper" runat="server" />
                    <SBForum:ThreadPager ID="ReplayPages" runat="server" />
                </td>
                <td><asp:HyperLink ID="ThreadForum" CssClass="threadForum" runat="server" /></td>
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
<SBUtils:PostBackPager ID="FootPager" runat="server" />
