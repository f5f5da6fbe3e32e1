/*
 * Builds HTML fragments for forum pages: a cross-forum label for a thread, one of two link strings
 * chosen by read state, and status icon images for threads and forums. Every method is static and
 * reads per-request state from SBContext.Current, so it must run inside a request where that
 * context is set. The icon methods pick an image file and a localized title from ResourceManager,
 * then fill a format string with the application-relative image path.
 */
using System;
using System.Text;
using MiroVel.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;


namespace SpaceBuilder.Forums.Controls
{
    public class ForumFormatter
    {
        /// <summary>
        /// Format for forum icons: {0} fills both title and alt, {1} is the image URL.
        /// </summary>
        private static string forumStatusIcon = "<img title=\"{0}\" alt=\"{0}\" src=\"{1}\"/>";
        /// <summary>
        /// Format for thread icons: {0} is the link target, {1} the title, {2} the image URL; the
        /// image sits inside the link with no border.
        /// </summary>
        private static string threadStatusIcon = "<a href=\"{0}\"><img title=\"{1}\" src=\"{2}\" border=\"0\" /></a>";

        /// <summary>
        /// Private so the class is used only through its static methods.
        /// </summary>
        private ForumFormatter() { }

        /// <summary>
        /// Returns a clickable " in &lt;section name&gt;" span that opens the thread's forum in a
        /// new window, but only when the thread's SectionID differs from SBContext.ForumID; a
        /// thread in the current forum yields an empty string. The section name is HTML-encoded,
        /// while the URL is inserted as ForumUrls builds it.
        /// </summary>
        public static string ForumNameInThreadView(ForumThread thread)
        {
            SBContext sbContext = SBContext.Current;
            if (thread.SectionID != sbContext.ForumID)
            {
                return "<span class=\"inlineLink\" onclick=\"window.open('" +
                       ForumUrls.Instance().ClubChannelShowForum(sbContext.ClubDomainName, thread.SectionID) + 
                       "')\"> in " + WebUtils.HtmlEncode(thread.Section.SectionName) + "</span>";
            }
            else
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Maps read state to one of two fixed strings: true gives "lnk4", false gives "lnk3".
        /// </summary>
        public static string ReadLink(bool hasRead)
        {
            if (hasRead)
                return "lnk4";
            else
                return "lnk3";
        }

        /// <summary>
        /// Chooses the thread icon by first match in the order announcement, sticky, locked,
        /// ordinary, so a locked announcement still shows the announcement icon. The link target is
        /// always "#".
        /// </summary>
        public static string StatusIcon(ForumThread thread)
        {
            string path = WebUtils.ApplicationPath + "/Utility/Icons/";
            string icoName = "";
            string title = "";
            string url = "#";
            bool ShowNewMsgImage = true;

            if (thread.IsAnnouncement)
            {
                if (ShowNewMsgImage)
                {
                    icoName = "topic-announce.gif";
                    title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_TopicAnnounce");
                }
                else
                {
                    icoName = "topic-announce_notread.gif";
                    title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_TopicAnnounceNotRead");
                }
            }
            else if (thread.IsSticky)
            {
                if (ShowNewMsgImage)
                {
                    icoName = "topic_top1.gif";
                    title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_TopicPinned");
                }
                else
                {
                    icoName = "topic-pinned_notread.gif";
                    title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_TopicPinnedNotRead");
                }
            }
            else if (thread.IsLocked)
            {
                if (ShowNewMsgImage)
                {
                    icoName = "topic-locked.gif";
                    title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_TopicNoReplies");
                }
                else
                {
                    icoName = "topic-locked_notread.gif";
                    title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_TopicNoRepliesNotRead");
                }
            }
            else
            {
                if (ShowNewMsgImage)
                {
                    // DateTime.Today is midnight of the current day, so a reply at 09:00 today
                    // picks topic_new.gif, while one from yesterday, or at exactly midnight, picks
                    // topic_id.gif.
                    if (thread.LastRepliedDate > DateTime.Today)
                    {
                        icoName = "topic_new.gif";
                        title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_TopicHaveRepliesToday");
                    }
                    else
                    {
                        icoName = "topic_id.gif";
                        title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_TopicNoRepliesToday");
                    }
                }
                else
                {
                    icoName = "topic_notread.gif";
                    title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_TopicNotRead");
                }
            }

            icoName = path + icoName;
            return string.Format(threadStatusIcon, url, title, icoName);
        }

        /// <summary>
        /// Passes -1 for both sizes, which the size checks treat as absent, so no width or height
        /// attribute is written.
        /// </summary>
        public static string StatusIcon(Forum forum)
        {
            return StatusIcon(forum, -1, -1);
        }

        public static string StatusIcon(Forum forum, int width, int height)
        {
            string path = WebUtils.ApplicationPath + "/Themes/Channels/Default/Images/Forum/";
            string icoName = string.Empty;
            string title = string.Empty;

            bool ShowNewMsgImage = true;

            User currentUser = SBContext.Current.User;
            // Anonymous users get the no-unread icon; other users get the new-posts icon while
            // ShowNewMsgImage is true.
            if (currentUser.IsAnonymous)
            {
                icoName = "forum_status.gif";
                title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_NoUnreadPosts");
            }
            else
            {
                if (ShowNewMsgImage)
                {
                    icoName = "forum_status_new.gif";
                    title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_NewPosts");
                }
                else
                {
                    icoName = "forum_status.gif";
                    title = SpaceBuilder.Components.ResourceManager.GetString("ForumIconAlt_NoUnreadPosts");
                }
            }

            // Only positive sizes are written, each on its own: StatusIcon(forum, 16, 0) emits
            // width="16" alone, and two non-positive values fall back to forumStatusIcon.
            if (width > 0 && height > 0)
            {
                return string.Format("<img title=\"{0}\" alt=\"{0}\" src=\"{1}\" width=\"{2}\" height=\"{3}\" />", title, path + icoName, width, height);
            }
            else
            {
                if (width > 0)
                    return string.Format("<img title=\"{0}\" alt=\"{0}\" src=\"{1}\" width=\"{2}\" />", title, path + icoName, width);
                else if (height > 0)
                    return string.Format("<img title=\"{0}\" alt=\"{0}\" src=\"{1}\" height=\"{2}\" />", title, path + icoName, height);
                else
                    return string.Format(forumStatusIcon, title, path + icoName);
            }
        }
    }
}
