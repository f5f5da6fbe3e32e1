/*
 * Holds the filter, sort and layout options for listing forums. Every member is a plain settable
 * property left at its type's default, and this class applies none of them itself.
 */
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛的查询条件
    /// </summary>
    public class ForumQuery
    {
        public int ClubID { get; set; }

        public ForumType ForumType { get; set; }

        /// <summary>
        /// 只取顶级论坛
        /// </summary>
        public bool OnlyTopLevel { get; set; }

        public ActiveStatus ActiveStatus { get; set; }

        public SortSectionsBy SortBy { get; set; }

        public ForumsOrganizeOption OrganizeOption { get; set; }
    }
}
