/*
 * Shows one forum: its child forums, thread-filter links, moderators, counters, new-thread links
 * and a paged list of threads. OnInit takes the view mode from the query string into view state.
 * OnLoad reads the forum id on every request and calls BindData only on the first one. On later
 * requests BindData runs from the header or footer pager handler instead, after copying the new
 * page index to the other pager. BindData checks view permission, builds a thread query whose
 * filter and sort depend on the view mode, and binds the results. forumThemes_ItemDataBound then
 * fills each thread row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;

using MiroVel.Data.Utils;
using MiroVel.Utils;
using MiroVel.Web.UI;

using Formatter = SpaceBuilder.Utils.Formatter;

namespace SpaceBuilder.Forums.Controls
{
    public class ShowForum : ForumThemedControl
    {
        SBContext sbContext = SBContext.Current;

        /// <summary>
        /// Holds the latest thread query result. Its Records feed the thread repeater and its
        /// TotalRecords feeds both pagers.
        /// </summary>
        PagingDataSet<ForumThread> pds;

        IList<Forum> fs;

        /// <summary>
        /// Starts at -1 and is overwritten in OnLoad. BindData does nothing unless the value is
        /// positive.
        /// </summary>
        int forumID = -1;

        HtmlGenericControl childForumsDiv;

        SpaceBuilder.Controls.Utils.ExpanderPanel froumSectionName;

        ForumRepeater childForums;

        HyperLink allThemes;

        HyperLink elitePost;

        HyperLink mostRecentPost;

        HyperLink unResolvedThemes;

        HyperLink myParticipatedThemes;

        HyperLink hotThemes;

        Literal forumModerators;

        Literal themeCount;

        /// <summary>
        /// Bound to the skin control with ID ReplayCount and filled with the forum's total post
        /// count.
        /// </summary>
        Literal repalyCount;

        Literal todayReplayCount;

        Literal forumName;

        PostBackPager headePager;

        HyperLink headerCreateNewThread;

        Repeater forumThemes;

        PostBackPager footPager;

        HyperLink footerCreateNewThread;

        HtmlGenericControl headerPublishDiv;

        HtmlGenericControl footerPublishDiv;

        /// <summary>
        /// Stored in view state as an int and cast back on read. When nothing is stored, the mode
        /// is All.
        /// </summary>
        public ThreadViewMode ThreadViewMode
        {
            get
            {
                object o = ViewState["ThreadViewMode"];

                if (o != null)
                    return (ThreadViewMode)((int)o);

                return ThreadViewMode.All;
            }

            set
            {
                ViewState["ThreadViewMode"] = (int)value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Skin-ShowForum.ascx";

            // Runs on every request before base.OnInit. The "mode" query value defaults to 0 and
            // is cast directly, so any integer becomes a mode. Values that match no case in
            // BindData's switch leave the query's sort at its defaults.
            ThreadViewMode = (ThreadViewMode)sbContext.GetIntFromQueryString("mode", 0);

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            childForumsDiv = this.FindControl("ChildForumsDiv") as HtmlGenericControl;

            froumSectionName = this.FindControl("FroumSectionName") as SpaceBuilder.Controls.Utils.ExpanderPanel;

            childForums = this.FindControl("ChildForums") as ForumRepeater;

            allThemes = this.FindControl("AllThemes") as HyperLink;

            elitePost = this.FindControl("ElitePost") as HyperLink;

            mostRecentPost = this.FindControl("MostRecentPost") as HyperLink;

            unResolvedThemes = this.FindControl("UnResolvedThemes") as HyperLink;

            myParticipatedThemes = this.FindControl("MyParticipatedThemes") as HyperLink;

            hotThemes = this.FindControl("HotThemes") as HyperLink;

            forumModerators = this.FindControl("ForumModerators") as Literal;

            themeCount = this.FindControl("ThemeCount") as Literal;

            repalyCount = this.FindControl("ReplayCount") as Literal;

            todayReplayCount = this.FindControl("TodayReplayCount") as Literal;

            forumName = this.FindControl("ForumName") as Literal;

            headerCreateNewThread = this.FindControl("HeaderCreateNewThread") as HyperLink;

            headePager = this.FindControl("HeadePager") as SpaceBuilder.Controls.Utils.PostBackPager;
            // Pager handlers are hooked here, so a page change raised after OnLoad can rebind the
            // data.
            headePager.PageIndexChanged += new PagerEventHandler(headePager_PageIndexChanged);

            forumThemes = this.FindControl("ForumThemes") as Repeater;
            forumThemes.ItemDataBound += new RepeaterItemEventHandler(forumThemes_ItemDataBound);

            footPager = this.FindControl("FootPager") as SpaceBuilder.Controls.Utils.PostBackPager;
            footPager.PageIndexChanged += new PagerEventHandler(footPager_PageIndexChanged);

            footerCreateNewThread = this.FindControl("FooterCreateNewThread") as HyperLink;

            headerPublishDiv = this.FindControl("HeaderPublishDiv") as HtmlGenericControl;

            footerPublishDiv = this.FindControl("FooterPublishDiv") as HtmlGenericControl;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();

            // Read on every request, postbacks included, because the pager handlers call BindData
            // and need the id too.
            forumID = sbContext.GetIntFromQueryString("ForumID", -1);

            if (!Page.IsPostBack)
            {
                // The participated view filters by the current user id, so an anonymous visitor
                // asking for it is sent to log in through RedirectOrExcpetion.
                if (sbContext.User.IsAnonymous && ThreadViewMode == ThreadViewMode.Participated)
                    PermissionBase.RedirectOrExcpetion(SBExceptionType.NeedLogin, "请先登录！");
                

                // On postbacks nothing is bound here. Only a pager page change triggers BindData.
                BindData();
            }
        }

        void BindData()
        {
            if (forumID > 0)
            {
                Forum forum = SpaceBuilder.Forums.Components.Forums.GetForum(forumID);

                // An unknown id throws an SBException of type SystemError instead of rendering an
                // empty forum.
                if (forum == null)
                    throw new SBException(SBExceptionType.SystemError, string.Format("ForumSection {0} is not found!", forumID));

                // The view permission check runs before any control is filled with forum data.
                SpaceBuilder.Posts.Permissions.Permissions.AccessCheck(forum, Permission.View, sbContext.User);

                // When the forum records no children, the whole child area is hidden. When it
                // records some but none come back as active, only the repeater is hidden and the
                // surrounding div stays.
                if (forum.ChildCount > 0)
                {
                    fs = SpaceBuilder.Forums.Components.Forums.GetChildForums(forumID, ActiveStatus.Active, SortSectionsBy.DisplayOrder);
                    if (fs != null && fs.Count > 0)
                    {
                        if (froumSectionName != null)
                        {
                            froumSectionName.Text = forum.SectionName;
                        }

                        childForums.Forums = fs;
                        childForums.Bind();
                    }
                    else
                    {
                        childForums.Visible = false;
                    }
                }
                else
                {
                    childForumsDiv.Visible = false;
                }

                if (allThemes != null)
                {
                    allThemes.Text = "全部主题";
                    // Each filter link targets this same forum with a different view mode.
                    allThemes.NavigateUrl = ForumUrls.Instance().ShowForum(forum.SectionID, Posts.Components.ThreadViewMode.All);
                }

                if (elitePost != null)
                {
                    elitePost.Text = "精华主题";
                    elitePost.NavigateUrl = ForumUrls.Instance().ShowForum(forum.SectionID, Posts.Components.ThreadViewMode.Essential);
                }

                if (hotThemes != null)
                {
                    hotThemes.Text = "热门主题";
                    hotThemes.NavigateUrl = ForumUrls.Instance().ShowForum(forum.SectionID, Posts.Components.ThreadViewMode.Hot);
                }

                if (mostRecentPost != null)
                {
                    mostRecentPost.Text = "最新主题";
                    mostRecentPost.NavigateUrl = ForumUrls.Instance().ShowForum(forum.SectionID, Posts.Components.ThreadViewMode.Recent);
                }

                if (myParticipatedThemes != null)
                {
                    if (sbContext.User.IsAnonymous)
                    {
                        myParticipatedThemes.Visible = false;
                    }
                    else
                    {
                        myParticipatedThemes.Text = "我参与的主题";
                        myParticipatedThemes.NavigateUrl = ForumUrls.Instance().ShowForum(forum.SectionID, Posts.Components.ThreadViewMode.Participated);
                    }

                }

                if (unResolvedThemes != null)
                {
                    // Requires thread status to be enabled both site-wide and on this forum. If
                    // either is off, the link is hidden.
                    if (!ForumConfiguration.Instance().EnableThreadStatus || !forum.EnableThreadStatus)
                        unResolvedThemes.Visible = false;
                    else
                    {
                        unResolvedThemes.Text = "未解决的主题";
                        unResolvedThemes.NavigateUrl = ForumUrls.Instance().ShowForum(forum.SectionID, Posts.Components.ThreadViewMode.Unresolved);
                    }
                }

                if (forumModerators != null)
                {
                    // Cleared first, then each moderator is appended as a link followed by two
                    // non-breaking spaces. Literal output is not encoded, so the URL is
                    // attribute-encoded and the nickname HTML-encoded here.
                    forumModerators.Text = string.Empty;
                    if (forum.Moderators.Count > 0)
                    {
                        foreach (ForumModerator m in forum.Moderators)
                        {
                            forumModerators.Text += string.Format("<a href='{0}' title='查看该版主'>{1}</a>&nbsp;&nbsp;", 
                                HttpUtility.HtmlAttributeEncode(UserUrls.Instance().UserChannelHome(m.UserID, UserDomainMenuType.MainPage)), HttpUtility.HtmlEncode(m.NickName));

                        }
                    }
                }

                if (themeCount != null)
                {
                    // TotalThreads is shown as is. Today's reply count control is located but not
                    // filled in this method.
                    themeCount.Text = Convert.ToString(forum.TotalThreads);
                }

                if (repalyCount != null)
                {
                    repalyCount.Text = Convert.ToString(forum.TotalPosts);
                }

                if (forumName != null)
                {
                    forumName.Text = forum.SectionName;
                }

                // With Post permission both new-thread links get a label and URL. Without it, the
                // header and footer publish containers are hidden instead.
                if (SpaceBuilder.Posts.Permissions.Permissions.ValidatePermissions(forum, Permission.Post, sbContext.User))
                {
                    if (headerCreateNewThread != null)
                    {
                        headerCreateNewThread.Text = "发帖";
                        headerCreateNewThread.NavigateUrl = ForumUrls.Instance().CreatePost(forum.SectionID);
                    }

                    if (footerCreateNewThread != null)
                    {
                        footerCreateNewThread.Text = "发帖";
                        footerCreateNewThread.NavigateUrl = ForumUrls.Instance().CreatePost(forum.SectionID);
                    }
                }
                else
                {
                    if (headerPublishDiv != null)
                        headerPublishDiv.Visible = false;

                    if (footerPublishDiv != null)
                        footerPublishDiv.Visible = false;
                }

                // The page index comes from the header pager. The handlers copy it to the footer
                // before rebinding, so both agree. PageSize is left at the query's default and
                // copied back to the pagers below.
                ForumThreadQuery fq = new ForumThreadQuery();
                fq.PageIndex = headePager.PageIndex;
                fq.ForumID = forum.SectionID;

                // Each mode sets sort and filter and marks its own link with currentSelect. Active
                // sorts like All but highlights no link. Essential, Unresolved and Participated
                // filter instead of sorting, using SortThreadsBy.None.
                switch (ThreadViewMode)
                {
                    case ThreadViewMode.Active:
                        fq.SortBy = SortThreadsBy.LastReplyDate;
                        fq.SortOrder = SpaceBuilder.Components.SortOrder.Descending;
                        break;
                    case ThreadViewMode.Recent:
                        fq.SortBy = SortThreadsBy.PostDate;
                        fq.SortOrder = SpaceBuilder.Components.SortOrder.Descending;

                        if (mostRecentPost != null)
                            mostRecentPost.CssClass = "currentSelect";

                        break;
                    case ThreadViewMode.Essential:
                        fq.IsEssential = true;
                        fq.SortBy = SortThreadsBy.None;
                        fq.SortOrder = SpaceBuilder.Components.SortOrder.Descending;

                        if (elitePost != null)
                            elitePost.CssClass = "currentSelect";
                        break;
                    case ThreadViewMode.All:
                        fq.SortBy = SortThreadsBy.LastReplyDate;
                        fq.SortOrder = SpaceBuilder.Components.SortOrder.Descending;

                        if (allThemes != null)
                            allThemes.CssClass = "currentSelect";

                        break;
                    case ThreadViewMode.Unresolved:
                        fq.SortBy = SortThreadsBy.None;
                        fq.SortOrder = SpaceBuilder.Components.SortOrder.Descending;
                        // Lists only threads whose status is NotAnswered.
                        fq.Status = ThreadStatus.NotAnswered;

                        if (unResolvedThemes != null)
                            unResolvedThemes.CssClass = "currentSelect";

                        break;
                    case ThreadViewMode.Participated:
                        fq.SortBy = SortThreadsBy.None;
                        fq.SortOrder = SpaceBuilder.Components.SortOrder.Descending;
                        fq.UserID = sbContext.User.UserID;
                        // Limits the list to threads the current user took part in. OnLoad has
                        // already routed anonymous users away on the first request.
                        fq.UserFilter = ThreadUsersFilter.Participants;

                        if (myParticipatedThemes != null)
                            myParticipatedThemes.CssClass = "currentSelect";

                        break;
                    case ThreadViewMode.Hot:
                        fq.SortBy = SortThreadsBy.HitTimes;
                        fq.SortOrder = SpaceBuilder.Components.SortOrder.Descending;

                        if (hotThemes != null)
                            hotThemes.CssClass = "currentSelect";

                        break;
                }

                pds = ForumPosts.GetThreads(fq);

                if (forumThemes != null)
                {
                    // Binding raises forumThemes_ItemDataBound once for each thread on the page.
                    forumThemes.DataSource = pds.Records;
                    forumThemes.DataBind();
                }

                if (pds != null)
                {
                    if (headePager != null)
                    {
                        // Pagers get the total count and page size so they can work out the number
                        // of pages. For example, 45 threads at a page size of 20 give 3 pages.
                        headePager.TotalRecords = pds.TotalRecords;
                        headePager.PageSize = fq.PageSize;
                    }

                    if (footPager != null)
                    {
                        footPager.TotalRecords = pds.TotalRecords;
                        footPager.PageSize = fq.PageSize;
                    }
                }
                
            }
        }

        void headePager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            // BindData reads the header pager's index, so the footer only needs to be synced for
            // display.
            footPager.PageIndex = headePager.PageIndex;
            BindData();
        }

        void footPager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            // The footer's new index must be copied to the header before BindData, because
            // BindData takes the page index from the header pager.
            headePager.PageIndex = footPager.PageIndex;
            BindData();
        }

        /// <summary>
        /// Set by the first non-sticky thread row, so only that row's RowSpace is shown. BindData
        /// does not reset it.
        /// </summary>
        bool showRowSpace = false;

        void forumThemes_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // A direct cast, so a DataItem of another type throws here. The null check below
                // covers a missing item.
                ForumThread entity = (ForumThread)e.Item.DataItem;


                if (entity != null)
                {
                    Image gotoBut = e.Item.FindControl("GotoButton") as Image;

                    if (gotoBut != null)
                    {
                        gotoBut.ImageUrl = "~/Utility/Icons/post_go.gif";
                    }

                    HyperLink showLeastReplay = e.Item.FindControl("ShowLeastReplay") as HyperLink;

                    if (showLeastReplay != null)
                    {
                        showLeastReplay.NavigateUrl = ForumUrls.Instance().ShowThreadGotoLastPost(entity.ThreadID, entity.MostRecentPostID);
                    }

                    HyperLink posterName = e.Item.FindControl("PosterName") as HyperLink;

                    if (posterName != null)
                    {
                        // Last-reply author and date apply only when the thread has replies.
                        // Otherwise both controls are hidden.
                        if (entity.ReplyCount > 0)
                        {
                            posterName.Text = Formatter.FormatUsername(entity.MostRecentPostAuthorID, entity.MostRecentPostAuthor);

                            // Only a positive author id gets a profile link opening in a new
                            // window. An id of 0 or less shows the name as plain text.
                            if (entity.MostRecentPostAuthorID > 0)
                            {
                                posterName.NavigateUrl = UserUrls.Instance().UserChannelHome(entity.MostRecentPostAuthorID, UserDomainMenuType.MainPage);
                                posterName.Target = "_blank";
                            }
                                
                        }
                        else
                        {
                            posterName.Visible = false;
                        }
                    }

                    Literal postDate = e.Item.FindControl("PostDate") as Literal;

                    if (postDate != null)
                    {
                        if (entity.ReplyCount > 0)
                        {
                            postDate.Text = Formatter.FormatFriendlyDate(entity.LastRepliedDate);
                        }
                        else
                        {
                            postDate.Visible = false;
                        }
                    }

                    Literal replayTimes = e.Item.FindControl("ReplayTimes") as Literal;

                    if (replayTimes != null)
                    {
                        replayTimes.Text = entity.ReplyCount.ToString();
                    }

                    Literal hitTimes = e.Item.FindControl("HitTimes") as Literal;

                    if (hitTimes != null)
                    {
                        hitTimes.Text = Convert.ToString(entity.HitTimes);
                    }

                    HyperLink themeAutor = e.Item.FindControl("ThemePostAutor") as HyperLink;

                    if (themeAutor != null)
                    {
                        // The starter's name always links to their channel home, without the
                        // positive-id check used for the last replier.
                        themeAutor.Text = Formatter.FormatUsername(entity.UserID,entity.User.NickName);
                        themeAutor.NavigateUrl = UserUrls.Instance().UserChannelHome(entity.UserID, UserDomainMenuType.MainPage);
                        themeAutor.Target = "_blank";
                    }

                    Literal themeTime = e.Item.FindControl("ThemePostTime") as Literal;

                    if (themeTime != null)
                    {
                        themeTime.Text = Formatter.FormatFriendlyDate(entity.PostDate);
                    }

                    Literal statusIcon = e.Item.FindControl("StatusIcon") as Literal;

                    if (statusIcon != null)
                    {
                        statusIcon.Text = ForumFormatter.StatusIcon(entity);
                    }

                    Image threadStatusImage = e.Item.FindControl("ThreadStatusImage") as Image;

                    // The essential icon is switched on only for essential threads. Otherwise the
                    // skin's own visibility stays.
                    if (threadStatusImage != null && entity.IsEssential)
                    {
                        threadStatusImage.Visible = true;
                        threadStatusImage.ImageUrl = WebUtils.ApplicationPath + "/Utility/Icons/icon_IsEssential.gif";
                    }

                    var statusHelper = e.Item.FindControl("StatusHelper") as HelpIcon;

                    if (statusHelper != null)
                    {
                        // NotSet and None hide the helper, while Answered and NotAnswered set its
                        // text. Any other status leaves the skin's defaults.
                        switch (entity.Status)
                        {
                            case ThreadStatus.NotSet:
                                statusHelper.Visible = false;
                                break;
                            case ThreadStatus.None:
                                statusHelper.Visible = false;
                                break;
                            case ThreadStatus.Answered:
                                statusHelper.Text = "已解决";
                                break;
                            case ThreadStatus.NotAnswered:
                                statusHelper.Text = "未解决";
                                break;
                        }
                    }

                    HyperLink themeTitle = e.Item.FindControl("ThemeTitle") as HyperLink;

                    if (themeTitle != null)
                    {
                        // HyperLink.Text is rendered without encoding, so the subject is
                        // HTML-encoded before it is assigned.
                        themeTitle.Text = HttpUtility.HtmlEncode(entity.Subject);
                        themeTitle.NavigateUrl = ForumUrls.Instance().ShowThread(entity.ThreadID);
                    }

                    ThreadPager pager = e.Item.FindControl("ReplayPages") as ThreadPager;

                    if (pager != null)
                    {
                        // The per-row thread pager gets the post id, reply count and thread id of
                        // this thread.
                        pager.PostID = entity.PostID;
                        pager.ReplyCount = entity.ReplyCount;
                        pager.ThreadID = entity.ThreadID;
                    }

                    HtmlGenericControl rowSpace = e.Item.FindControl("RowSpace") as HtmlGenericControl;

                    if (rowSpace != null)
                    {
                        // Sticky rows never show the spacer, and after the first non-sticky row
                        // the flag stops any further one.
                        if (!entity.IsSticky && !showRowSpace)
                        {
                            rowSpace.Visible = true;
                            showRowSpace = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Backed by displayItemCount, which starts at 20.
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        int displayItemCount = 20;
    }
}
