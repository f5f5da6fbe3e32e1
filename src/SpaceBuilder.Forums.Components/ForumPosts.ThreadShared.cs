using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Components
{
    // [thread] 与 [club]、[posting] 都要用到的成员；合并时只留一份
    public static partial class ForumPosts
    {
        /// <summary>
        /// 取主题，不存在时为 null
        /// </summary>
        public static ForumThread GetThread(int threadID, bool cacheable)
        {
            return GetThread(threadID);
        }

        /// <summary>
        /// 删除帖子；删除主题帖即删除整个主题（连同回复与评分）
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

    public static partial class Forums
    {
        /// <summary>
        /// 帖子所在的论坛，帖子不存在时为 null
        /// </summary>
        public static Forum GetForumByPostID(int postID)
        {
            object sectionID = SqlHelper.Scalar("SELECT section_id FROM forum_posts WHERE post_id = @p0", postID);
            return sectionID == null ? null : GetForum(System.Convert.ToInt32(sectionID));
        }
    }
}
