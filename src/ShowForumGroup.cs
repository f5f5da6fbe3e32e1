/*
 * Shows a club's forum group page from the ClubID in the query string. On the first request
 * BindData loads the club and sets its name. It builds one link per thread view mode, hides the
 * participated link for anonymous users and the unresolved link when thread status is off, and
 * shows the club owner's profile link or fallback text. Finally it hands the ClubID to the
 * ForumRepeater and binds it. Every skin control except the club name and the repeater is optional
 * and checked for null.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Controls;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Providers;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Controls;
using MiroVel.Utils;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 显示同组的论坛
    /// </summary>
    public class ShowForumGroup : ForumThemedControl
    {
        /// <summary>
        /// A ForumRepeater rather than a plain Repeater; it is given a ClubID and fills itself
        /// through Bind.
        /// </summary>
        ForumRepeater forumRepeater;
        HyperLink clubName;
        HyperLink allThemes;
        HyperLink mostRecentPost;
        HyperLink elitePost;
        HyperLink unResolvedThemes;
        HyperLink myParticipatedThemes;
        HyperLink forumGroupModerators;
        HyperLink hotThemes;

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Skin-ShowForumGroup.ascx";
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            forumRepeater = this.FindControl("ForumRepeater") as ForumRepeater;
            clubName = this.FindControl("ClubName") as HyperLink;
            allThemes = this.FindControl("AllThemes") as HyperLink;
            mostRecentPost = this.FindControl("MostRecentPost") as HyperLink;
            elitePost = this.FindControl("ElitePost") as HyperLink;
            unResolvedThemes = this.FindControl("UnResolvedThemes") as HyperLink;
            hotThemes = this.FindControl("HotThemes") as HyperLink;
            myParticipatedThemes = this.FindControl("MyParticipatedThemes") as HyperLink;
            forumGroupModerators = this.FindControl("ForumGroupModerators") as HyperLink;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Ensures AttachChildControls has found the skin controls before BindData uses them.
            EnsureChildControls();

            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        private void BindData()
        {
            // A missing or non-numeric ClubID gives -1, so for 0 or below, or an unknown club,
            // nothing is bound and the links keep their skin defaults.
            int clubID = SBContext.Current.GetIntFromQueryString("ClubID", -1);
            if (clubID > 0)
            {
                Club club = SpaceBuilder.Clubs.Components.Clubs.GetClub(clubID);
                if (club != null)
                {
                    // 主题区名
                    clubName.Text = club.ClubName;

                    // 全部主题
                    if (allThemes != null)
                    {
                        allThemes.Text = "全部主题";
                        // Every link goes to the same ShowForumGroup address for this club and
                        // differs only in the ThreadViewMode.
                        allThemes.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID,ThreadViewMode.All);
                    }

                    // 精华主题
                    if (elitePost != null)
                    {
                        elitePost.Text = "精华主题";
                        elitePost.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID,ThreadViewMode.Essential);
                    }

                    // 热门主题
                    if (hotThemes != null)
                    {
                        hotThemes.Text = "热门主题";
                        hotThemes.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID, ThreadViewMode.Hot);
                    }

                    // 最新主题
                    if (mostRecentPost != null)
                    {
                        mostRecentPost.Text = "最新主题";
                        mostRecentPost.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID,ThreadViewMode.Recent);
                    }

                    // 我参与的主题
                    if (myParticipatedThemes != null)
                    {
                        // Anonymous users have no participated threads to list, so the link is
                        // hidden instead of filled in.
                        if (sbContext.User.IsAnonymous)
                        {
                            myParticipatedThemes.Visible = false;                            
                        }
                        else
                        {
                            myParticipatedThemes.Text = "我参与的主题";
                            myParticipatedThemes.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID,ThreadViewMode.Participated);
                        }
                    }

                    // 未解决的主题
                    if (unResolvedThemes != null)
                    {
                        // The unresolved view is offered only when thread status is enabled in the
                        // forum configuration.
                        if (!ForumConfiguration.Instance().EnableThreadStatus)
                            unResolvedThemes.Visible = false;
                        else
                        {
                            unResolvedThemes.Text = "未解决的主题";
                            unResolvedThemes.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID,ThreadViewMode.Unresolved);
                        }
                    }

                    // 圈子版主
                    if (forumGroupModerators != null)
                    {
                        // The moderator link shows the club owner, with the nickname shortened to
                        // 10 and the full nickname in the tooltip.
                        ClubMember clubMember = ClubMembers.GetClubOwner(clubID);
                        if (clubMember != null)
                        {
                            forumGroupModerators.Text = StringUtils.Trim(clubMember.Nickname, 10);
                            forumGroupModerators.ToolTip = clubMember.Nickname;
                            forumGroupModerators.NavigateUrl = UserUrls.Instance().UserProfile(clubMember.Username,clubMember.UserType);
                        }
                        else
                        {
                            forumGroupModerators.Text = "圈主失踪";
                        }
                    }
                    // 绑定版块
                    forumRepeater.ClubID = clubID;
                    // ClubID must be set before Bind, because it tells the repeater which club's
                    // forums to load.
                    forumRepeater.Bind();                    
                }
            }
        }

        /// <summary>
        /// Initialized when the control is constructed; BindData reads it to check whether the user
        /// is anonymous.
        /// </summary>
        SBContext sbContext = SBContext.Current;

    }
}
