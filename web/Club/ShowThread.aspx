<%@ Page Language="C#" MasterPageFile="~/Club/Club.master" ValidateRequest="false" %>
<%@ Import Namespace="SpaceBuilder.Components" %>
<%@ Import Namespace="SpaceBuilder.Forums.Components" %>
<%@ Import Namespace="SpaceBuilder.Posts.Components" %>
<script runat="server">
    // 俱乐部的主题页：主题的帖子、评分与快速回复
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ForumThread thread = ForumPosts.GetThread(SBContext.Current.ThreadID);
            if (thread == null)
                throw new SBException(SBExceptionType.NullPost, "主题不存在");
            RateThread.Post = thread;
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        double average;
        int count;
        Ratings.GetRating(SBContext.Current.ThreadID, out average, out count);
        RatingText.Text = count > 0 ? string.Format("评分：{0:0.0}（{1} 人评分）", average, count) : "评分：还没有人评分";
    }
</script>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <SBForum:BreadCrumbForClub ShowHome="true" runat="server" />
    <SBForum:ShowThread runat="server" />
    <div class="rating"><asp:Literal ID="RatingText" runat="server" /></div>
    <SBForum:RatePost ID="RateThread" runat="server" />
    <SBForum:QuickFeedback runat="server" />
</asp:Content>
