/*
 * Manages forum rows: lists a forum's children, creates, updates and deletes forums, and orders a
 * flat list as a tree. Create and Update both run CheckName before any SQL. Create writes the
 * database-generated section_id back into the object it was given. OrganizeByTree walks the list
 * in pre-order through AddSubtree, which sets each forum's Depth as it appends it.
 * GetForumsByClubID uses it when tree organization is requested.
 */
using System.Collections.Generic;
using System.Linq;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛列表的组织方式
    /// </summary>
    public enum ForumsOrganizeOption
    {
        /// <summary>按条件平铺</summary>
        Flat = 0,
        /// <summary>全部论坛按树的先序排列，并给出层级 Depth</summary>
        OrganizeByTree = 1
    }

    public static partial class Forums
    {
        /// <summary>
        /// 论坛的子论坛，按排序号排列
        /// </summary>
        public static IList<Forum> GetChildForums(int parentID, ActiveStatus activeStatus, SortSectionsBy sortBy)
        {
            // @p1 is the ActiveStatus value, so All (0) includes inactive forums and Active (1)
            // keeps only is_active rows. Forums with equal sort_order fall back to section_id,
            // which keeps their order fixed.
            return Load(SelectForums + "WHERE parent_id = @p0 AND (@p1 = 0 OR is_active) ORDER BY sort_order, section_id", parentID, (int)activeStatus);
        }

        /// <summary>
        /// 创建论坛，设置其 SectionID；名称不能为空
        /// </summary>
        public static void Create(Forum forum)
        {
            CheckName(forum);
            // The name is trimmed before it is stored, and a null Description is stored as an
            // empty string. RETURNING section_id hands back the generated key, which is converted
            // and set on the forum.
            forum.SectionID = System.Convert.ToInt32(SqlHelper.Scalar(
                "INSERT INTO forums (club_id, parent_id, section_name, description, forum_type, display_location, sort_order, is_searchable, is_active, enable_anonymous_posting, enable_thread_status) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10) RETURNING section_id",
                forum.ClubID, forum.ParentID, forum.SectionName.Trim(), forum.Description ?? string.Empty, (int)forum.ForumType, (int)forum.DisplayLocation,
                forum.SortOrder, forum.IsSearchable, forum.IsActive, forum.EnableAnonymousPosting, forum.EnableThreadStatus));
        }

        /// <summary>
        /// 保存论坛的名称、说明与各项设置（所属俱乐部与上级论坛不变）
        /// </summary>
        public static void Update(Forum forum)
        {
            CheckName(forum);
            // Parameters match by position: @p0 is the SectionID and is used only in the WHERE
            // clause, and the trimmed name is @p1.
            SqlHelper.Execute("UPDATE forums SET section_name = @p1, description = @p2, forum_type = @p3, display_location = @p4, sort_order = @p5, is_searchable = @p6, "
                + "is_active = @p7, enable_anonymous_posting = @p8, enable_thread_status = @p9 WHERE section_id = @p0",
                forum.SectionID, forum.SectionName.Trim(), forum.Description ?? string.Empty, (int)forum.ForumType, (int)forum.DisplayLocation, forum.SortOrder,
                forum.IsSearchable, forum.IsActive, forum.EnableAnonymousPosting, forum.EnableThreadStatus);
        }

        /// <summary>
        /// 删除论坛及其主题、帖子与评分；子论坛移到其上级论坛下
        /// </summary>
        public static void Delete(Forum forum)
        {
            if (forum == null)
                return;
            // The re-parent statement runs before the delete in the same command, so children move
            // up one level. For example, deleting forum 5, whose parent is 2, puts forum 5's
            // children under forum 2.
            SqlHelper.Execute("UPDATE forums SET parent_id = @p1 WHERE parent_id = @p0; DELETE FROM forums WHERE section_id = @p0", forum.SectionID, forum.ParentID);
        }

        static void CheckName(Forum forum)
        {
            if (MiroVel.Utils.ValueHelper.IsNullOrEmpty(forum.SectionName))
                throw new SBException(SBExceptionType.UnknowError, "论坛名称不能为空");
        }

        /// <summary>
        /// 按树的先序排列，给出层级；上级不在列表中的论坛作为顶级
        /// </summary>
        static List<Forum> OrganizeByTree(List<Forum> forums)
        {
            List<Forum> result = new List<Forum>();
            HashSet<int> ids = new HashSet<int>(forums.Select(f => f.SectionID));
            // A forum counts as a root when its ParentID is 0 or less, or when its parent is not
            // in the list (for example, filtered out as inactive). Roots keep their input order.
            foreach (Forum root in forums.Where(f => f.ParentID <= 0 || !ids.Contains(f.ParentID)))
                AddSubtree(root, 0, forums, result);
            return result;
        }

        static void AddSubtree(Forum forum, int depth, List<Forum> forums, List<Forum> result)
        {
            // Skips a forum that is already placed, so no forum is listed or descended into twice.
            if (result.Contains(forum))
                return;
            // Depth is set on the shared Forum object, so the input list's objects are changed
            // too. A root gets 0, its child 1 and its grandchild 2.
            forum.Depth = depth;
            result.Add(forum);
            foreach (Forum child in forums.Where(f => f.ParentID == forum.SectionID))
                AddSubtree(child, depth + 1, forums, result);
        }
    }
}
