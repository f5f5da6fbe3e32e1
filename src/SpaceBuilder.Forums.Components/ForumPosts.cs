/*
 * Shared lookups for the partial ForumPosts class: a post from the posts table and a thread from
 * the thread view, each found by id, with null when no row matches. The view query's trailing
 * space lets a WHERE clause be appended directly.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛主题与帖子的读取与维护
    /// </summary>
    public static partial class ForumPosts
    {
        const string SelectThreads = "SELECT * FROM v_forum_threads ";

        /// <summary>
        /// 取帖子，不存在时为 null
        /// </summary>
        public static ForumPost GetPost(int postID)
        {
            return SqlHelper.QueryOne("SELECT * FROM forum_posts WHERE post_id = @p0", r => new ForumPost(r), postID);
        }

        /// <summary>
        /// 取主题，不存在时为 null
        /// </summary>
        public static ForumThread GetThread(int threadID)
        {
            return SqlHelper.QueryOne(SelectThreads + "WHERE thread_id = @p0", r => new ForumThread(r), threadID);
        }
    }
}
