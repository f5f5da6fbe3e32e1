/*
 * Serves an RSS feed of forum threads scoped to a club, a single forum, or both, as a subclass of
 * BaseRssHandler. ProcessFeed copies the club ID, forum ID and view mode from the request into
 * fields, then hands off to the base handler. The CacheKey, CacheTime and BaseUrl overrides and
 * BuildFeed all read those fields. BuildFeed turns the mode into a ForumThreadQuery and fetches
 * the threads. It builds a channel from either the forum or the club, adds one item per thread,
 * and returns the XML wrapped in a CachedFeed dated by the first thread's last reply.
 */
using System;
using System.Collections.Generic;
using System.Web;
using MiroVel.Utils;
using MiroVel.Rss.Components;
using MiroVel.Data.Utils;

using SpaceBuilder.Rss.Controls;
using SpaceBuilder.Common;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;

using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Clubs.Configuration;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Forums.Controls
{
    public class ForumRssHandler : BaseRssHandler
    {
        /// <summary>
        /// Both IDs stay -1 unless the request supplies a positive value, and BuildFeed treats any
        /// value of zero or less as absent.
        /// </summary>
        private int forumID = -1;
        private int clubID = -1;
        /// <summary>
        /// Recent is not named in the BuildFeed switch, so it takes the default branch, which sorts
        /// by last reply date.
        /// </summary>
        private ThreadViewMode mode= ThreadViewMode.Recent;

        public int ForumID
        {
            get { return forumID; }
            set { forumID = value; }
        }
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
        }

        public ThreadViewMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        protected override string BaseUrl
        {
            // Host part of the current request URL.
            get { return WebUtils.HostPath(Context.Request.Url); }
        }

        protected override int CacheTime
        {
            // Number of seconds the built feed stays cached, taken from forum configuration.
            get { return ForumConfiguration.Instance().RssCacheWindowInSeconds; }
        }

        protected override string CacheKey
        {
            get
            {
                // Every parameter that changes the query is part of the key, so each club, forum
                // and mode combination is cached separately. For example, club 5 with no forum
                // gives ClubID:5-SectionID:-1-Mode: followed by the mode's integer value.
                return string.Format("Rss_ForumThreads::ClubID:{0}-SectionID:{1}-Mode:{2}", ClubID, ForumID, (int)Mode);
            }
        }

        protected override void ProcessFeed()
        {
            SBContext wlContext = SBContext.Current;

            // Only positive IDs replace the field defaults, so a missing or zero ClubID leaves -1.
            if (wlContext.GetIntFromQueryString("ClubID", -1) > 0)
                ClubID = wlContext.GetIntFromQueryString("ClubID", -1);

            if (wlContext.ForumID > 0)
                ForumID = wlContext.ForumID;

            // The mode value is parsed as an integer and cast to ThreadViewMode, and a non-numeric
            // value makes int.Parse throw.
            if (wlContext.GetStringFromQueryString("Mode", null) != null)
                mode = (ThreadViewMode)int.Parse(wlContext.GetStringFromQueryString("mode", null));

            // The fields are filled before the base processing runs, because the overrides above
            // read them.
            base.ProcessFeed();
        }

        protected override CachedFeed BuildFeed()
        {
            //没有分区也没有Club,不作处理
            if (ClubID <= 0 && ForumID <= 0)
                return new CachedFeed(DateTime.Now,null,string.Empty);

            PagingDataSet<ForumThread> threads = null;
            // These defaults are shared by all modes: at most RssDefaultThreadsPerFeed
            // normal-forum threads, newest thread ID first, paging ignored and no status filter.
            ForumThreadQuery query = new ForumThreadQuery();
            // When both IDs are positive, both filters are set, so the threads must match both the
            // club and the forum.
            if (ClubID > 0)
                query.ClubID = ClubID;
            if (ForumID > 0)
                query.ForumID = ForumID;
            query.PageSize = ForumConfiguration.Instance().RssDefaultThreadsPerFeed;
            query.ForumType = ForumType.NormalForum;
            query.IgnorePaging = true;
            query.SortOrder = SortOrder.Descending;
            query.SortBy = SortThreadsBy.ThreadID;
            query.Status = ThreadStatus.None;

            // Each mode adjusts the shared query before its GetThreads call. Hot only caps
            // MaxRecords at 100 and keeps the thread-ID order, and Anonymous adds no extra filter.
            switch (mode)
            {
                case ThreadViewMode.Hot:
                    query.MaxRecords = 100;
                    threads = ForumPosts.GetThreads(query);
                    break;

                case ThreadViewMode.New:
                    //未回复的主题
                    query.Status = ThreadStatus.NotReply;
                    threads = ForumPosts.GetThreads(query);
                    break;

                case ThreadViewMode.Essential:
                    //精华主题
                     query.IsEssential = true;
                    threads = ForumPosts.GetThreads(query);
                    break;

                case ThreadViewMode.Anonymous:
                    //匿名主题
                    threads = ForumPosts.GetThreads(query);
                    break;

                default:
                    //最新新主题
                    query.SortBy = SortThreadsBy.LastReplyDate;
                    query.SortOrder = SortOrder.Descending;
                    threads = ForumPosts.GetThreads(query);
                    break;
            }

            RssDocument rssDoc = new RssDocument();

            rssDoc.UseExternalNamespaces = true;

            // The stylesheet path is made application-absolute and then passed through FormatUrl.
            if (!ValueHelper.IsNullOrEmpty(StyleSheet))
                rssDoc.StyleSheet = FormatUrl(VirtualPathUtility.ToAbsolute(StyleSheet));

            RssChannel channel = new RssChannel();
            // A positive forum ID takes precedence: the channel describes the forum even if a club
            // ID was also given, and the club branch runs only when there is no forum.
            if (forumID > 0)
            {
                Forum forum = SpaceBuilder.Forums.Components.Forums.GetForum(ForumID);

                // A missing forum or club raises an SBException instead of producing an empty
                // feed.
                if (forum == null)
                    throw new SBException(SBExceptionType.SBDataNotFind, "The forum could not be found");

                channel.Title = WebUtils.HtmlDecode(forum.SectionName);
                // Link is set only for the two display locations handled here, so for any other
                // location the channel has no link.
                if (forum.DisplayLocation == ForumDisplayLocation.ClubDomain)
                {
                    channel.Link = FormatUrl(ForumUrls.Instance().ClubChannelShowForum(forum.ClubDomainName, forum.SectionID));
                }
                else if (forum.DisplayLocation == ForumDisplayLocation.Forum)
                {
                    channel.Link = FormatUrl(ForumUrls.Instance().ShowForum(forum.SectionID));
                }
                channel.Description = forum.Description;
            }
            else
            {
                Club club = SpaceBuilder.Clubs.Components.Clubs.GetClub(ClubID);

                if (club == null)
                    throw new SBException(SBExceptionType.SBClubNotFound, "The club could not be found");

                channel.Title = WebUtils.HtmlDecode(club.ClubName);
                // Clubs bound to a forum group link to the group page, and all other clubs link to
                // the club's home on its domain.
                if (club.ForumGroupOption == ForumGroupOption.BindGroup )
                    channel.Link = FormatUrl(ForumUrls.Instance().ShowForumGroup(club.ClubID));
                else
                    channel.Link = FormatUrl(ClubUrls.Instance().ClubDomainHome(club.DomainName));

                channel.Description = club.Brief;
            }

            channel.Generator = SBConfiguration.Instance().SpaceBuilderVersionInfo;

            List<RssItem> items = new List<RssItem>();

            // Each thread becomes one item whose links follow the thread's own forum display
            // location, in the same way as the channel link.
            foreach (ForumThread thread in threads.Records)
            {
                RssItem rssItem = new RssItem();
                rssItem.Title = WebUtils.HtmlDecode(thread.Subject);
                if (thread.Forum.DisplayLocation == ForumDisplayLocation.ClubDomain)
                {
                    rssItem.Link = FormatUrl(ForumUrls.Instance().ClubChannelShowThread(thread.Forum.ClubDomainName, thread.ThreadID));
                    rssItem.Comments = FormatUrl(ForumUrls.Instance().ClubChannelReplyPost(thread.Forum.ClubDomainName, thread.PostID));
                }
                else if (thread.Forum.DisplayLocation == ForumDisplayLocation.Forum)
                {
                    rssItem.Link = FormatUrl(ForumUrls.Instance().ShowThread(thread.ThreadID));
                    rssItem.Comments = FormatUrl(ForumUrls.Instance().ReplyPost(thread.PostID));
                }
                rssItem.Author = thread.Author;
                rssItem.PubDate = thread.PostDate;
                RssGuid guid = new RssGuid();

                // The GUID text joins the site key with the thread ID, so a thread keeps the same
                // identifier across feed rebuilds. IsPermaLink is false because that text is not a
                // URL.
                guid.IsPermaLink = false;
                //Guid for Reader Applications
                guid.Text = String.Concat(SiteSettingsManager.GetSiteSettings().SiteKey, ":Forum:", thread.ThreadID);

                rssItem.Guid = guid;
                // The description is the thread body followed by a 1x1 image pointing at the
                // AggView address for the thread's PostID, so rendering the item's HTML requests
                // that address.
                rssItem.Description = thread.Body;

                //Add read register
                rssItem.Description = string.Format("{0}<img src=\"{1}\" width=\"1\" height=\"1\">",
                    rssItem.Description,
                    FormatUrl(GlobalUrls.Instance().AggView(ViewObject.Thread, thread.PostID)));

                rssItem.ReplyCount = thread.ReplyCount;

                items.Add(rssItem);
            }

            rssDoc.Channel = channel;
            channel.Items = items;

            // The feed date is the first record's last reply time. In the default mode that is the
            // newest reply; otherwise it is the last reply of the thread with the highest ID. With
            // no records the date falls back to now.
            DateTime lastDateTime = threads.TotalRecords > 0 ? threads.Records[0].LastRepliedDate : DateTime.Now;
            return new CachedFeed(lastDateTime, null, rssDoc.ToXml());
        }
    }
}
