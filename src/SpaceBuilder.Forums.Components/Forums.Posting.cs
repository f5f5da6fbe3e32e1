/*
 * Reads the post's section_id and loads that forum through GetForum. A null scalar, meaning no
 * such post, gives null.
 */
using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Components
{
    public static partial class Forums
    {
        /// <summary>
        /// 帖子所在的论坛，帖子不存在时为 null
        /// </summary>
        public static Forum GetForumByPostID(int postID)
        {
            object sectionID = SqlHelper.Scalar("SELECT section_id FROM forum_posts WHERE post_id = @p0", postID);
            return sectionID == null ? null : GetForum(Convert.ToInt32(sectionID));
        }
    }
}
