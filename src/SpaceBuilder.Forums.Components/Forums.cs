/*
 * Reads forums from the v_forums view. Each public query builds its SQL on SelectForums and goes
 * through Load. Load maps rows to Forum objects, then fetches the moderators of every loaded forum
 * in one second query and attaches them. GetForumsByClubID can hand the result to OrganizeByTree.
 */
using System.Collections.Generic;
using System.Linq;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛的读取与维护
    /// </summary>
    public static partial class Forums
    {
        /// <summary>
        /// The trailing space lets a WHERE clause be appended directly.
        /// </summary>
        const string SelectForums = "SELECT * FROM v_forums ";

        /// <summary>
        /// 取论坛，不存在时为 null
        /// </summary>
        public static Forum GetForum(int forumID)
        {
            List<Forum> forums = Load(SelectForums + "WHERE section_id = @p0", forumID);
            return forums.Count > 0 ? forums[0] : null;
        }

        /// <summary>
        /// 俱乐部的论坛，按排序号排列；没有时为空列表
        /// </summary>
        public static IList<Forum> GetForumsByClubID(ForumQuery query)
        {
            string sql = SelectForums + "WHERE club_id = @p0 AND (@p1 = 0 OR forum_type = @p1) AND (NOT @p2 OR parent_id = 0) AND (@p3 = 0 OR is_active) ORDER BY sort_order, section_id";
            // With tree organization the top-level filter is passed as false, because the tree
            // needs every forum to place the children; OnlyTopLevel is then ignored. A ForumType
            // value of 0 turns off the type filter.
            List<Forum> forums = Load(sql, query.ClubID, (int)query.ForumType, query.OnlyTopLevel && query.OrganizeOption != ForumsOrganizeOption.OrganizeByTree, (int)query.ActiveStatus);
            return query.OrganizeOption == ForumsOrganizeOption.OrganizeByTree ? OrganizeByTree(forums) : forums;
        }

        static List<Forum> Load(string sql, params object[] args)
        {
            List<Forum> forums = SqlHelper.Query(sql, r => new Forum(r), args);
            if (forums.Count > 0)
            {
                // All forum IDs go into one ANY(@p0) query instead of one query per forum. A forum
                // with no moderators gets an empty list. The step is skipped when no forums were
                // read.
                int[] ids = forums.Select(f => f.SectionID).ToArray();
                List<ForumModerator> moderators = SqlHelper.Query(
                    "SELECT m.section_id, u.user_id, u.user_name, u.nick_name FROM forum_moderators m JOIN users u ON u.user_id = m.user_id WHERE m.section_id = ANY(@p0) ORDER BY u.user_id",
                    r => new ForumModerator(r), ids);
                foreach (Forum forum in forums)
                    forum.Moderators = moderators.Where(m => m.SectionID == forum.SectionID).ToList();
            }
            return forums;
        }
    }
}
