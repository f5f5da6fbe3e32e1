/*
 * Adds one to a forum thread's hit count, finding the thread through its starting post.
 */
namespace SpaceBuilder.Components
{
    /// <summary>
    /// 浏览计数
    /// </summary>
    public static class Views
    {
        /// <summary>
        /// 浏览数加一；主题以其主题帖的 ID 指明。返回更新的行数
        /// </summary>
        public static int AddWebCount(ViewObject viewObject, int postID)
        {
            if (viewObject != ViewObject.Thread)
                return 0;
            // Only a post with parent_id 0 matches, so a reply's ID or an unknown ID updates
            // nothing and returns 0.
            return SqlHelper.Execute("UPDATE forum_threads SET hit_times = hit_times + 1 WHERE thread_id = (SELECT thread_id FROM forum_posts WHERE post_id = @p0 AND parent_id = 0)", postID);
        }
    }
}
