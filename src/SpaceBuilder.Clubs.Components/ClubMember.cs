/*
 * Maps a club membership joined with its user into a ClubMember and looks up a club's owner. The
 * constructor needs the club_id, user_id, user_name, nick_name and user_type columns, which the
 * owner query selects explicitly.
 */
using System.Data;
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 俱乐部的成员
    /// </summary>
    public class ClubMember
    {
        public ClubMember(IDataRecord record)
        {
            ClubID = record.GetInt("club_id");
            UserID = record.GetInt("user_id");
            Username = record.GetString("user_name");
            Nickname = record.GetString("nick_name");
            // A NULL or empty nickname, read as "", falls back to the user name, so Nickname is
            // never empty unless the user name is empty too.
            if (Nickname.Length == 0)
                Nickname = Username;
            UserType = (UserType)record.GetInt("user_type");
        }

        public int ClubID { get; set; }

        public int UserID { get; set; }

        public string Username { get; set; }

        public string Nickname { get; set; }

        public UserType UserType { get; set; }
    }

    public static partial class ClubMembers
    {
        /// <summary>
        /// 俱乐部的圈主，没有时为 null
        /// </summary>
        public static ClubMember GetClubOwner(int clubID)
        {
            // If several members are owners, the ORDER BY makes the one with the lowest user id
            // win, because QueryOne keeps the first row.
            return SqlHelper.QueryOne("SELECT m.club_id, m.user_type, u.user_id, u.user_name, u.nick_name FROM club_members m JOIN users u ON u.user_id = m.user_id WHERE m.club_id = @p0 AND m.user_type = @p1 ORDER BY u.user_id",
                r => new ClubMember(r), clubID, (int)UserType.ClubOwner);
        }
    }
}
