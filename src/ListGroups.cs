/*
 * Renders the forum index page. On the first request it gives each thread-filter link in the skin
 * its label and URL, then binds the list of forum groups (clubs) to a repeater. Binding raises
 * ItemDataBound for each group. The handler then queries that group's active, top-level normal
 * forums, hides the group if there are none, and otherwise fills its heading and passes the forums
 * to a nested ForumRepeater. OnInit picks the skin, AttachChildControls finds the controls and
 * hooks the handler, and OnLoad runs the binding.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Components;

using MiroVel.Web.UI;

namespace SpaceBuilder.Forums.Controls
{
    public class ListGroups : ForumThemedControl
    {
        /// <summary>
        /// Captured when the control is constructed. OnLoad reads it only to see whether the
        /// current user is anonymous.
        /// </summary>
        SBContext sbContext = SBContext.Current;

        Repeater forumGroupRepeater;

        HyperLink allThemes;

        HyperLink elitePost;

        HyperLink mostRecentPost;

        HyperLink unResolvedThemes;

        HyperLink myParticipatedThemes;

        HyperLink hotThemes;

        protected override void OnInit(EventArgs e)
        {
            // The default skin applies only when the page has not set one, and it is assigned
            // before base.OnInit runs.
            if (SkinName == null)
                SkinName = "Skin-ListGroups.ascx";

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            // Each lookup uses an as-cast, so a control missing from the skin, or of another type,
            // leaves its field null. OnLoad null-checks each link before using it.
            allThemes = this.FindControl("AllThemes") as HyperLink;

            elitePost = this.FindControl("ElitePost") as HyperLink;

            mostRecentPost = this.FindControl("MostRecentPost") as HyperLink;

            unResolvedThemes = this.FindControl("UnResolvedThemes") as HyperLink;

            myParticipatedThemes = this.FindControl("MyParticipatedThemes") as HyperLink;

            hotThemes = this.FindControl("HotThemes") as HyperLink;

            forumGroupRepeater = this.FindControl("ForumGroupRepeater") as Repeater;
            // The handler must be attached here, before OnLoad calls DataBind, or the per-group
            // rows would never be filled.
            if (forumGroupRepeater != null)
            {
                forumGroupRepeater.ItemDataBound += new RepeaterItemEventHandler(ForumGroupRepeater_ItemDataBound);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Guarantees AttachChildControls has run, so the control fields are populated before
            // they are read below.
            EnsureChildControls();

            IList<SpaceBuilder.Clubs.Components.Club> forumGroups;

            // Links and groups are set only on the first request. On postbacks the page relies on
            // view state to restore them.
            if (!Page.IsPostBack)
            {
                if (allThemes != null)
                {
                    allThemes.Text = "全部主题";
                    allThemes.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.All);
                }

                if (elitePost != null)
                {
                    elitePost.Text = "精华主题";
                    elitePost.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.Essential);
                }

                if (mostRecentPost != null)
                {
                    mostRecentPost.Text = "最新主题";
                    mostRecentPost.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.Recent);
                }

                if (hotThemes != null)
                {
                    hotThemes.Text = "热门主题";
                    hotThemes.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.Hot);
                }

                if (myParticipatedThemes != null)
                {
                    // The participated-threads view depends on a logged-in user, so anonymous
                    // visitors do not see the link at all.
                    if (sbContext.User.IsAnonymous)
                    {
                        myParticipatedThemes.Visible = false;
                    }
                    else
                    {
                        myParticipatedThemes.Text = "我参与的主题";
                        myParticipatedThemes.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.Participated);
                    }

                }

                if (unResolvedThemes != null)
                {
                    // The unresolved filter only makes sense when thread status is enabled in the
                    // forum configuration, so otherwise the link is hidden.
                    if (!ForumConfiguration.Instance().EnableThreadStatus)
                        unResolvedThemes.Visible = false;
                    else
                    {
                        unResolvedThemes.Text = "未解决的主题";
                        unResolvedThemes.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.Unresolved);
                    }
                }

                // DataBind below raises ForumGroupRepeater_ItemDataBound once for each group in
                // this list.
                forumGroups = SpaceBuilder.Clubs.Components.Clubs.GetForumGroups(true);


                forumGroupRepeater.DataSource = forumGroups;
                forumGroupRepeater.DataBind();
            }
        }

        void ForumGroupRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry a Club in DataItem. Header, footer and separator items fall
            // through untouched.
            switch (e.Item.ItemType)
            {
                case ListItemType.Item :
                case ListItemType.AlternatingItem:
                    {
                        SpaceBuilder.Clubs.Components.Club forumGroup = e.Item.DataItem as SpaceBuilder.Clubs.Components.Club;

                        if (forumGroup != null)
                        {
                            // Restricts the query to this group's active, top-level normal forums,
                            // ordered by display order.
                            ForumQuery fq = new ForumQuery();

                            fq.ClubID = forumGroup.ClubID;
                            fq.ForumType = Components.ForumType.NormalForum;
                            fq.OnlyTopLevel = true;
                            fq.ActiveStatus = ActiveStatus.Active;
                            fq.SortBy = SortSectionsBy.DisplayOrder;

                            var forums = SpaceBuilder.Forums.Components.Forums.GetForumsByClubID(fq);

                            // A group with no qualifying forums is hidden entirely. The break
                            // leaves the switch, so the heading and nested repeater are never
                            // filled.
                            if (forums == null || forums.Count == 0)
                            {
                                e.Item.Visible = false;
                                break;
                            }

                            HyperLink clubName = e.Item.FindControl("ClubName") as HyperLink;
                            if (clubName != null)
                            {
                                clubName.Text = forumGroup.ClubName;
                                clubName.NavigateUrl = ForumUrls.Instance().ShowForumGroup(forumGroup.ClubID);

                                // Official groups take precedence over secrecy. If neither
                                // matches, for example a secrecy value other than Normal or
                                // SemiSecrecy, the skin's own CssClass stays.
                                if (forumGroup.ForumGroupOption == ForumGroupOption.Official)
                                    clubName.CssClass = "moduleHeaderTitle";
                                else if (forumGroup.Secrecy == ClubSecrecyType.Normal)
                                    clubName.CssClass = "moduleHeaderTitleClub";
                                else if(forumGroup.Secrecy == ClubSecrecyType.SemiSecrecy)
                                    clubName.CssClass = "moduleHeaderTitleClubSemi";
                            }

                            // The nested repeater reuses the list fetched above rather than
                            // querying again.
                            ForumRepeater forumRepeater = e.Item.FindControl("ForumRepeater") as ForumRepeater;
                            if (forumRepeater != null)
                            {
                                forumRepeater.Forums = forums;
                                forumRepeater.Bind();
                            }
                        }
                    } 
                     break;
            }
        }
        
    }
}
