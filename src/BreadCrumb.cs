/*
 * Builds the forum breadcrumb trail and the browser title for the current request.
 * CreateCrumbNodes queues the forum home link and seeds the title with the site name. InitSEO then
 * picks the most specific identifier in the request context and resolves it. Each resolver appends
 * its crumbs in queue order and prepends its name to pageTitle, so the trail runs from general to
 * specific while the title runs from specific to general.
 */
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Components;
using MiroVel.Utils;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 论坛的BreadCrumb(面包屑导航)
    /// </summary>
    public class BreadCrumb : BreadCrumbBase
    {
        protected override void CreateCrumbNodes()
        {
            // Enqueued first so every trail starts with the forum home link, whatever the request
            // resolves to.
            CrumbNodes.Enqueue(GetAnchor("论坛", ForumUrls.Instance().Home()));
            this.pageTitle = Globals.SiteName;

            // Must run before AddTitle, because each resolver prepends to pageTitle; a thread page
            // ends up as Subject, Forum, Club, SiteName joined by BrowserTitleSeparator.
            this.InitSEO();

            Header.AddTitle(this.pageTitle, this.Context);
        }

        private void InitSEO()
        {
            // Identifiers are tried from most to least specific, and only the first positive one
            // is used; a post resolves through its thread, forum and club, so one PostID yields
            // the whole chain.
            if (sbContext.PostID > 0)
            {
                ResolvePostID(sbContext.PostID);
                return;
            }
            if (sbContext.ThreadID > 0)
            {
                ResolveThreadID(sbContext.ThreadID);
                return;
            }
            if (sbContext.ForumID > 0)
            {
                ResolveForumID(sbContext.ForumID);
                // Mode is read only when the query string holds a non-empty Mode value; it is read
                // as an integer with default 0 and cast to ThreadViewMode.
                if (!ValueHelper.IsNullOrEmpty(sbContext.GetStringFromQueryString("Mode", string.Empty)))
                {
                    ThreadViewMode mode = (ThreadViewMode)sbContext.GetIntFromQueryString("Mode", 0);
                    ResolveViewMode(mode);
                }
                return;
            }
            if (sbContext.GetIntFromQueryString("ClubID", -1) > 0)
            {
                ResolveClubID(sbContext.GetIntFromQueryString("ClubID", -1));
                return;
            }
            // With no identifier at all, a Mode value alone adds a thread-list crumb after the
            // home link.
            if (!ValueHelper.IsNullOrEmpty(sbContext.GetStringFromQueryString("Mode", string.Empty)))
            {
                ThreadViewMode mode = (ThreadViewMode)sbContext.GetIntFromQueryString("Mode", 0);
                ResolveViewMode(mode);
            }

        }

        /// <summary>
        /// An unknown club adds nothing; the crumb passes 12 to StringUtils.Trim while the title
        /// keeps the full club name.
        /// </summary>
        private void ResolveClubID(int clubID)
        {
            Clubs.Components.Club club = Clubs.Components.Clubs.GetClub(clubID);
            if (club != null)
            {
                this.CrumbNodes.Enqueue(base.GetAnchor(StringUtils.Trim(club.ClubName, 12), ForumUrls.Instance().ShowForumGroup(club.ClubID)));
                this.pageTitle = club.ClubName + Globals.BrowserTitleSeparator + this.pageTitle;
            }
        }

        private void ResolveForumID(int forumID)
        {
            Forum forum = Components.Forums.GetForum(forumID);
            if (forum != null)
            {
                // The club crumb is queued before any forum crumb, so the trail reads club then
                // forum; only this forum's own name, not its ancestors', goes into the title.
                this.ResolveClubID(forum.ClubID);

                RecursivleyResolveForumID(forum);
                this.pageTitle = forum.SectionName + Globals.BrowserTitleSeparator + this.pageTitle;
            }
        }

        /// <summary>
        /// Recurses up ParentID before enqueuing, so the topmost ancestor is queued first and f
        /// last; for forum 7 with root parent 3, 3 is queued and then 7. If a parent can't be
        /// loaded, the climb stops there but f is still queued.
        /// </summary>
        private void RecursivleyResolveForumID(Forum f)
        {
            if (f.ParentID > 0)
            {
                Forum forum = Components.Forums.GetForum(f.ParentID);
                if (forum != null)
                {
                    RecursivleyResolveForumID(forum);
                }
            }
            ForumUrls forumUrls = ForumUrls.Instance();
            this.CrumbNodes.Enqueue(base.GetAnchor(StringUtils.Trim(f.SectionName, 17), forumUrls.ShowForum(f.SectionID)));
        }

        private void ResolveThreadID(int threadID)
        {
            ForumThread thread = ForumPosts.GetThread(threadID);

            if (thread != null)
            {
                // Forum and club crumbs go first so the thread crumb ends the trail; a missing
                // thread adds nothing at all.
                this.ResolveForumID(thread.SectionID);
                ForumUrls forumUrls = ForumUrls.Instance();
                this.CrumbNodes.Enqueue(base.GetAnchor(StringUtils.Trim(thread.Subject, 40), forumUrls.ShowThread(thread.ThreadID)));
                this.pageTitle = thread.Subject + Globals.BrowserTitleSeparator + this.pageTitle;
            }

        }

        private void ResolvePostID(int postID)
        {
            ForumPost post = ForumPosts.GetPost(postID);
            if (post != null)
            {
                ResolveThreadID(post.ThreadID);
            }
        }

        /// <summary>
        /// Each known mode queues a link to its thread list and prepends the same label to the
        /// title; any other value falls to default and changes neither.
        /// </summary>
        private void ResolveViewMode(ThreadViewMode threadViewMode)
        {
            ForumUrls forumUrls = ForumUrls.Instance();
            switch (threadViewMode)
            {
                case ThreadViewMode.Active:
                    this.CrumbNodes.Enqueue(base.GetAnchor("活跃的主题", forumUrls.ListThreadsByMode(ThreadViewMode.Active)));
                    this.pageTitle = "活跃的主题" + Globals.BrowserTitleSeparator + this.pageTitle;
                    break;
                case ThreadViewMode.All:
                    this.CrumbNodes.Enqueue(base.GetAnchor("全部主题", forumUrls.ListThreadsByMode(ThreadViewMode.All)));
                    this.pageTitle = "全部主题" + Globals.BrowserTitleSeparator + this.pageTitle;
                    break;
                case ThreadViewMode.Essential:
                    this.CrumbNodes.Enqueue(base.GetAnchor("精华主题", forumUrls.ListThreadsByMode(ThreadViewMode.Essential)));
                    this.pageTitle = "精华主题" + Globals.BrowserTitleSeparator + this.pageTitle;
                    break;
                case ThreadViewMode.New:
                    this.CrumbNodes.Enqueue(base.GetAnchor("最新主题", forumUrls.ListThreadsByMode(ThreadViewMode.New)));
                    this.pageTitle = "最新主题" + Globals.BrowserTitleSeparator + this.pageTitle;
                    break;
                case ThreadViewMode.Participated:
                    this.CrumbNodes.Enqueue(base.GetAnchor("我参与的主题", forumUrls.ListThreadsByMode(ThreadViewMode.Participated)));
                    this.pageTitle = "我参与的主题" + Globals.BrowserTitleSeparator + this.pageTitle;
                    break;
                case ThreadViewMode.Unread:
                    this.CrumbNodes.Enqueue(base.GetAnchor("未读的主题", forumUrls.ListThreadsByMode(ThreadViewMode.Unread)));
                    this.pageTitle = "未读的主题" + Globals.BrowserTitleSeparator + this.pageTitle;
                    break;
                case ThreadViewMode.Unresolved:
                    this.CrumbNodes.Enqueue(base.GetAnchor("未解答的主题", forumUrls.ListThreadsByMode(ThreadViewMode.Unresolved)));
                    this.pageTitle = "未解答的主题" + Globals.BrowserTitleSeparator + this.pageTitle;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Set to the site name in CreateCrumbNodes before any resolver prepends to it.
        /// </summary>
        private string pageTitle = string.Empty;

        SBContext sbContext = SBContext.Current;
    }
}
