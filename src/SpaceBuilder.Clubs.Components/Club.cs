/*
 * Maps a clubs row into a Club, turning the stored integer codes into enums.
 */
using System.Data;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 俱乐部；有论坛的俱乐部即论坛组
    /// </summary>
    public class Club
    {
        public Club(IDataRecord record)
        {
            ClubID = record.GetInt("club_id");
            ClubName = record.GetString("club_name");
            DomainName = record.GetString("domain_name");
            Brief = record.GetString("brief");
            // Casting an int to an enum never fails, so stored codes outside the listed members
            // are kept as raw values.
            ForumGroupOption = (ForumGroupOption)record.GetInt("forum_group_option");
            Secrecy = (ClubSecrecyType)record.GetInt("secrecy");
        }

        public int ClubID { get; set; }

        public string ClubName { get; set; }

        public string DomainName { get; set; }

        public string Brief { get; set; }

        public ForumGroupOption ForumGroupOption { get; set; }

        public ClubSecrecyType Secrecy { get; set; }
    }

    /// <summary>
    /// 俱乐部作为论坛组的方式；0 表示不是论坛组
    /// </summary>
    public enum ForumGroupOption
    {
        /// <summary>
        /// The queries in Clubs select forum groups with forum_group_option &lt;&gt; 0 and list
        /// Official (2) before BindGroup (1).
        /// </summary>
        None = 0,
        /// <summary>俱乐部绑定的论坛组</summary>
        BindGroup = 1,
        /// <summary>官方论坛组</summary>
        Official = 2
    }

    /// <summary>
    /// 俱乐部的保密程度
    /// </summary>
    public enum ClubSecrecyType
    {
        /// <summary>
        /// Clubs.GetForumGroups treats 0 and 1 as the public codes when onlyPublic is set.
        /// </summary>
        Normal = 0,
        SemiSecrecy = 1
    }
}
