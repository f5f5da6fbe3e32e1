<%@ Page Language="C#" MasterPageFile="~/Club/Club.master" %>
<%@ Import Namespace="SpaceBuilder.Components" %>
<%@ Import Namespace="SpaceBuilder.Forums.Components" %>
<%@ Import Namespace="SpaceBuilder.Posts.Components" %>
<script runat="server">
    // 俱乐部主题的评分与快速回复；合并时这两个控件放到俱乐部的主题页 ShowThread.aspx 上
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ForumThread thread = ForumPosts.GetThread(SBContext.Current.ThreadID);
            if (thread == null)
                throw new SBException(SBExceptionType.NullPost, "主题不存在");
            ThreadSubject.Text = HttpUtility.HtmlEncode(thread.Subject);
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
    <h2><asp:Literal ID="ThreadSubject" runat="server" /></h2>
    <div class="rating"><asp:Literal ID="RatingText" runat="server" /></div>
    <SBForum:RatePost ID="RateThread" runat="server" />
    <SBForum:QuickFeedback runat="server" />
</asp:Content>
