/*
 * A forum post that adds its content type and a lazily loaded link to its forum. The Forum
 * property caches the loaded forum and fetches it again whenever SectionID no longer matches, so a
 * changed section is picked up on the next read. Section exposes the same object to the base post
 * type.
 */
using System.Data;
using MiroVel.Common;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛帖子
    /// </summary>
    public class ForumPost : Post
    {
        /// <summary>
        /// 主题帖的 ParentID
        /// </summary>
        public const int BaseID = 0;

        Forum forum;

        public ForumPost() { }

        public ForumPost(IDataRecord record) : base(record)
        {
            PostType = (PostContentType)record.GetInt("post_type");
        }

        public PostContentType PostType { get; set; }

        /// <summary>
        /// 帖子所在的论坛
        /// </summary>
        public Forum Forum
        {
            get
            {
                if (forum == null || forum.SectionID != SectionID)
                    forum = Forums.GetForum(SectionID);
                return forum;
            }
        }

        public override Section Section
        {
            get { return Forum; }
        }
    }
}
