/*
 * Checks in the database whether a user holds an owner or assistant role in a club.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 俱乐部成员；club_members.user_type：1 圈主，2 管理员，3 成员
    /// </summary>
    public static partial class ClubMembers
    {
        /// <summary>
        /// 用户是否是俱乐部的圈主或管理员
        /// </summary>
        public static bool IsClubAssistant(User user, int clubID)
        {
            if (user == null || user.IsAnonymous)
                return false;
            // Any matching row makes the scalar non-null; a missing row gives null, so non-members
            // and ordinary members get false.
            return SqlHelper.Scalar("SELECT 1 FROM club_members WHERE club_id = @p0 AND user_id = @p1 AND user_type IN (@p2, @p3)", clubID, user.UserID, (int)UserType.ClubOwner, (int)UserType.ClubAssistant) != null;
        }
    }
}
