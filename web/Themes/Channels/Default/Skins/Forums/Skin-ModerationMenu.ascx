<%@ Control Language="C#" %>
<%@ Import Namespace="SpaceBuilder.Components" %>
<%@ Import Namespace="SpaceBuilder.Forums.Components" %>
<%@ Import Namespace="SpaceBuilder.Posts.Permissions" %>
<script runat="server">
    // 待审核的帖子：所有人看到标记，版主看到批准按钮
    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        SpaceBuilder.Forums.Controls.ModerationMenu menu = (SpaceBuilder.Forums.Controls.ModerationMenu)Parent;
        ForumPost post = menu.Post;
        bool pending = post != null && !post.IsApproved;
        PendingBlock.Visible = pending;
        ApproveEditBlock.Visible = pending && Permissions.ValidatePermissions(menu.Forum ?? post.Forum, Permission.DeleteAnyPost, SBContext.Current.User, post);
    }
</script>
<div class="moderationMenu">
    <span id="PendingBlock" class="awaitingApproval" runat="server">待审核</span>
    <span id="ApproveEditBlock" runat="server"><asp:LinkButton ID="ApproveEdit" runat="server" /></span>
    <span id="EditPostBlock" visible="false" runat="server"><asp:HyperLink ID="EditPost" runat="server" /></span>
    <span id="DeletePostBlock" visible="false" runat="server"><asp:LinkButton ID="DeletePost" runat="server" /></span>
    <span id="SetEssentialBlock" visible="false" runat="server"><asp:LinkButton ID="SetEssential" runat="server" /></span>
    <span id="MoveBlock" visible="false" runat="server"><asp:HyperLink ID="Move" runat="server" /></span>
</div>
