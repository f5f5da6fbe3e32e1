/*
 * Builds the breadcrumb trail and the browser title for a club's forum pages from the current
 * request's IDs. CreateCrumbNodes picks the most specific ID present: post, then thread, then
 * forum. Each Add method enqueues its anchors root first and prepends its name to pageTitle, so
 * the title runs from the most specific page out to the site name. A thread view mode from the
 * query string can add one more node. Nothing is built when the club domain name is empty or names
 * no club.
 */
using System.ComponentModel;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Forums.Components;
using MiroVel.Utils;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Controls
{
    public class BreadCrumbForClub : BreadCrumbBase
    {
        /// <summary>
        /// Kept in ViewState; when true, the club forum home link becomes the first node.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowHome
        {
            get
            {
                object o = ViewState["ShowHome"];
                if (o != null)
                    return (bool)o; 
                return false;
            }
            set
            {
                ViewState["ShowHome"] = value; 
            }
        }

        /// <summary>
        /// pageTitle is grown by prepending in each Add method and handed to the header once at the
        /// end.
        /// </summary>
        string pageTitle = string.Empty;
        /// <summary>
        /// Read when the control is constructed, so it reflects the request that created the
        /// control.
        /// </summary>
        SBContext sbContext = SBContext.Current;
        string clubDomainName = string.Empty;
        protected override void CreateCrumbNodes()
        {
            clubDomainName = sbContext.ClubDomainName;
            if (!ValueHelper.IsNullOrEmpty(clubDomainName))
            {
                Club c = SpaceBuilder.Clubs.Components.Clubs.GetClub(clubDomainName);
                if (c != null)
                {
                    // Base title: the forum label, then the club name, then the site name, joined
                    // by the separator; each later step prepends one more segment.
                    pageTitle = "论坛" + Globals.BrowserTitleSeparator + c.ClubName + Globals.BrowserTitleSeparator + Globals.SiteName;
                    if (ShowHome)
                    {
                        AddClubForumHome();
                    }
                    // Only one branch runs. Post and thread pages never get a view-mode node.
                    if (sbContext.PostID > 0)
                    {
                        AddPost(this.sbContext.PostID);
                    }
                    else if (sbContext.ThreadID > 0)
                    {
                        AddThread(this.sbContext.ThreadID);
                    }
                    else if (sbContext.ForumID > 0)
                    {
                        AddForum(sbContext.ForumID);
                        // Mode is used only when present and non-empty. Its integer is cast
                        // straight to ThreadViewMode, and a value with no case below adds nothing.
                        if (!ValueHelper.IsNullOrEmpty(sbContext.GetStringFromQueryString("Mode", string.Empty)))
                        {
                            ThreadViewMode threadViewMode = (ThreadViewMode)sbContext.GetIntFromQueryString("Mode", 0);
                            AddThreadViewMode(threadViewMode);
                        }
                    }
                    else
                    {
                        if (!ValueHelper.IsNullOrEmpty(sbContext.GetStringFromQueryString("Mode", string.Empty)))
                        {
                            ThreadViewMode threadViewMode = (ThreadViewMode)sbContext.GetIntFromQueryString("Mode", 0);
                            AddThreadViewMode(threadViewMode);
                        }
                    }
                    // The title is set even when a later lookup failed; it then holds only the
                    // base segments.
                    Header.AddTitle(pageTitle, this.Context);
                }
            }
        }

        /// <summary>
        /// Virtual so a subclass can change the home node; it is always enqueued before any forum
        /// nodes.
        /// </summary>
        protected virtual void AddClubForumHome()
        {
            CrumbNodes.Enqueue(GetAnchor("论坛", ForumUrls.Instance().ClubChannelForumHome(clubDomainName)));
        }

        /// <summary>
        /// An unknown forum ID adds neither nodes nor a title segment. Only this forum's name goes
        /// into the title, not its ancestors' names.
        /// </summary>
        void AddForum(int forumID)
        {
            Forum forum = SpaceBuilder.Forums.Components.Forums.GetForum(forumID);
            if (forum != null)
            {
                RecursivlyAddForums(forum);
                pageTitle = forum.SectionName + Globals.BrowserTitleSeparator + pageTitle;
            }
        }

        /// <summary>
        /// Climbs to the topmost ancestor before enqueuing, so nodes come out root first; for
        /// example, forum C under B under A enqueues A, B, C. A parent that cannot be loaded ends
        /// the climb there.
        /// </summary>
        void RecursivlyAddForums(Forum f)
        {
            if (f.ParentID > 0)
            {
                Forum forum = SpaceBuilder.Forums.Components.Forums.GetForum(f.ParentID);
                if (forum != null)
                {
                    RecursivlyAddForums(forum);
                }
            }
            CrumbNodes.Enqueue(GetAnchor(f.SectionName, ForumUrls.Instance().ClubChannelShowForum(clubDomainName, f.SectionID)));
        }

        /// <summary>
        /// Forum nodes are enqueued first so the thread node comes last; the title becomes subject,
        /// forum name, then the base segments.
        /// </summary>
        void AddThread(int threadID)
        {
            ForumThread thread = ForumPosts.GetThread(threadID);
            if (thread != null)
            {
                AddForum(thread.SectionID);
                CrumbNodes.Enqueue(GetAnchor(thread.Subject, ForumUrls.Instance().ClubChannelShowThread(clubDomainName, thread.ThreadID)));
                pageTitle = thread.Subject + Globals.BrowserTitleSeparator + pageTitle; 
            }
        }

        /// <summary>
        /// A post adds no node or title segment of its own; it shows its thread's trail.
        /// </summary>
        void AddPost(int postID)
        {
            ForumPost post = ForumPosts.GetPost(postID);
            if (post != null)
            {
                this.AddThread(post.ThreadID); 
            }
        }

        /// <summary>
        /// Each known mode enqueues one link to the club's thread list for that mode and prepends
        /// the same label to the title. With a forum ID, this node follows the forum nodes.
        /// </summary>
        void AddThreadViewMode(ThreadViewMode threadViewMode)
        {
            switch (threadViewMode)
            {
                case ThreadViewMode.Active:
                    CrumbNodes.Enqueue(GetAnchor("活跃的主题", ForumUrls.Instance().ClubChannelListThreadsByMode(clubDomainName, ThreadViewMode.Active)));
                    pageTitle = "活跃的主题" + Globals.BrowserTitleSeparator + pageTitle;
                    break;

                case ThreadViewMode.All:
                    CrumbNodes.Enqueue(GetAnchor("全部主题", ForumUrls.Instance().ClubChannelListThreadsByMode(clubDomainName, ThreadViewMode.All)));
                    pageTitle = "全部主题" + Globals.BrowserTitleSeparator + pageTitle;
                    break;

                case ThreadViewMode.Essential:
                    CrumbNodes.Enqueue(GetAnchor("精华主题", ForumUrls.Instance().ClubChannelListThreadsByMode(clubDomainName, ThreadViewMode.Essential)));
                    pageTitle = "精华主题" + Globals.BrowserTitleSeparator + pageTitle;
                    break;
                case ThreadViewMode.Recent:
                    CrumbNodes.Enqueue(GetAnchor("最新主题", ForumUrls.Instance().ClubChannelListThreadsByMode(clubDomainName, ThreadViewMode.Recent)));
                    pageTitle = "最新主题" + Globals.BrowserTitleSeparator + pageTitle;
                    break;
                case ThreadViewMode.Participated:
                    CrumbNodes.Enqueue(GetAnchor("我参与的主题", ForumUrls.Instance().ClubChannelListThreadsByMode(clubDomainName, ThreadViewMode.Participated)));
                    pageTitle = "我参与的主题" + Globals.BrowserTitleSeparator + pageTitle;
                    break;

                case ThreadViewMode.Unread:
                    CrumbNodes.Enqueue(GetAnchor("未读的主题", ForumUrls.Instance().ClubChannelListThreadsByMode(clubDomainName, ThreadViewMode.Unread)));
                    pageTitle = "未读的主题" + Globals.BrowserTitleSeparator + pageTitle;
                    break;

                case ThreadViewMode.Unresolved:
                    CrumbNodes.Enqueue(GetAnchor("未解答的主题", ForumUrls.Instance().ClubChannelListThreadsByMode(clubDomainName, ThreadViewMode.Unresolved)));
                    pageTitle = "未解答的主题" + Globals.BrowserTitleSeparator + pageTitle;
                    break;
            }
        }
    }
}
