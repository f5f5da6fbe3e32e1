/*
 * Shows the posts of one forum thread a page at a time. Two pagers are kept on the same page, with
 * previous and next thread links, and post and reply links governed by permissions. OnLoad reads
 * ThreadID and a 1-based PageIndex from the query string and binds on the first request. A change
 * on either pager copies its index to the other and rebinds. BindData loads the page of posts and
 * checks view permission, counts a view, then fills the counters, repeater, pagers and navigation.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Utils;
using MiroVel.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 论坛帖子显示控件
    /// </summary>
    public class ShowThread : ForumThemedControl
    {
        #region Fields

        private SBContext sbContext;

        private Literal hitTimes;
        private Literal replayCount;
        private Literal threadSubject;

        private PostBackPager headPager;
        private PostBackPager footPager;

        private HyperLink headCreateThread;
        private ForumPostRepeater postRepeater;
        private HyperLink headReplayThread;
        private HtmlGenericControl headCreateThreadDiv;
        private HtmlGenericControl headReplayThreadDiv;

        private HyperLink previousTheme;
        private HyperLink nextTheme;

        /// <summary>
        /// -1 marks an absent query value; BindData does nothing unless ThreadID is positive.
        /// </summary>
        private int ThreadID = -1;
        private int PageIndex = -1;
        /// <summary>
        /// The page size comes from the forum configuration when the control is constructed;
        /// DisplayItemCount can override it before binding.
        /// </summary>
        private int displayItemCount = SpaceBuilder.Forums.Configuration.ForumConfiguration.Instance().PostsPerPage;
        #endregion

        #region Overridden Functions

        /// <summary>
        /// 加载SkinFile
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // 传入默认的皮肤ID和SkinFileName
            if (SkinName == null) SkinName = "Skin-ShowThread.ascx";

            sbContext = SBContext.Current;

            base.OnInit(e);
        }

        /// <summary>
        /// 装载控件与服务器控件建立对应关系
        /// </summary>
        protected override void AttachChildControls()
        {
            hitTimes = FindControl("HitTimes") as Literal;
            replayCount = FindControl("ReplayCount") as Literal;

            threadSubject = FindControl("ThreadSubject") as Literal;

            headPager = FindControl("HeadPager") as PostBackPager;
            // Either pager may be missing from the skin; a handler is wired only for a pager that
            // exists.
            if (headPager != null)
                headPager.PageIndexChanged += new PagerEventHandler(headPager_PageIndexChanged);

            footPager = FindControl("FootPager") as PostBackPager;
            if (footPager != null)
                footPager.PageIndexChanged += new PagerEventHandler(footPager_PageIndexChanged);

            headCreateThread = FindControl("HeadCreateThread") as HyperLink;

            headReplayThread = FindControl("HeadReplayThread") as HyperLink;

            postRepeater = FindControl("PostRepeater") as ForumPostRepeater;

            headCreateThreadDiv = FindControl("HeadCreateThreadDiv") as HtmlGenericControl;

            headReplayThreadDiv = FindControl("HeadReplayThreadDiv") as HtmlGenericControl;

            previousTheme = FindControl("PreviousTheme") as HyperLink;

            nextTheme = FindControl("NextTheme") as HyperLink;
        }

        /// <summary>
        /// Handles the Load event of the control.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The skin controls must exist before the pagers are read or set below.
            EnsureChildControls();

            ThreadID = sbContext.GetIntFromQueryString("ThreadID", -1);
            PageIndex = sbContext.GetIntFromQueryString("PageIndex", -1);

            if (!Page.IsPostBack)
            {
                // The query string counts pages from 1 and the pagers from 0, so PageIndex=3 sets
                // both pagers to 2. A value of 0 or less leaves the pagers at their current index.
                if (PageIndex > 0)
                {
                    headPager.PageIndex = PageIndex - 1;
                    footPager.PageIndex = PageIndex - 1;
                }

                BindData();
            }
        }

        /// <summary>
        /// BindData runs before the base call, so an outside DataBind reloads the thread at the
        /// pagers' current index.
        /// </summary>
        public override void DataBind()
        {
            BindData();

            base.DataBind();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 显示主题下的帖子列表
        /// </summary>
        public void BindData()
        {
            if (ThreadID > 0)
            {
                ForumPostSetQuery query = new ForumPostSetQuery();
                query.ThreadID = ThreadID;
                // The head pager's index drives the query; both pager handlers copy the index
                // across first, so either pager gives the same page.
                query.PageIndex = headPager.PageIndex;
                query.PageSize = DisplayItemCount;
                query.SortBy = SortPostsBy.PostDate;
                query.SortOrder = SortOrder.Ascending;

                PostSet postSet = ForumPosts.GetPostSet(query);
                ForumThread forumThread = postSet.Thread;
                
                // 再次检查权限
                Permissions.AccessCheck(forumThread.Forum, Permission.View, sbContext.User, forumThread);
                // Adds a web view count for the thread, keyed by its PostID, after the permission
                // check.
                Views.AddWebCount(ViewObject.Thread, forumThread.PostID);

                if (hitTimes != null)
                    hitTimes.Text = forumThread.HitTimes.ToString();

                if (replayCount != null)
                    replayCount.Text = forumThread.ReplyCount.ToString();

                if (threadSubject != null)
                    threadSubject.Text = WebUtils.HtmlEncode(StringUtils.Trim(forumThread.Subject, 72));

                if (postSet != null && postSet.Posts.Count > 0)
                {
                    if (postRepeater != null)
                    {
                        postRepeater.PostSet = postSet;
                        postRepeater.Forum = forumThread.Forum;
                        // Numbering continues across pages: 20 posts per page at page index 2
                        // starts at 40.
                        postRepeater.NumStart = query.PageSize * query.PageIndex;
                        postRepeater.Bind();
                    }

                    // The pager totals and page sizes are updated only when the current page has
                    // posts.
                    if (footPager != null)
                    {
                        footPager.TotalRecords = postSet.TotalRecords;
                        footPager.PageSize = query.PageSize;
                    }

                    if (headPager != null)
                    {
                        headPager.TotalRecords = postSet.TotalRecords;
                        headPager.PageSize = query.PageSize;
                    }

                }

                if (previousTheme != null)
                {
                    // The neighbouring threads are fetched by their IDs. When one is not found,
                    // its link is hidden rather than left empty.
                    ForumThread prevThread = ForumPosts.GetThread(forumThread.PrevThreadID, true);
                    if (prevThread != null)
                    {
                        previousTheme.Text = "&nbsp;&nbsp;上一主题&nbsp;&nbsp;";
                        previousTheme.NavigateUrl = ForumUrls.Instance().ShowThread(prevThread.ThreadID);
                    }
                    else
                    {
                        previousTheme.Visible = false;
                    }
                }

                if (nextTheme != null)
                {
                    ForumThread nextThread = ForumPosts.GetThread(forumThread.NextThreadID, true);
                    if (nextThread != null)
                    {
                        nextTheme.Text = "&nbsp;&nbsp;下一主题&nbsp;&nbsp;";
                        nextTheme.NavigateUrl = ForumUrls.Instance().ShowThread(nextThread.ThreadID);
                    }
                    else
                    {
                        nextTheme.Visible = false;
                    }
                }

                // 发帖
                if (Permissions.ValidatePermissions(forumThread.Forum, Permission.Post, sbContext.User))
                {
                    // Users with post permission on the forum get a link to start a new thread in
                    // its section; without it, the whole surrounding div is hidden.
                    if (headCreateThread != null)
                    {
                        headCreateThread.Text = "发帖";
                        headCreateThread.NavigateUrl = ForumUrls.Instance().CreatePost(forumThread.Forum.SectionID);
                    }
                }
                else
                {
                    if (headCreateThreadDiv != null)
                        headCreateThreadDiv.Visible = false;
                }

                // 回复帖子
                if (Permissions.ValidatePermissions(forumThread.Forum, Permission.Reply, sbContext.User, forumThread))
                {
                    // Reply permission is checked against both the forum and this thread. The
                    // reply link targets the thread's PostID.
                    if (headReplayThread != null)
                    {
                        headReplayThread.Text = "回复";
                        headReplayThread.NavigateUrl = ForumUrls.Instance().ReplyPost(forumThread.PostID);
                    }
                }
                else
                {
                    if (headReplayThreadDiv != null)
                        headReplayThreadDiv.Visible = false;
                }

            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the PageIndexChanged event of the headPager control.
        /// </summary>
        private void headPager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            // Mirrors the new index onto the foot pager so both pagers show the same page after
            // the rebind.
            footPager.PageIndex = headPager.PageIndex;

            BindData();
        }

        /// <summary>
        /// Handles the PageIndexChanged event of the footPager control.
        /// </summary>
        private void footPager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            headPager.PageIndex = footPager.PageIndex;

            BindData();
        }

        #endregion

        #region Properties

        #region DisplayItemCount

        /// <summary>
        /// 显示帖子的总数量
        /// </summary>
        public int DisplayItemCount
        {
            get
            {
                return displayItemCount;
            }
            set
            {
                displayItemCount = value;
            }
        }

        #endregion

        #endregion
    }
}
