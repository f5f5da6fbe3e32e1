/*
 * Checks, on initialization, that the current user may manage the current club, and otherwise
 * hands off to the access-denied handling.
 */
using System;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 俱乐部管理页的控件：只有俱乐部的圈主、管理员与站点管理员可以进入；未登录的用户转到登录页
    /// </summary>
    public abstract class ClubAdminControl : ClubDomainThemedControl
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // This runs after base.OnInit. The user is evaluated before CurrentClub, and
            // CurrentClub throws if the club from the query string does not exist.
            if (!ClubMembers.IsClubAdministrator(SBContext.Current.User, CurrentClub.ClubID))
                PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied, "只有俱乐部的圈主和管理员可以管理俱乐部");
        }
    }
}
