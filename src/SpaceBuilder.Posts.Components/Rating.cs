/*
 * Records a user's score for a forum thread and reads back a thread's average score and rating
 * count. The database enforces one row per thread and user, and the insert is skipped when the
 * rater wrote the thread's root post.
 */
using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 用户对主题的评分，0（糟糕）到 5（优秀）
    /// </summary>
    public class Rating
    {
        public ApplicationType ApplicationType { get; set; }

        public int UserID { get; set; }

        public string Author { get; set; }

        public int ThreadID { get; set; }

        public int Rate { get; set; }
    }

    /// <summary>
    /// 评分：每个用户对一个主题只评一次，再评不计；作者不能评自己的主题
    /// </summary>
    public static class Ratings
    {
        /// <summary>
        /// 记下评分；用户已评过该主题或是其作者时不计，返回 false
        /// </summary>
        public static bool Rate(Rating rating)
        {
            // Users with an ID of zero or below are refused before any SQL runs.
            if (rating.UserID <= 0)
                return false;
            // Out-of-range scores are clamped: 7 becomes 5 and -2 becomes 0. The insert also adds
            // nothing, so the method returns false, when the thread has no root post (parent_id
            // 0).
            int rate = Math.Max(0, Math.Min(5, rating.Rate));
            // 作者不给自己的主题评分
            return SqlHelper.Execute("INSERT INTO ratings (thread_id, user_id, author, rate, application_type) SELECT @p0, @p1, @p2, @p3, @p4 "
                + "WHERE EXISTS (SELECT 1 FROM forum_posts p WHERE p.thread_id = @p0 AND p.parent_id = 0 AND p.user_id <> @p1) ON CONFLICT (thread_id, user_id) DO NOTHING",
                rating.ThreadID, rating.UserID, rating.Author ?? string.Empty, rate, (int)rating.ApplicationType) > 0;
        }

        /// <summary>
        /// 主题的平均分与评分人数
        /// </summary>
        public static void GetRating(int threadID, out double average, out int count)
        {
            // With no ratings, count(*) is 0 and avg is coalesced to 0, so an unrated thread gives
            // average 0 and count 0.
            object[] values = SqlHelper.QueryOne("SELECT count(*), coalesce(avg(rate), 0)::float8 FROM ratings WHERE thread_id = @p0", r => new object[] { r.GetValue(0), r.GetValue(1) }, threadID);
            count = Convert.ToInt32(values[0]);
            average = Convert.ToDouble(values[1]);
        }
    }
}
