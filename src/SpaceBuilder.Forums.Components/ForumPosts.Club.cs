using System.Web;
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Components
{
    public static partial class ForumPosts
    {
        /// <summary>
        /// 发表回复：设置参数的 PostID 与发帖时间并返回它
        /// </summary>
        public static ForumPost CreatePost(ForumPost post, User user)
        {
            if (string.IsNullOrEmpty(post.UserHostAddress) && HttpContext.Current != null)
                post.UserHostAddress = HttpContext.Current.Request.UserHostAddress ?? string.Empty;
            if (post.UserID <= 0 && user != null)
                post.UserID = user.UserID;
            ForumPost saved = SqlHelper.QueryOne(
                "INSERT INTO forum_posts (thread_id, parent_id, section_id, user_id, author, subject, body, is_approved, post_type, user_host_address) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9) RETURNING *",
                r => new ForumPost(r), post.ThreadID, post.ParentID, post.SectionID, post.UserID, post.Author ?? string.Empty,
                post.Subject ?? string.Empty, post.Body ?? string.Empty, post.IsApproved, (int)post.PostType, post.UserHostAddress);
            post.PostID = saved.PostID;
            post.PostDate = saved.PostDate;
            return post;
        }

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
