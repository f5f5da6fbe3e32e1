/*
 * Builds each forum page address as a string: the application path, then a page name and a query
 * string filled in with string.Format. Site forum pages, attachment pages and club-channel pages
 * each have their own methods. Club domain names are always URL-encoded, and any return address
 * passed along goes through Encode so it survives as a single parameter. The shared instance holds
 * no state, so callers can use it from anywhere.
 */
using System;
using System.Web;
using MiroVel.Utils;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛各页的地址
    /// </summary>
    public class ForumUrls
    {
        /// <summary>
        /// Instance always returns this one object. Nothing is stored per instance, so every
        /// instance builds the same addresses.
        /// </summary>
        static readonly ForumUrls instance = new ForumUrls();

        public static ForumUrls Instance()
        {
            return instance;
        }

        static string Url(string format, params object[] args)
        {
            // Values are substituted into the format only, so braces inside a club name or return
            // address cannot break the formatting. The application path is prefixed as it stands.
            return WebUtils.ApplicationPath + string.Format(format, args);
        }

        /// <summary>
        /// 返回地址作查询参数：已编码的原样使用，否则编码
        /// </summary>
        static string Encode(string url)
        {
            if (string.IsNullOrEmpty(url))
                return string.Empty;
            // Only addresses containing one of these four characters are encoded. For example, the
            // ShowForum address "/ShowForum.aspx?ForumID=5" after the application path is encoded
            // so its "?" and "=" stay inside ReturnUrl, while a bare page path passes through
            // unchanged. An empty or null address becomes an empty parameter.
            return url.IndexOfAny(new char[] { '?', '&', '#', '=' }) >= 0 ? HttpUtility.UrlEncode(url) : url;
        }

        static string Club(string clubDomainName)
        {
            // Club domain names are encoded in every case, with no check for query characters.
            return HttpUtility.UrlEncode(clubDomainName);
        }

        #region 站点论坛

        /// <summary>
        /// 论坛首页
        /// </summary>
        public string Home()
        {
            return Url("/Default.aspx");
        }

        public string ListThreadsByMode(ThreadViewMode mode)
        {
            // View modes are passed by their enum number, so the receiving page has to read mode
            // as an integer.
            return Url("/ListThreads.aspx?mode={0}", (int)mode);
        }

        /// <summary>
        /// 俱乐部的论坛组
        /// </summary>
        public string ShowForumGroup(int clubID)
        {
            return Url("/ShowForumGroup.aspx?ClubID={0}", clubID);
        }

        public string ShowForumGroup(int clubID, ThreadViewMode mode)
        {
            return Url("/ShowForumGroup.aspx?ClubID={0}&mode={1}", clubID, (int)mode);
        }

        public string ShowForum(int forumID)
        {
            return Url("/ShowForum.aspx?ForumID={0}", forumID);
        }

        public string ShowForum(int forumID, ThreadViewMode mode)
        {
            return Url("/ShowForum.aspx?ForumID={0}&mode={1}", forumID, (int)mode);
        }

        public string ShowThread(int threadID)
        {
            return Url("/ShowThread.aspx?ThreadID={0}", threadID);
        }

        /// <summary>
        /// 主题的第 pageIndex 页（从 1 起）
        /// </summary>
        public string ShowThreadPaged(int threadID, int pageIndex)
        {
            // The page index is written as given, with no conversion between zero-based and
            // one-based numbering.
            return Url("/ShowThread.aspx?ThreadID={0}&PageIndex={1}", threadID, pageIndex);
        }

        public string ShowThreadPagedPermLink(int threadID, int pageIndex, int postID)
        {
            // Appends the post id as the URL fragment after the paged address, for example
            // "&PageIndex=2#345".
            return ShowThreadPaged(threadID, pageIndex) + "#" + postID;
        }

        /// <summary>
        /// 主题的最后一帖：经由固定链接转到帖子所在的页
        /// </summary>
        public string ShowThreadGotoLastPost(int threadID, int postID)
        {
            // Goes through the PermLink handler with EspecialUrlType.PermLink passed as a number,
            // so no page number needs to be known here.
            return Url("/PermLink.ashx?EspecialUrlType={0}&ThreadID={1}&PermPostID={2}", (int)EspecialUrlType.PermLink, threadID, postID);
        }

        public string CreatePost(int forumID)
        {
            // After posting, the user is sent back to the forum listing. That address contains "?"
            // and "=", so Encode always escapes it.
            return Url("/CreatePost.aspx?ForumID={0}&ReturnUrl={1}", forumID, Encode(ShowForum(forumID)));
        }

        public string ReplyPost(int postID)
        {
            // Replying and quoting share CreatePost.aspx keyed by post id, and only Quote=true
            // tells them apart.
            return Url("/CreatePost.aspx?PostID={0}", postID);
        }

        public string QuotePost(int postID)
        {
            return Url("/CreatePost.aspx?PostID={0}&Quote=true", postID);
        }

        public string EditPost(int postID, string returnUrl)
        {
            // A null or empty returnUrl yields an empty ReturnUrl parameter.
            return Url("/EditPost.aspx?PostID={0}&ReturnUrl={1}", postID, Encode(returnUrl));
        }

        public string MoveThread(int threadID)
        {
            return Url("/MoveThread.aspx?ThreadID={0}", threadID);
        }

        /// <summary>
        /// 论坛的 RSS
        /// </summary>
        public string ForumRss(int forumID, ThreadViewMode mode)
        {
            return Url("/ForumRss.ashx?ForumID={0}&Mode={1}", forumID, (int)mode);
        }

        #endregion

        #region 附件

        public string ListAttachmentsForPost(CreateEditPostMode mode, int forumID, int postID)
        {
            // The post mode is sent as its number: 0 for new, 1 for reply, 2 for edit.
            return Url("/Attachments.aspx?PostMode={0}&ForumID={1}&PostID={2}", (int)mode, forumID, postID);
        }

        public string UploadAttachment(CreateEditPostMode mode, int forumID, int postID)
        {
            return Url("/UploadAttachment.aspx?PostMode={0}&ForumID={1}&PostID={2}", (int)mode, forumID, postID);
        }

        public string DownloadTempPostAttachment(Guid attachmentGuid)
        {
            // A Guid formats here in its default hyphenated 32-digit form.
            return Url("/Attachment.ashx?AttachmentGuid={0}", attachmentGuid);
        }

        public string DownloadPostAttachment(int attachmentID)
        {
            // The address needs the attachment's post id, so each call asks PostAttachments for it
            // before building the address.
            return Url("/DownloadAttachment.aspx?PostID={0}&AttachmentID={1}", PostAttachments.GetPostID(attachmentID), attachmentID);
        }

        #endregion

        #region 俱乐部频道的论坛

        public string ClubChannelForumHome(string clubDomainName)
        {
            return Url("/Club/Forums.aspx?ClubDomainName={0}", Club(clubDomainName));
        }

        public string ClubChannelListThreadsByMode(string clubDomainName, ThreadViewMode mode)
        {
            return Url("/Club/Forums.aspx?ClubDomainName={0}&mode={1}", Club(clubDomainName), (int)mode);
        }

        /// <summary>
        /// 俱乐部频道里的论坛
        /// </summary>
        public string ClubChannelShowForum(string clubDomainName, int forumID)
        {
            return Url("/Club/Forums.aspx?ClubDomainName={0}&ForumID={1}", Club(clubDomainName), forumID);
        }

        public string ClubChannelShowForum(string clubDomainName, int forumID, ThreadViewMode mode)
        {
            return Url("/Club/Forums.aspx?ClubDomainName={0}&ForumID={1}&mode={2}", Club(clubDomainName), forumID, (int)mode);
        }

        public string ClubChannelShowThread(string clubDomainName, int threadID)
        {
            return Url("/Club/ShowThread.aspx?ClubDomainName={0}&ThreadID={1}", Club(clubDomainName), threadID);
        }

        public string ClubChannelShowThreadPaged(string clubDomainName, int threadID, int pageIndex)
        {
            return Url("/Club/ShowThread.aspx?ClubDomainName={0}&ThreadID={1}&PageIndex={2}", Club(clubDomainName), threadID, pageIndex);
        }

        public string ClubChannelShowThreadPagedPermLink(string clubDomainName, int threadID, int pageIndex, int postID)
        {
            // Follows the same fragment pattern as the site version, on the club thread page.
            return ClubChannelShowThreadPaged(clubDomainName, threadID, pageIndex) + "#" + postID;
        }

        public string ClubChannelShowThreadGotoLastPost(string clubDomainName, int threadID, int postID)
        {
            // Uses the same handler as the site version, with the encoded club name added as a
            // parameter.
            return Url("/PermLink.ashx?EspecialUrlType={0}&ClubDomainName={1}&ThreadID={2}&PermPostID={3}", (int)EspecialUrlType.PermLink, Club(clubDomainName), threadID, postID);
        }

        public string ClubChannelCreatePost(string clubDomainName, int forumID)
        {
            // Its return address is the club forum page, which contains "?", so it is always
            // encoded.
            return Url("/Club/CreatePost.aspx?ClubDomainName={0}&ForumID={1}&ReturnUrl={2}", Club(clubDomainName), forumID, Encode(ClubChannelShowForum(clubDomainName, forumID)));
        }

        public string ClubChannelReplyPost(string clubDomainName, int postID)
        {
            return Url("/Club/CreatePost.aspx?ClubDomainName={0}&PostID={1}", Club(clubDomainName), postID);
        }

        public string ClubChannelQuotePost(string clubDomainName, int postID)
        {
            return Url("/Club/CreatePost.aspx?ClubDomainName={0}&PostID={1}&Quote=true", Club(clubDomainName), postID);
        }

        public string ClubChannelEditPost(string clubDomainName, int postID, string returnUrl)
        {
            return Url("/Club/EditPost.aspx?ClubDomainName={0}&PostID={1}&ReturnUrl={2}", Club(clubDomainName), postID, Encode(returnUrl));
        }

        public string ClubChannelDeletePost(string clubDomainName, int postID, string returnUrl)
        {
            return Url("/Club/DeletePost.aspx?ClubDomainName={0}&PostID={1}&ReturnUrl={2}", Club(clubDomainName), postID, Encode(returnUrl));
        }

        public string ClubChannelMoveThread(string clubDomainName, int threadID, string returnUrl)
        {
            return Url("/Club/MoveThread.aspx?ClubDomainName={0}&ThreadID={1}&ReturnUrl={2}", Club(clubDomainName), threadID, Encode(returnUrl));
        }

        /// <summary>
        /// 俱乐部的论坛管理
        /// </summary>
        public string ClubManageForums(string clubDomainName)
        {
            return Url("/Club/ManageForums.aspx?ClubDomainName={0}", Club(clubDomainName));
        }

        /// <summary>
        /// 创建（forumID 不大于 0 时）或编辑俱乐部的论坛
        /// </summary>
        public string ClubForumEdit(string clubDomainName, int forumID)
        {
            return Url("/Club/EditForum.aspx?ClubDomainName={0}&ForumID={1}", Club(clubDomainName), forumID);
        }

        /// <summary>
        /// 审核：回到论坛
        /// </summary>
        public string ModerateForum(string clubDomainName, int forumID)
        {
            // A null or empty club name selects the site forum page; any other name selects the
            // club channel page for that forum.
            if (string.IsNullOrEmpty(clubDomainName))
                return ShowForum(forumID);
            return ClubChannelShowForum(clubDomainName, forumID);
        }

        #endregion

        /// <summary>
        /// 特殊地址的类型
        /// </summary>
        public enum EspecialUrlType
        {
            /// <summary>
            /// This explicit value 1 is the number that the PermLink addresses send as
            /// EspecialUrlType.
            /// </summary>
            PermLink = 1
        }
    }
}
