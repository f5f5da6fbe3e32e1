/*
 * Renders a club's forum thread list, either for one forum (context ForumID greater than zero) or
 * across the club's normal forums, filtered and sorted by a view mode. OnInit copies the mode from
 * the query string into ViewState. AttachChildControls looks up the skin's controls and wires
 * events. OnLoad reads sort settings from the query string and binds on the first request, while
 * on postback the pager or sort-button events rebind instead. Bind builds a ForumThreadQuery from
 * mode, forum and sort state, and Threads_ItemDataBound formats each row.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using MiroVel.Utils;

namespace SpaceBuilder.Forums.Controls
{
    public class ListThreadsForClub : ForumBaseForClub
    {
        /// <summary>
        /// User-chosen sort key; None means the view mode's default sort stays in force in Bind. It
        /// is set from the "sb" query value in SetSort or from the dropdown in
        /// RememberSortSettings_Click.
        /// </summary>
        SortThreadsBy sortBy = SortThreadsBy.None;
        /// <summary>
        /// Direction paired with sortBy; Bind only uses it when sortBy is not None.
        /// </summary>
        SortOrder sortOrder = SortOrder.Descending;

        /// <summary>
        /// The SpaceBuilder context associated with the current request.
        /// </summary>
        private SBContext sbContext;
        /// <summary>
        /// Result of the last Bind; its Records fill the repeater and its TotalRecords goes to both
        /// pagers.
        /// </summary>
        private MiroVel.Data.Utils.PagingDataSet<ForumThread> pds;

        Literal forumName;

        HyperLink allButton;
        HtmlContainerControl allButtonSpan;

        HyperLink mostRecentButton;
        HtmlContainerControl mostRecentButtonSpan;

        HyperLink essentialButton;
        HyperLink unAnsweredButton;
        HyperLink myForumButton;

        /// <summary>
        /// Made visible only when Bind produced no rows.
        /// </summary>
        StatusMessage noThreadsToDisplay;

        Repeater threads;

        /// <summary>
        /// Head and foot pagers are kept on the same page index, and Bind reads only
        /// headPager.PageIndex.
        /// </summary>
        PostBackPager headPager;
        PostBackPager footPager;

        HyperLink headCreateThread;
        HyperLink footCreateThread;

        HtmlGenericControl headCreateThreadDiv;
        HtmlGenericControl footCreateThreadDiv;


        HtmlGenericControl sortBlock;
        ThreadSortDropDownList threadSortddl;
        SortOrderDropDownList sortOrderddl;

        LinkButton rememberSettingsButton;

        /// <summary>
        /// 论坛列表（子论坛）
        /// </summary>
        HtmlGenericControl childForumsDiv;
        ForumRepeater childForums;

        /// <summary>
        /// View mode kept across postbacks in ViewState as an int; with nothing stored it reads as
        /// All.
        /// </summary>
        public ThreadViewMode ThreadViewMode
        {
            get
            {
                object threadViewMode = this.ViewState["ThreadViewMode"];

                if (threadViewMode != null)
                    return (ThreadViewMode)((int)threadViewMode);
                else
                    return ThreadViewMode.All;
            }
            // Stored as an int so the getter can cast the ViewState value straight back to the
            // enum.
            set { this.ViewState["ThreadViewMode"] = (int)value; }
        }

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Forums/Skin-ListThreadsForClub.ascx";

            sbContext = SBContext.Current;

            // Only a positive "mode" value replaces the stored mode. A value of 0, a negative
            // value, or a missing one (default -1) leaves ViewState untouched, so the mode from an
            // earlier request survives postbacks.
            if (sbContext.GetIntFromQueryString("mode", -1) > 0)
                ThreadViewMode = (ThreadViewMode)sbContext.GetIntFromQueryString("mode", -1);

            base.OnInit(e);
        }

        /// <summary>
        /// Looks up the skin's controls by ID. The pagers, repeater, dropdowns, heading literal and
        /// toolbar links are dereferenced later without null checks, so the skin has to supply
        /// them. The create-thread parts, child forums and sort block are optional and null-checked
        /// where used.
        /// </summary>
        protected override void AttachChildControls()
        {
            forumName = (Literal)this.FindControl("ForumName");
            sortBlock = this.FindControl("SortBlock") as HtmlGenericControl;

            allButtonSpan = this.FindControl("AllButtonSpan") as HtmlContainerControl;
            allButton = this.FindControl("AllButton") as HyperLink;

            mostRecentButtonSpan = this.FindControl("MostRecentButtonSpan") as HtmlContainerControl;

            mostRecentButton = this.FindControl("MostRecentButton") as HyperLink;

            essentialButton = this.FindControl("EssentialButton") as HyperLink;
            unAnsweredButton = this.FindControl("UnAnsweredButton") as HyperLink;
            myForumButton = this.FindControl("MyForumButton") as HyperLink;

            noThreadsToDisplay = this.FindControl("NoThreadsToDisplay") as StatusMessage;

            threads = (Repeater)this.FindControl("Threads");
            if (null != threads)
                threads.ItemDataBound += new RepeaterItemEventHandler(Threads_ItemDataBound);

            threadSortddl = (ThreadSortDropDownList)this.FindControl("SortThreads");
            sortOrderddl = (SortOrderDropDownList)this.FindControl("SortOrder");

            rememberSettingsButton = this.FindControl("RememberSettingsButton") as LinkButton;
            if (null != rememberSettingsButton)
            {
                rememberSettingsButton.Text = "排序";
                // A click re-sorts the list using the two dropdown values.
                rememberSettingsButton.Click += new System.EventHandler(RememberSortSettings_Click);
            }

            headCreateThread = this.FindControl("HeadCreateThread") as HyperLink;
            footCreateThread = this.FindControl("FootCreateThread") as HyperLink;

            footCreateThreadDiv = this.FindControl("FootCreateThreadDiv") as HtmlGenericControl;
            headCreateThreadDiv = this.FindControl("HeadCreateThreadDiv") as HtmlGenericControl;

            footPager = this.FindControl("FootPager") as PostBackPager;
            footPager.PageIndexChanged += new PagerEventHandler(footPager_PageIndexChanged);

            headPager = this.FindControl("HeadPager") as PostBackPager;
            headPager.PageIndexChanged += new PagerEventHandler(headPager_PageIndexChanged);

            childForumsDiv = this.FindControl("ChildForumsDiv") as HtmlGenericControl;
            childForums = this.FindControl("ChildForums") as ForumRepeater;

            // When the sort cell is visible, the dropdowns show whatever sortBy and sortOrder hold
            // at this point.
            if (this.FindControl("SortTd").Visible)
            {
                threadSortddl.SelectedValue = sortBy;
                sortOrderddl.SelectedValue = sortOrder;
            }
        }

        /// <summary>
        /// Copies the new index to the foot pager so both show the same page, re-reads the
        /// query-string sort and rebinds.
        /// </summary>
        private void headPager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            footPager.PageIndex = headPager.PageIndex;
            SetSort();
            this.Bind();
        }

        /// <summary>
        /// Mirror of the head handler: the foot index has to reach headPager because Bind takes its
        /// page from there.
        /// </summary>
        private void footPager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            headPager.PageIndex = footPager.PageIndex;
            SetSort();
            this.Bind();
        }

        /// <summary>
        /// Reads "sb" and "d" from the query string. A missing value (-1) keeps the current field,
        /// and any value of 0 or more is cast directly to the enum.
        /// </summary>
        private void SetSort()
        {
            int sortByInt = sbContext.GetIntFromQueryString("sb", -1);
            int sortOrderInt = sbContext.GetIntFromQueryString("d", -1);
            if (sortByInt > -1) sortBy = (SortThreadsBy)sortByInt;

            if (sortOrderInt > -1) sortOrder = (SortOrder)sortOrderInt;

        }
        /// <summary>
        /// EnsureChildControls makes sure the looked-up controls exist before SetSort and Bind
        /// touch them. Binding only on the first request leaves postback rebinding to the pager and
        /// sort-button handlers, which run after Load.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();
            SetSort();
            if (!this.Page.IsPostBack)
                this.Bind();
        }


        /// <summary>
        /// The dropdown selection overrides the query-string sort for this bind. The fields are not
        /// persisted, so on the next request SetSort starts again from the query string.
        /// </summary>
        public void RememberSortSettings_Click(object sender, EventArgs e)
        {
            sortBy = threadSortddl.SelectedValue;
            sortOrder = sortOrderddl.SelectedValue;
            this.Bind();
        }

        /// <summary>
        /// Fills the page in stages: a mode heading and toolbar highlight, then forum checks, child
        /// forums and create-thread links, then toolbar URLs, and finally the thread query,
        /// repeater and pagers.
        /// </summary>
        private void Bind()
        {
            // Sets a heading per mode and highlights the matching toolbar link. Hot and Unread
            // highlight nothing, while All or any unlisted value highlights allButton. When a
            // forum is selected, the heading is overwritten below with the forum's name.
            switch (ThreadViewMode)
            {
                case ThreadViewMode.Hot:
                    forumName.Text = "热门主题";

                    break;
                case ThreadViewMode.Recent:
                    forumName.Text = "最新主题";
                    mostRecentButton.CssClass = "selectedToolbarButton";
                    break;
                case ThreadViewMode.Essential:
                    forumName.Text = "精华主题";
                    essentialButton.CssClass = "selectedToolbarButton";
                    break;
                case ThreadViewMode.Unresolved:
                    forumName.Text = "未解决的主题";

                    unAnsweredButton.CssClass = "selectedToolbarButton";
                    break;

                case ThreadViewMode.Unread:
                    forumName.Text = "未读主题";

                    break;

                case ThreadViewMode.Participated:
                    forumName.Text = "我参与的主题";

                    myForumButton.CssClass = "selectedToolbarButton";
                    // Anonymous users cannot list threads they took part in; RedirectOrExcpetion
                    // handles them with the NeedLogin error type.
                    if (sbContext.User.IsAnonymous) PermissionBase.RedirectOrExcpetion(SBExceptionType.NeedLogin, "请先登录！");

                    break;

                default:
                    allButton.CssClass = "selectedToolbarButton";
                    break;
            }

            int forumID = sbContext.ForumID;
            // Forum-specific path: view permission is checked before any of the forum's data is
            // shown.
            if (sbContext.ForumID > 0)
            {
                //获取论坛版块数据
                Forum f = Forums.Components.Forums.GetForum(forumID);

                //验证访问
                SpaceBuilder.Posts.Permissions.Permissions.AccessCheck(f, Permission.View, SBContext.Current.User);

                forumName.Text = f.SectionName;

                //获取子论坛
                System.Collections.Generic.IList<Forum> childs = Forums.Components.Forums.GetChildForums(forumID, ActiveStatus.Active, SortSectionsBy.DisplayOrder);
                //绑定子论坛
                if (null != childs && childs.Count > 0)
                {
                    // The child forum block is shown only when the forum has active children,
                    // which arrive in display order.
                    if (null != childForumsDiv) childForumsDiv.Visible = true;

                    if (null != childForums)
                    {
                        childForums.DataSource = childs;
                        childForums.DataBind();
                    }
                }

                //检查发帖权限
                bool canPost = SpaceBuilder.Posts.Permissions.Permissions.ValidatePermissions(f, Permission.Reply, sbContext.User);

                if (canPost)
                {
                    //显示按钮
                    if (null != headCreateThread)
                    {
                        headCreateThread.NavigateUrl = ForumUrls.Instance().ClubChannelCreatePost(CurrentClubDomainName, sbContext.ForumID);
                    }

                    if (null != footCreateThread)
                    {
                        footCreateThread.NavigateUrl = ForumUrls.Instance().ClubChannelCreatePost(CurrentClubDomainName, sbContext.ForumID);
                    }

                }
                else
                {

                    //隐藏
                    if (null != headCreateThreadDiv)
                    {
                        headCreateThreadDiv.Visible = false;
                    }

                    if (null != footCreateThreadDiv)
                    {
                        footCreateThreadDiv.Visible = false;
                    }

                }
            }
            else
            {
                // Without a single forum there is no forum to post into, so the sort block and
                // both create-thread containers are hidden.
                if (null != sortBlock)
                {
                    sortBlock.Visible = false;

                }

                //隐藏
                if (null != headCreateThreadDiv)
                {
                    headCreateThreadDiv.Visible = false;
                }

                if (null != footCreateThreadDiv)
                {
                    footCreateThreadDiv.Visible = false;
                }

            }

            // Toolbar links stay within the current forum when one is selected; otherwise they
            // point at the club-wide list for each mode.
            if (forumID > 0)
            {
                allButton.NavigateUrl = ForumUrls.Instance().ClubChannelShowForum(sbContext.ClubDomainName, forumID);

                mostRecentButton.NavigateUrl = ForumUrls.Instance().ClubChannelShowForum(sbContext.ClubDomainName, forumID, ThreadViewMode.Recent);

                essentialButton.NavigateUrl = ForumUrls.Instance().ClubChannelShowForum(sbContext.ClubDomainName, forumID, ThreadViewMode.Essential);

                unAnsweredButton.NavigateUrl = ForumUrls.Instance().ClubChannelShowForum(sbContext.ClubDomainName, forumID, ThreadViewMode.Unresolved);

                myForumButton.NavigateUrl = ForumUrls.Instance().ClubChannelShowForum(sbContext.ClubDomainName, forumID, ThreadViewMode.Participated);

                // The Unresolved link stays visible only when thread status is enabled both in the
                // forum configuration and on this forum.
                Forums.Components.Forum forum = Forums.Components.Forums.GetForum(forumID);

                //EnableThreadStatus
                if (!(ForumConfiguration.Instance().EnableThreadStatus && forum.EnableThreadStatus))
                    unAnsweredButton.Visible = false;
            }
            else
            {
                allButton.NavigateUrl = ForumUrls.Instance().ClubChannelListThreadsByMode(sbContext.ClubDomainName, ThreadViewMode.All);

                mostRecentButton.NavigateUrl = ForumUrls.Instance().ClubChannelListThreadsByMode(sbContext.ClubDomainName, ThreadViewMode.Recent);

                essentialButton.NavigateUrl = ForumUrls.Instance().ClubChannelListThreadsByMode(sbContext.ClubDomainName, ThreadViewMode.Essential);

                unAnsweredButton.NavigateUrl = ForumUrls.Instance().ClubChannelListThreadsByMode(sbContext.ClubDomainName, ThreadViewMode.Unresolved);

                myForumButton.NavigateUrl = ForumUrls.Instance().ClubChannelListThreadsByMode(sbContext.ClubDomainName, ThreadViewMode.Participated);

                // Club-wide, only the configuration setting decides whether Unresolved is shown.
                if (!ForumConfiguration.Instance().EnableThreadStatus)
                    unAnsweredButton.Visible = false;
            }

            // Hidden for anonymous users, in line with the login requirement of the Participated
            // mode.
            if (sbContext.User.IsAnonymous)
                myForumButton.Visible = false;

            // The query is always limited to the current club. A forum ID narrows it further;
            // otherwise only NormalForum forums are listed.
            ForumThreadQuery query = new ForumThreadQuery();
            query.ClubID = CurrentClub.ClubID;
            if (forumID > 0)
            {
                query.ForumID = forumID;
            }
            else
            {
                query.ForumType = ForumType.NormalForum;

                if (null != noThreadsToDisplay)
                    noThreadsToDisplay.Text = "没有主题：选择左下方的某个论坛版块发起主题，也可能是没有满足您的“显示选项”的主题";

            }

            // The page comes from the head pager, which both pager handlers keep in sync. The
            // dropdown sort set here is replaced by the mode switch below in every case.
            query.PageIndex = headPager.PageIndex;
            query.SortBy = threadSortddl.SelectedValue;
            query.SortOrder = sortOrderddl.SelectedValue;
            query.Status = ThreadStatus.None;

            // Each mode sets its own default sort, all descending: Hot by hit count, Recent by
            // post date, All by last reply date, and the rest with no sort key. Essential,
            // Unresolved and Participated also add, in turn, the essential flag, the NotAnswered
            // status, or a participant filter on the current user.
            switch (ThreadViewMode)
            {
                case ThreadViewMode.Hot:
                    query.SortBy = SortThreadsBy.HitTimes;
                    query.SortOrder = SortOrder.Descending;
                    break;

                case ThreadViewMode.Recent:
                    query.SortBy = SortThreadsBy.PostDate;
                    query.SortOrder = SortOrder.Descending;
                    break;

                case ThreadViewMode.Essential:
                    query.IsEssential = true;

                    query.SortBy = SortThreadsBy.None;
                    query.SortOrder = SortOrder.Descending;
                    break;

                case ThreadViewMode.Unresolved:
                    query.SortBy = SortThreadsBy.None;
                    query.SortOrder = SortOrder.Descending;

                    query.Status = ThreadStatus.NotAnswered;
                    break;

                case ThreadViewMode.Participated:
                    query.SortBy = SortThreadsBy.None;
                    query.SortOrder = SortOrder.Descending;

                    query.UserID = sbContext.User.UserID;
                    query.UserFilter = ThreadUsersFilter.Participants;
                    break;

                case ThreadViewMode.Unread:
                    query.SortBy = SortThreadsBy.None;
                    query.SortOrder = SortOrder.Descending;

                    break;


                case ThreadViewMode.All:
                    query.SortBy = SortThreadsBy.LastReplyDate;
                    query.SortOrder = SortOrder.Descending;

                    break;


                default:
                    query.SortBy = SortThreadsBy.None;
                    query.SortOrder = SortOrder.Descending;
                    break;
            }

            // 用户选择的排序优先于各模式的默认排序
            if (sortBy != SortThreadsBy.None)
            {
                // For example, mode Recent with an "sb" value other than None sorts by that key
                // and the "d" direction instead of by post date.
                query.SortBy = sortBy;
                query.SortOrder = sortOrder;
            }

            // The pagers are given TotalRecords rather than the number of records returned for
            // this page.
            pds = ForumPosts.GetThreads(query);
            // An empty result binds a null source, so the repeater renders no items; that null
            // source is what the check below uses to show the empty message.
            if (pds.Records.Count > 0)
            {
                threads.DataSource = pds.Records;
                threads.DataBind();
            }
            else
            {
                threads.DataSource = null;
                threads.DataBind();
            }

            if (threads.DataSource == null)
                noThreadsToDisplay.Visible = true;
            else
                noThreadsToDisplay.Visible = false;

            // Both pagers get the same size and total so that their page counts match.
            headPager.PageSize = query.PageSize;
            headPager.TotalRecords = pds.TotalRecords;
            footPager.PageSize = query.PageSize;
            footPager.TotalRecords = pds.TotalRecords;
        }


        /// <summary>
        /// Runs for each repeater item: data rows get their controls filled from the ForumThread,
        /// and the header hides the forum column when one forum is shown. Each row control is
        /// optional and is skipped when the skin omits it.
        /// </summary>
        protected void Threads_ItemDataBound(Object Sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ForumThread thread = e.Item.DataItem as ForumThread;
                // Rows whose data item is not a ForumThread are left untouched.
                if (null == thread) return;

                HyperLink ForumName = e.Item.FindControl("ForumName") as HyperLink;
                if (null != ForumName)
                {
                    ForumName.Text = thread.Forum.SectionName;
                    ForumName.NavigateUrl = ForumUrls.Instance().ClubChannelShowForum(sbContext.ClubDomainName, thread.SectionID);
                    ForumName.ToolTip = thread.Forum.SectionName;
                    ForumName.Visible = true;

                }

                Literal StatusIcon = e.Item.FindControl("StatusIcon") as Literal;
                if (null != StatusIcon)
                {
                    StatusIcon.Text = ForumFormatter.StatusIcon(thread);
                }

                HyperLink Subject = e.Item.FindControl("Subject") as HyperLink;
                if (null != Subject)
                {
                    // The subject is trimmed to 65 before HTML encoding. With post preview popups
                    // enabled, the tooltip holds up to 1000 characters of the body with tags
                    // stripped; otherwise it is empty.
                    Subject.Text = WebUtils.HtmlEncode(thread.Subject.Trim(65));
                    Subject.NavigateUrl = ForumUrls.Instance().ClubChannelShowThread(sbContext.ClubDomainName, thread.ThreadID);
                    Subject.ToolTip = ForumConfiguration.Instance().EnablePostPreviewPopup ? HtmlUtils.StripAllTags(thread.Body).Trim(1000) : string.Empty;
                }

                HelpIcon statusHelper = e.Item.FindControl("StatusHelper") as HelpIcon;
                if (null != statusHelper)
                {
                    // None and NotSet hide the help icon and Answered and NotAnswered label it;
                    // any other status leaves it as the skin defines it.
                    switch (thread.Status)
                    {
                        case ThreadStatus.None:
                            statusHelper.Visible = false;

                            break;

                        case ThreadStatus.NotSet:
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

                Image ThreadStatusImage = e.Item.FindControl("ThreadStatusImage") as Image;
                if (null != ThreadStatusImage)
                {
                    // Only essential threads change the image; other threads keep the skin's
                    // settings.
                    if (thread.IsEssential)
                    {
                        ThreadStatusImage.Visible = true;
                        ThreadStatusImage.ImageUrl = MiroVel.Utils.WebUtils.ApplicationPath + "/Utility/Icons/icon_IsEssential.gif";
                    }
                }

                ImageButton GotoButton = e.Item.FindControl("GotoButton") as ImageButton;
                if (null != GotoButton)
                {
                    GotoButton.ImageUrl = "~/Utility/Icons/post_go.gif";
                    // Posts back to the thread positioned at its most recent post.
                    GotoButton.PostBackUrl = ForumUrls.Instance().ClubChannelShowThreadGotoLastPost(CurrentClubDomainName, thread.ThreadID, thread.MostRecentPostID);
                }

                HtmlGenericControl ForumBlockShow = e.Item.FindControl("ForumBlockShow") as HtmlGenericControl;
                // Inside a single forum every row belongs to that forum, so the per-row forum
                // block is hidden, matching the header branch below.
                if (sbContext.ForumID > 0)
                {
                    if (null != ForumBlockShow)
                    {
                        ForumBlockShow.Visible = false;
                    }
                }

                ThreadPager threadPager = e.Item.FindControl("ThreadPager") as ThreadPager;
                if (threadPager != null)
                {
                    threadPager.PostID = thread.PostID;
                    threadPager.ReplyCount = thread.ReplyCount;
                    threadPager.ThreadID = thread.ThreadID;
                }



                // This link names the author of the most recent post; the thread starter is shown
                // through UsernameLink.
                HyperLink PosterName = e.Item.FindControl("PosterName") as HyperLink;
                if (null != PosterName)
                {
                    PosterName.Text = thread.MostRecentPostAuthor;
                    PosterName.NavigateUrl = UserUrls.Instance().UserChannelHome(thread.MostRecentPostAuthorID);
                }

                Literal ThemePostTime = e.Item.FindControl("ThemePostTime") as Literal;
                if (null != ThemePostTime)
                {
                    ThemePostTime.Text = Utils.Formatter.FormatDate(thread.PostDate, true);
                }

                //Author
                HyperLink UsernameLink = e.Item.FindControl("UsernameLink") as HyperLink;
                if (null != UsernameLink)
                {
                    UsernameLink.Text = Utils.Formatter.FormatUsername(thread.UserID, thread.Author);
                    UsernameLink.NavigateUrl = UserUrls.Instance().UserChannelHome(thread.UserID);
                }

                //ReplyCount
                Literal ReplyCount = e.Item.FindControl("ReplyCount") as Literal;
                if (null != ReplyCount)
                {
                    ReplyCount.Text = Utils.Formatter.FormatNumber(thread.ReplyCount);
                }

                //HitTimes
                Literal HitTimes = e.Item.FindControl("HitTimes") as Literal;
                if (null != HitTimes)
                {
                    HitTimes.Text = Utils.Formatter.FormatNumber(thread.HitTimes);
                }



                //LastRepliedDate
                Literal LastRepliedDate = e.Item.FindControl("LastRepliedDate") as Literal;
                if (null != LastRepliedDate)
                {
                    // A thread with no replies has its last-reply literal hidden instead of
                    // filled.
                    if (thread.ReplyCount > 0)
                    {
                        LastRepliedDate.Text = Utils.Formatter.FormatFriendlyDate(thread.LastRepliedDate);
                    }
                    else
                    {
                        LastRepliedDate.Visible = false;
                    }
                }
            }
            else if (e.Item.ItemType == ListItemType.Header)
            {
                // Header counterpart of ForumBlockShow: hidden whenever the context carries a
                // forum ID.
                HtmlGenericControl ForumBlock = e.Item.FindControl("ForumBlock") as HtmlGenericControl;
                if (sbContext.ForumID > 0)
                {
                    if (null != ForumBlock)
                    {
                        ForumBlock.Visible = false;
                    }
                }
            }
        }
    }
}
