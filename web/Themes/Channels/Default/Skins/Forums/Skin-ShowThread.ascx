<%@ Control Language="C#" %>
<%@ Import Namespace="SpaceBuilder.Components" %>
<%@ Import Namespace="SpaceBuilder.Forums.Components" %>
<%@ Register TagPrefix="SBUtils" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder.Forums" %>
<%@ Register TagPrefix="SBControls" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder.Forums" %>
<%@ Register TagPrefix="SBAd" Namespace="SpaceBuilder.Advertisings.Controls" Assembly="SpaceBuilder.Forums" %>
<script runat="server">
    // 俱乐部频道里的主题页（地址带俱乐部域名）用俱乐部的地址
    bool InClub { get { return SBContext.Current.ClubDomainName.Length > 0; } }

    bool ThreadLocked(Control item)
    {
        return ((SpaceBuilder.Forums.Controls.ForumPostRepeater)item.NamingContainer).PostSet.Thread.IsLocked;
    }
</script>
<a name="Top"></a>
<div class="threadHead">
    <h2 class="threadSubject"><asp:Literal ID="ThreadSubject" runat="server" /></h2>
    <div class="threadStats">浏览 <span class="hitTimes"><asp:Literal ID="HitTimes" runat="server" /></span> 次，回复 <span class="replyCount"><asp:Literal ID="ReplayCount" runat="server" /></span> 个</div>
    <div class="threadLinks">
        <span id="HeadCreateThreadDiv" class="createThread" runat="server"><asp:HyperLink ID="HeadCreateThread" runat="server" /></span>
        <span id="HeadReplayThreadDiv" class="replyThread" runat="server"><asp:HyperLink ID="HeadReplayThread" runat="server" /></span>
        <asp:HyperLink ID="PreviousTheme" CssClass="previousThread" runat="server" />
        <asp:HyperLink ID="NextTheme" CssClass="nextThread" runat="server" />
    </div>
    <SBUtils:PostBackPager ID="HeadPager" runat="server" />
</div>
<SBForum:ForumPostRepeater ID="PostRepeater" runat="server">
    <ItemTemplate>
        <div class="post">
            <SBAd:AdvertisingShow ID="AdvertisingShowSeparator" runat="server" />
            <table class="postTable">
                <tr>
                    <td class="postAuthor">
                        <SBControls:UserAvatar ID="Avatar" runat="server" />
                        <div class="username"><asp:Literal ID="Username" runat="server" /></div>
                        <SBControls:UserOnlineStatus ID="OnlineStatus" runat="server" />
                        <SBControls:RoleIcons ID="RoleIcon" runat="server" />
                        <SBControls:UserAttribute ID="RankAttribute" Attribute="Rank" runat="server" />
                        <SBControls:UserAttribute ID="PostsAttribute" Attribute="Posts" runat="server" />
                        <SBControls:UserAttribute ID="JoinedAttribute" Attribute="Joined" runat="server" />
                        <SBForum:PostImageButtons ID="AuthorLinks" User='<%# ((ForumPost)Container.DataItem).User %>' runat="server" />
                        <SBAd:AdvertisingShow ID="AdvertisingShowUser" runat="server" />
                    </td>
                    <td class="postMain">
                        <div class="postHeader">
                            <span class="floor"><asp:Literal ID="Floor" runat="server" /></span>
                            <span class="postSubject"><asp:Literal ID="Subject" runat="server" /></span>
                            <span class="postDate">发表于 <%# SpaceBuilder.Utils.Formatter.FormatFriendlyDate(((ForumPost)Container.DataItem).PostDate) %></span>
                            <span class="fontSize">字体 <a id="Smaller" runat="server">小</a> <a id="Larger" runat="server">大</a></span>
                        </div>
                        <div id="PostContent" class="postContent" runat="server"><SBForum:TextPost ID="PostView" runat="server" /></div>
                        <div class="signature"><SBForum:PostSignature ID="PostSignature" runat="server" /></div>
                        <div class="postButtons">
                            <SBForum:ForumImageButton ID="ReplyButton" ButtonType="Reply" ButtonUsedIn='<%# InClub ? UsedIn.Club : UsedIn.Forum %>' ThreadIsLocked='<%# ThreadLocked(Container) %>' runat="server" />
                            <SBForum:ForumImageButton ID="QuoteButton" ButtonType="Quote" ButtonUsedIn='<%# InClub ? UsedIn.Club : UsedIn.Forum %>' ThreadIsLocked='<%# ThreadLocked(Container) %>' runat="server" />
                            <asp:HyperLink ID="ToTop" CssClass="toTop" runat="server"><asp:Image ID="ToTopImage" AlternateText="返回顶部" runat="server" /></asp:HyperLink>
                        </div>
                        <SBForum:ModerationMenu ID="ModerationMenu" InClub='<%# InClub %>' runat="server" />
                        <div id="ReplayControlDiv" class="postIP" runat="server">IP：<asp:Literal ID="PostIPAddress" runat="server" /></div>
                    </td>
                </tr>
            </table>
        </div>
    </ItemTemplate>
</SBForum:ForumPostRepeater>
<SBUtils:PostBackPager ID="FootPager" runat="server" />
<script type="text/javascript">
    function setFontSize(id, larger) {
        var e = document.getElementById(id);
        var size = parseInt(e.style.fontSize || "14", 10) + (larger ? 2 : -2);
        e.style.fontSize = Math.max(10, size) + "px";
    }
</script>
