/*
 * Decides whether a user may manage a club, combining the site role with the club role.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Clubs.Components
{
    public static partial class ClubMembers
    {
        /// <summary>
        /// 用户能否管理俱乐部：站点管理员，或俱乐部的圈主、管理员
        /// </summary>
        public static bool IsClubAdministrator(User user, int clubID)
        {
            // Null or anonymous users are refused without a query, and site administrators pass
            // before any database lookup is made.
            return user != null && !user.IsAnonymous && (user.IsAdministrator || IsClubAssistant(user, clubID));
        }
    }
}
