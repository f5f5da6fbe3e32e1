/*
 * Turns a ForumThreadQuery into one parametrised query over the thread view joined with forums.
 * Each condition that is set adds a WHERE clause, and its value goes through the arg helper. The
 * ordered result, capped by MaxRecords if given, is wrapped in an outer query that takes one page
 * and sorts again. Unless paging is ignored, the same inner query is also counted to get the
 * total.
 */
using System.Collections.Generic;
using MiroVel.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    public static partial class ForumPosts
    {
        /// <summary>
        /// 按条件分页取主题；在一个论坛中置顶的主题在前
        /// </summary>
        public static PagingDataSet<ForumThread> GetThreads(ForumThreadQuery query)
        {
            List<object> args = new List<object>();
            List<string> where = new List<string>();
            // Stores a value and returns its placeholder by position. With ForumID 3 and ClubID 7
            // these become @p0 and @p1, and values added later, such as the page size, take the
            // next numbers.
            System.Func<object, string> arg = value => { args.Add(value); return "@p" + (args.Count - 1); };

            if (query.ForumID > 0)
                where.Add("t.section_id = " + arg(query.ForumID));
            if (query.ClubID > 0)
                where.Add("t.club_id = " + arg(query.ClubID));
            if (query.ForumType != ForumType.All)
                where.Add("f.forum_type = " + arg((int)query.ForumType));
            if (query.DisplayLocation != ForumDisplayLocation.All)
                where.Add("f.display_location = " + arg((int)query.DisplayLocation));
            if (query.IsEssential)
                where.Add("t.is_essential");
            // NotReply is matched on the reply count rather than the status column, and None adds
            // no status filter.
            if (query.Status == ThreadStatus.NotReply)
                where.Add("t.reply_count = 0");
            else if (query.Status != ThreadStatus.None)
                where.Add("t.status = " + arg((int)query.Status));
            // UserID applies only with the Author or Participants filter. Participants means the
            // user wrote at least one non-root post in the thread.
            if (query.UserID > 0 && query.UserFilter == ThreadUsersFilter.Author)
                where.Add("t.user_id = " + arg(query.UserID));
            else if (query.UserID > 0 && query.UserFilter == ThreadUsersFilter.Participants)
                where.Add("EXISTS (SELECT 1 FROM forum_posts r WHERE r.thread_id = t.thread_id AND r.parent_id <> 0 AND r.user_id = " + arg(query.UserID) + ")");
            if (query.PublicShow)
                where.Add("t.is_approved AND f.is_active");

            string order;
            switch (query.SortBy)
            {
                case SortThreadsBy.PostDate: order = "t.post_date"; break;
                case SortThreadsBy.HitTimes: order = "t.hit_times"; break;
                case SortThreadsBy.ReplyCount: order = "t.reply_count"; break;
                case SortThreadsBy.VoteCount: order = "t.vote_count"; break;
                case SortThreadsBy.ThreadID: order = "t.thread_id"; break;
                case SortThreadsBy.Subject: order = "t.subject"; break;
                default: order = "t.last_replied_date"; break;
            }
            // Any value other than Ascending sorts descending, and thread_id in the same direction
            // breaks ties so pages do not shift.
            string direction = query.SortOrder == SortOrder.Ascending ? " ASC" : " DESC";
            order = order + direction + ", t.thread_id" + direction;
            // Only within one forum do threads with a sticky date still in the future come first;
            // once that date passes, the thread falls back into the normal order.
            if (query.ForumID > 0)
                order = "(t.is_sticky AND t.sticky_date > now()) DESC, " + order;

            string from = "FROM v_forum_threads t JOIN forums f ON f.section_id = t.section_id"
                + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : string.Empty);
            // MaxRecords caps the ranked set before paging. With 50 records and 20 per page, page
            // index 2 starts at offset 40 and returns 10 threads. The outer query sorts again
            // because a subquery's order is not guaranteed to carry through.
            string ranked = "SELECT t.* " + from + " ORDER BY " + order + (query.MaxRecords > 0 ? " LIMIT " + arg(query.MaxRecords) : string.Empty);

            int pageSize = query.PageSize > 0 ? query.PageSize : 20;
            int pageIndex = query.IgnorePaging ? 0 : query.PageIndex;
            string sql = "SELECT * FROM (" + ranked + ") t ORDER BY " + order + " LIMIT " + arg(pageSize) + " OFFSET " + arg(pageIndex * pageSize);
            List<ForumThread> threads = SqlHelper.Query(sql, r => new ForumThread(r), args.ToArray());

            int total = threads.Count;
            // With IgnorePaging only page 0 is read, and the total is just the number of rows
            // returned.
            if (!query.IgnorePaging)
                total = System.Convert.ToInt32(SqlHelper.Scalar("SELECT count(*) FROM (" + ranked + ") t", args.ToArray()));
            return new PagingDataSet<ForumThread>(threads, total);
        }
    }
}
