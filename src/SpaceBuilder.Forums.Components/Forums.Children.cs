using System.Collections.Generic;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    public static partial class Forums
    {
        /// <summary>
        /// 论坛的下级论坛，按排序号排列；没有时为空列表
        /// </summary>
        public static IList<Forum> GetChildForums(int parentID, ActiveStatus activeStatus, SortSectionsBy sortBy)
        {
            return Load(SelectForums + "WHERE parent_id = @p0 AND (@p1 = 0 OR is_active) ORDER BY sort_order, section_id", parentID, (int)activeStatus);
        }
    }
}
