/*
 * Reads and changes single threads: a page of a thread's posts, the neighbouring approved thread
 * in the same forum, and one-column updates for the essential flag, approval and section.
 * GetPostSet's page and count queries share one filter, so the total matches the posts that paging
 * can reach.
 */
using System;
using System.Collections.Generic;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Forums.Components
{
    public static partial class ForumPosts
    {
        /// <summary>
        /// 主题的一页帖子，主题帖在前。未审核的帖子只给版主与作者本人看；主题不存在时出错
        /// </summary>
        public static PostSet GetPostSet(ForumPostSetQuery query)
        {
            ForumThread thread = GetThread(query.ThreadID);
            if (thread == null)
                throw new SBException(SBExceptionType.SBDataNotFind, "主题不存在或已被删除");

            User user = SBContext.Current.User;
            // Holders of DeleteAnyPost count as moderators and see unapproved posts. Everyone else
            // sees approved posts plus their own, and anonymous users get -1, which matches no
            // author.
            bool moderator = Permissions.ValidatePermissions(thread.Forum, Permission.DeleteAnyPost, user);
            int userID = user.IsAnonymous ? -1 : user.UserID;
            const string from = "FROM forum_posts WHERE thread_id = @p0 AND (is_approved OR @p1 OR user_id = @p2)";

            string direction = query.SortOrder == SortOrder.Descending ? " DESC" : " ASC";
            int pageSize = query.PageSize > 0 ? query.PageSize : 10;
            // Sorting true before false under DESC puts the root post in row 0, so it appears on
            // page 0 only. With 10 per page, page 0 holds the root and nine replies, and page 1
            // starts at offset 10. post_id breaks ties between equal dates so pages stay stable.
            List<ForumPost> posts = SqlHelper.Query("SELECT * " + from + " ORDER BY (parent_id = 0) DESC, post_date" + direction + ", post_id" + direction + " LIMIT @p3 OFFSET @p4",
                r => new ForumPost(r), thread.ThreadID, moderator, userID, pageSize, Math.Max(0, query.PageIndex) * pageSize);
            int total = Convert.ToInt32(SqlHelper.Scalar("SELECT count(*) " + from, thread.ThreadID, moderator, userID));
            return new PostSet(thread, posts, total);
        }

        /// <summary>
        /// 同一论坛中按发布时间的上一个（更早的）或下一个已审核主题，没有时为 0
        /// </summary>
        public static int GetAdjacentThreadID(int threadID, bool previous)
        {
            // Pairs the current root post c with approved root posts p in the same section and
            // compares (post_date, thread_id) row values, so threads with equal dates are ordered
            // by id. Previous takes the nearest lower pair and next the nearest higher.
            string sql = "SELECT p.thread_id FROM forum_posts p, forum_posts c WHERE c.thread_id = @p0 AND c.parent_id = 0"
                + " AND p.parent_id = 0 AND p.section_id = c.section_id AND p.is_approved AND "
                + (previous ? "(p.post_date, p.thread_id) < (c.post_date, c.thread_id) ORDER BY p.post_date DESC, p.thread_id DESC"
                            : "(p.post_date, p.thread_id) > (c.post_date, c.thread_id) ORDER BY p.post_date, p.thread_id")
                + " LIMIT 1";
            object id = SqlHelper.Scalar(sql, threadID);
            // An unknown thread id also produces no row, and so returns 0.
            return id == null ? 0 : Convert.ToInt32(id);
        }

        /// <summary>
        /// 设置或取消精华
        /// </summary>
        public static void SetEssential(int threadID, bool isEssential)
        {
            SqlHelper.Execute("UPDATE forum_threads SET is_essential = @p1 WHERE thread_id = @p0", threadID, isEssential);
        }

        /// <summary>
        /// 审核通过帖子
        /// </summary>
        public static void ApprovePost(int postID)
        {
            SqlHelper.Execute("UPDATE forum_posts SET is_approved = true WHERE post_id = @p0", postID);
        }

        /// <summary>
        /// 把主题及其全部帖子移到另一论坛；论坛不存在时出错
        /// </summary>
        public static void MoveThread(int threadID, int toSectionID)
        {
            if (Forums.GetForum(toSectionID) == null)
                throw new SBException(SBExceptionType.SBDataNotFind, "目标论坛不存在");
            // Both tables carry section_id, so one command updates both and the posts stay with
            // their thread.
            SqlHelper.Execute("UPDATE forum_threads SET section_id = @p1 WHERE thread_id = @p0; UPDATE forum_posts SET section_id = @p1 WHERE thread_id = @p0", threadID, toSectionID);
        }
    }
}
