/*
 * Deletes by post id. A root post, whose ParentID equals ForumPost.BaseID, removes its whole
 * thread row; any other post removes only its own row; an unknown id does nothing.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Components
{
    public static partial class ForumPosts
    {
        /// <summary>
        /// 删除帖子；删除主题帖即删除整个主题
        /// </summary>
        public static void DeletePost(int postID)
        {
            ForumPost post = GetPost(postID);
            if (post == null)
                return;
            if (post.ParentID == ForumPost.BaseID)
                SqlHelper.Execute("DELETE FROM forum_threads WHERE thread_id = @p0", post.ThreadID);
            else
                SqlHelper.Execute("DELETE FROM forum_posts WHERE post_id = @p0", postID);
        }
    }
}
