using System.Web;
using MiroVel.Utils;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛各页的地址
    /// </summary>
    public partial class ForumUrls
    {
        static readonly ForumUrls instance = new ForumUrls();

        public static ForumUrls Instance()
        {
            return instance;
        }

        static string Url(string format, params object[] args)
        {
            return WebUtils.ApplicationPath + string.Format(format, args);
        }

        /// <summary>
        /// 论坛首页
        /// </summary>
        public string Home()
        {
            return Url("/Default.aspx");
        }

        public string ListThreadsByMode(ThreadViewMode mode)
        {
            return Url("/ListThreads.aspx?mode={0}", (int)mode);
        }

        /// <summary>
        /// 俱乐部的论坛组
        /// </summary>
        public string ShowForumGroup(int clubID)
        {
            return Url("/ShowForumGroup.aspx?ClubID={0}", clubID);
        }

        public string ShowForum(int forumID)
        {
            return Url("/ShowForum.aspx?ForumID={0}", forumID);
        }

        public string ShowThread(int threadID)
        {
            return Url("/ShowThread.aspx?ThreadID={0}", threadID);
        }

        /// <summary>
        /// 主题的最后一帖：经由固定链接转到帖子所在的页
        /// </summary>
        public string ShowThreadGotoLastPost(int threadID, int postID)
        {
            return Url("/PermLink.ashx?EspecialUrlType={0}&ThreadID={1}&PermPostID={2}", (int)EspecialUrlType.PermLink, threadID, postID);
        }

        /// <summary>
        /// 俱乐部频道里的论坛
        /// </summary>
        public string ClubChannelShowForum(string clubDomainName, int forumID)
        {
            return Url("/Club/Forums.aspx?ClubDomainName={0}&ForumID={1}", HttpUtility.UrlEncode(clubDomainName), forumID);
        }

        /// <summary>
        /// 特殊地址的类型
        /// </summary>
        public enum EspecialUrlType
        {
            PermLink = 1
        }
    }
}
