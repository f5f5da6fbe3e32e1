/*
 * Reads clubs from the database by id or domain name, and lists the clubs that act as forum
 * groups. Each method runs one query on its own connection and returns null, or an empty list,
 * when nothing matches.
 */
using System.Collections.Generic;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 俱乐部的读取
    /// </summary>
    public static class Clubs
    {
        /// <summary>
        /// 取俱乐部，不存在时为 null
        /// </summary>
        public static Club GetClub(int clubID)
        {
            return SqlHelper.QueryOne("SELECT * FROM clubs WHERE club_id = @p0", r => new Club(r), clubID);
        }

        /// <summary>
        /// 取俱乐部，不存在时为 null；cacheable 不影响结果
        /// </summary>
        public static Club GetClub(int clubID, bool cacheable)
        {
            return GetClub(clubID);
        }

        public static Club GetClub(string domainName)
        {
            return SqlHelper.QueryOne("SELECT * FROM clubs WHERE domain_name = @p0", r => new Club(r), domainName);
        }

        /// <summary>
        /// 论坛组；onlyPublic 为 true 时只取公开与半公开的俱乐部
        /// </summary>
        public static IList<Club> GetForumGroups(bool onlyPublic)
        {
            // When onlyPublic is false, "NOT @p0" is true and every forum group is returned.
            // Official groups come first, then bound groups, each group in club_id order.
            return SqlHelper.Query("SELECT * FROM clubs WHERE forum_group_option <> 0 AND (NOT @p0 OR secrecy IN (0, 1)) ORDER BY forum_group_option DESC, club_id",
                r => new Club(r), onlyPublic);
        }

        /// <summary>
        /// 论坛组；onlyWithForums 为 true 时只取已有论坛的俱乐部
        /// </summary>
        public static IList<Club> GetForumGroups(bool onlyPublic, bool onlyWithForums)
        {
            // This adds a second switch: with onlyWithForums true, only clubs that have at least
            // one row in forums are kept, and the order is the same as in the one-argument
            // overload.
            return SqlHelper.Query("SELECT * FROM clubs c WHERE forum_group_option <> 0 AND (NOT @p0 OR secrecy IN (0, 1)) AND (NOT @p1 OR EXISTS (SELECT 1 FROM forums f WHERE f.club_id = c.club_id)) ORDER BY forum_group_option DESC, club_id",
                r => new Club(r), onlyPublic, onlyWithForums);
        }
    }
}
