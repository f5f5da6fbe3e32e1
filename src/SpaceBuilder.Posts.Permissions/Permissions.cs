/*
 * Checks a request in order. View passes for everyone, and anonymous users get nothing else. Any
 * moderator flag is decided by moderator status alone. Edit needs a moderator or the post's owner,
 * and replying to a locked ForumThread needs a moderator. A moderator is a site or forum
 * administrator or, for a Forum section only, a listed moderator or club assistant. AccessCheck
 * turns a refusal into a login redirect for guests or an access-denied exception for others.
 */
using System;
using System.Linq;
using System.Web.Security;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Posts.Permissions
{
    /// <summary>
    /// 版块中的权限
    /// </summary>
    [Flags]
    public enum Permission
    {
        /// <summary>浏览</summary>
        View = 1,
        /// <summary>发布主题</summary>
        Post = 2,
        /// <summary>回复</summary>
        Reply = 4,
        /// <summary>编辑帖子（自己的，或版主编辑任何帖子）</summary>
        Edit = 8,
        /// <summary>删除任何帖子</summary>
        DeleteAnyPost = 16,
        /// <summary>置顶</summary>
        SetSticky = 32,
        /// <summary>上传附件</summary>
        UploadAttachment = 64,
        /// <summary>设置精华、移动主题</summary>
        SetPostStatusFeatured = 128,
        /// <summary>管理论坛</summary>
        ManageForum = 256
    }

    public class PermissionBase
    {
        /// <summary>
        /// 未登录的用户转到登录页，否则显示错误
        /// </summary>
        public static void RedirectOrExcpetion(SBExceptionType exceptionType, string message)
        {
            // With endResponse true, ASP.NET stops the request after the redirect, so the throw
            // below is normally reached only by signed-in users. The return URL is the current raw
            // URL, encoded.
            if (SBContext.Current.User.IsAnonymous)
            {
                SBContext.Current.Context.Response.Redirect(FormsAuthentication.LoginUrl + "?ReturnUrl=" + System.Web.HttpUtility.UrlEncode(SBContext.Current.RawUrl), true);
            }
            throw new SBException(exceptionType, message);
        }
    }

    /// <summary>
    /// 权限的判断：任何人可以浏览；登录用户可以发帖、回复、上传、编辑自己的帖子；
    /// 版主、站点管理员与俱乐部的圈主和管理员可以管理
    /// </summary>
    public static class Permissions
    {
        /// <summary>
        /// Any requested value sharing a bit with this mask is treated as moderator-only.
        /// </summary>
        const Permission ModeratorPermissions = Permission.DeleteAnyPost | Permission.SetSticky | Permission.SetPostStatusFeatured | Permission.ManageForum;

        public static bool ValidatePermissions(Section section, Permission permission, User user)
        {
            return ValidatePermissions(section, permission, user, null);
        }

        public static bool ValidatePermissions(Section section, Permission permission, User user, Post post)
        {
            // View is tested by exact equality, so a combined value such as View | Post falls
            // through to the rules below.
            if (permission == Permission.View)
                return true;
            if (user == null || user.IsAnonymous)
                return false;

            // Computed before the branches because three of them need it; it also runs for
            // requests that end up allowed anyway.
            bool isModerator = IsModerator(section, user);
            // A bitwise AND is used, so a combined request like Post | SetSticky is decided by
            // moderator status alone.
            if ((permission & ModeratorPermissions) != 0)
                return isModerator;
            // With a null post, only moderators may edit, because ownership cannot be checked.
            if (permission == Permission.Edit)
                return isModerator || (post != null && post.UserID == user.UserID);
            // Locking only matters when the post passed in is a ForumThread; a plain Post or null
            // skips this check.
            if (permission == Permission.Reply && post is SpaceBuilder.Forums.Components.ForumThread thread && thread.IsLocked)
                return isModerator;
            // Any remaining request, such as Post, Reply or UploadAttachment, is granted to every
            // signed-in user.
            return true;
        }

        public static void AccessCheck(Section section, Permission permission, User user)
        {
            AccessCheck(section, permission, user, null);
        }

        /// <summary>
        /// 没有权限时：未登录的用户转到登录页，否则显示错误
        /// </summary>
        public static void AccessCheck(Section section, Permission permission, User user, Post post)
        {
            // Only the four-argument overload does the work; the three-argument one passes a null
            // post.
            if (!ValidatePermissions(section, permission, user, post))
                PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied, "您没有权限进行此操作");
        }

        static bool IsModerator(Section section, User user)
        {
            // Administrators are checked first, so they moderate every section, including sections
            // that are not forums.
            if (user.IsAdministrator || user.IsForumAdministrator)
                return true;
            // Sections that are not a Forum have no moderator list or club, so only administrators
            // moderate them.
            SpaceBuilder.Forums.Components.Forum forum = section as SpaceBuilder.Forums.Components.Forum;
            if (forum == null)
                return false;
            return forum.Moderators.Any(m => m.UserID == user.UserID)
                || SpaceBuilder.Clubs.Components.ClubMembers.IsClubAssistant(user, forum.ClubID);
        }
    }
}
