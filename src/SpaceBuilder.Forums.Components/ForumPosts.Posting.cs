/*
 * Saves new threads, replies and edits, then binds the author's temporary attachments in that
 * section to the saved post. PostValues turns a post into positional parameters in PostColumns
 * order, placed after any leading values, and Concat appends trailing ones, so each statement's
 * @pN numbers depend on that order.
 */
using System;
using System.Web;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 发帖：新主题、回复、修改；作者在该版块的临时附件随帖子保存
    /// </summary>
    public static partial class ForumPosts
    {
        /// <summary>
        /// PostValues lists its eight values in exactly this column order, so changing one means
        /// changing both.
        /// </summary>
        const string PostColumns = "section_id, user_id, author, subject, body, is_approved, post_type, user_host_address";

        static object[] PostValues(ForumPost post, params object[] before)
        {
            object[] values = { post.SectionID, post.UserID, post.Author ?? string.Empty, post.Subject ?? string.Empty, post.Body ?? string.Empty,
                post.IsApproved, (int)post.PostType, HostAddress(post) };
            // Leading values come first. CreatePost passes ThreadID and ParentID, which become @p0
            // and @p1, and the eight post columns then take @p2 to @p9.
            object[] all = new object[before.Length + values.Length];
            before.CopyTo(all, 0);
            values.CopyTo(all, before.Length);
            return all;
        }

        static string HostAddress(ForumPost post)
        {
            // Takes the address from the current request only when none is set and a request
            // exists, and writes it back onto the post.
            if (string.IsNullOrEmpty(post.UserHostAddress) && HttpContext.Current != null)
                post.UserHostAddress = HttpContext.Current.Request.UserHostAddress ?? string.Empty;
            return post.UserHostAddress;
        }

        public static ForumThread GetThread(int threadID, bool cacheable)
        {
            return GetThread(threadID);
        }

        /// <summary>
        /// 发布主题：主题及其主题帖，返回新的主题
        /// </summary>
        public static ForumPost CreateThread(ForumThread thread, User user)
        {
            Permissions.AccessCheck(Forums.GetForum(thread.SectionID), Permission.Post, user);
            // One statement inserts the thread and its root post with parent_id 0 and returns both
            // ids. Post columns take @p0 to @p7 and the thread fields @p8 to @p11, with the
            // thread's section id reusing @p0. A None status is stored as NotSet, and the sticky
            // date is null unless the thread is sticky.
            int[] ids = SqlHelper.QueryOne(
                "WITH t AS (INSERT INTO forum_threads (section_id, status, is_sticky, sticky_date, is_locked) VALUES (@p0, @p8, @p9, @p10, @p11) RETURNING thread_id) "
                + "INSERT INTO forum_posts (thread_id, parent_id, " + PostColumns + ") SELECT thread_id, 0, @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7 FROM t RETURNING thread_id, post_id",
                r => new int[] { r.GetInt("thread_id"), r.GetInt("post_id") },
                PostValues(thread).Concat(thread.Status == ThreadStatus.None ? (int)ThreadStatus.NotSet : (int)thread.Status, thread.IsSticky,
                    thread.IsSticky ? (object)thread.StickyDate : null, thread.IsLocked));
            // Attachments go to the root post, ids[1]. The thread is then reloaded by ids[0], so
            // the caller gets the stored row rather than its own input.
            PostAttachments.BindTemporaryAttachments(thread.SectionID, user.UserID, ids[1]);
            return GetThread(ids[0]);
        }

        /// <summary>
        /// 回复：PostID 写回参数并返回参数
        /// </summary>
        public static ForumPost CreatePost(ForumPost post, User user)
        {
            ForumThread thread = GetThread(post.ThreadID);
            if (thread == null)
                throw new SBException(SBExceptionType.NullPost);
            Permissions.AccessCheck(thread.Forum, Permission.Reply, user, thread);
            // The thread's section replaces any SectionID the caller set.
            post.SectionID = thread.SectionID;
            // A reply with no parent hangs under the root post, whose id the thread object carries
            // as PostID.
            if (post.ParentID <= 0)
                post.ParentID = thread.PostID;
            int[] result = SqlHelper.QueryOne(
                "INSERT INTO forum_posts (thread_id, parent_id, " + PostColumns + ") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9) RETURNING post_id",
                r => new int[] { r.GetInt("post_id") }, PostValues(post, post.ThreadID, post.ParentID));
            post.PostID = result[0];
            post.PostDate = DateTime.Now;
            PostAttachments.BindTemporaryAttachments(post.SectionID, user.UserID, post.PostID);
            return post;
        }

        /// <summary>
        /// 修改帖子的标题与内容；修改者在该版块的临时附件保存到帖子
        /// </summary>
        public static void UpdatePost(ForumPost post)
        {
            SqlHelper.Execute("UPDATE forum_posts SET subject = @p1, body = @p2, post_type = @p3 WHERE post_id = @p0",
                post.PostID, post.Subject ?? string.Empty, post.Body ?? string.Empty, (int)post.PostType);
            User user = SBContext.Current.User;
            // Attachments are bound for the current request's user, not the post author, and
            // binding is skipped for anonymous users.
            if (!user.IsAnonymous)
                PostAttachments.BindTemporaryAttachments(post.SectionID, user.UserID, post.PostID);
        }

        /// <summary>
        /// 修改主题：主题帖与主题的状态、置顶、锁定
        /// </summary>
        public static void UpdateThread(ForumThread thread)
        {
            // Saves the root post's subject, body and type first, then the thread flags; the
            // sticky date is nulled when the thread is not sticky.
            UpdatePost(thread);
            SqlHelper.Execute("UPDATE forum_threads SET status = @p1, is_sticky = @p2, sticky_date = @p3, is_locked = @p4 WHERE thread_id = @p0",
                thread.ThreadID, (int)thread.Status, thread.IsSticky, thread.IsSticky ? (object)thread.StickyDate : null, thread.IsLocked);
        }

        static object[] Concat(this object[] first, params object[] second)
        {
            object[] all = new object[first.Length + second.Length];
            first.CopyTo(all, 0);
            second.CopyTo(all, first.Length);
            return all;
        }
    }
}
