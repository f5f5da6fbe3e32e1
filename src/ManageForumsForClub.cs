/*
 * Lists a club's normal forums for the club administrator and handles editing and deleting them.
 * OnInit picks the default skin, AttachChildControls finds the skin's controls and hooks the
 * repeater's events, and OnLoad binds the list only on the first request. BindData queries the
 * club's forums as a tree in display order, and ForumRepeater_ItemDataBound fills each row with an
 * indent, counts, dates, flag icons and command buttons. On postback ForumRepeater_ItemCommand
 * receives Edit or Delete with the forum's SectionID. Delete first confirms through
 * IsForumOfCurrentClub that the ID belongs to this club, then deletes and redirects back to the
 * management page.
 */
using System;
using System.Collections.Generic;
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
using SpaceBuilder.Utils;
using MiroVel.Web.UI;
using MiroVel.Utils;
using System.Web;
using SpaceBuilder.Configuration;
using MiroVel.Framework;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 圈子论坛管理控件
    /// </summary>
    public class ManageForumsForClub : ClubAdminControl
    {
        SBContext wlContext;
        Literal pageTitle;
        Repeater forumRepeater;
        HyperLink createButton;

        protected override void  OnInit(EventArgs e)
        {
            // The default skin is used only when the hosting page has not set SkinName before
            // init.
            if (SkinName == null)
                SkinName = "Admin/Skin-ManageForumsForClub.ascx";
            wlContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // AttachChildControls must have run before binding, so that forumRepeater and
            // createButton are set and the repeater's event handlers are attached.
            EnsureChildControls();

            // The list is bound only on the first request. On postback the repeater rebuilds its
            // items from view state, so ItemCommand still receives the CommandArgument values that
            // were set when the rows were bound.
            if (!Page.IsPostBack)
            {
                DataBind();
            }
        }

        /// <summary>
        /// Calls the base DataBind and then BindData, so anything that calls DataBind on this
        /// control also reloads the forum list.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            BindData();
        }

        protected override void AttachChildControls()
        {
            pageTitle = this.FindControl("PageTitle") as Literal;
            createButton = this.FindControl("CreateButton") as HyperLink;

            forumRepeater = this.FindControl("ForumRepeater") as Repeater;
            // These handlers are attached on every request, postbacks included; ItemCommand
            // depends on them to receive the Edit and Delete commands.
            forumRepeater.ItemDataBound += new RepeaterItemEventHandler(ForumRepeater_ItemDataBound);
            forumRepeater.ItemCommand += new RepeaterCommandEventHandler(ForumRepeater_ItemCommand);
        }

        private void BindData()
        {
            string title = "管理论坛";
            // The same title goes to the page through SetPageTitle and to the optional PageTitle
            // literal in the skin.
            SetPageTitle(title);
            if (this.pageTitle != null)
                this.pageTitle.Text = title;

            // The create link passes -1 where the Edit command passes a real SectionID.
            createButton.NavigateUrl = ForumUrls.Instance().ClubForumEdit(CurrentClub.DomainName, -1);

            // Asks for normal forums of this club, active and inactive alike (ActiveStatus.All),
            // organized as a tree and sorted by display order. IsForumOfCurrentClub builds the
            // same query, so the delete check sees the same set of forums as this list.
            ForumQuery forumQuery = new ForumQuery();
            forumQuery.ForumType = ForumType.NormalForum;
            forumQuery.ClubID = CurrentClub.ClubID;
            forumQuery.ActiveStatus = ActiveStatus.All;
            forumQuery.OrganizeOption = ForumsOrganizeOption.OrganizeByTree;
            forumQuery.SortBy = SortSectionsBy.DisplayOrder;

            IList<Forum> rootForums = SpaceBuilder.Forums.Components.Forums.GetForumsByClubID(forumQuery);

            forumRepeater.DataSource = rootForums;
            forumRepeater.DataBind();
        }

        private void ForumRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry a Forum in DataItem; header, footer and separator items are
            // skipped.
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Forum forum = e.Item.DataItem as Forum;
                if (forum != null)
                {
                    Literal SortOrder = e.Item.FindControl("SortOrder") as Literal;
                    if (SortOrder != null)
                        SortOrder.Text = forum.SortOrder.ToString();

                    Literal Prefix = e.Item.FindControl("Prefix") as Literal;
                    if (Prefix != null)
                    {
                        // Indents the row by the forum's Depth, as built by PrefixForDepth.
                        Prefix.Text = PrefixForDepth(forum.Depth);
                    }

                    HyperLink SectionName = e.Item.FindControl("SectionName") as HyperLink;
                    if (SectionName != null)
                    {
                        // The visible name is shortened with StringUtils.Trim to 30, the tooltip
                        // keeps the full name, and the link opens the forum in a new window.
                        SectionName.Text = StringUtils.Trim(forum.SectionName, 30);
                        SectionName.ToolTip = forum.SectionName;
                        SectionName.NavigateUrl = ForumUrls.Instance().ClubChannelShowForum(CurrentClub.DomainName, forum.SectionID);
                        SectionName.Attributes["target"] = "_blank";

                    }

                    Literal ForumType = e.Item.FindControl("ForumType") as Literal;
                    if (ForumType != null)
                        ForumType.Text = ValueHelper.SafeWordValue(Wordbook.Instance().ForumTypes, (int)forum.ForumType, string.Empty);

                    Literal TotalThreads = e.Item.FindControl("TotalThreads") as Literal;
                    if (TotalThreads != null)
                        TotalThreads.Text = forum.TotalThreads.ToString();

                    Literal TotalPosts = e.Item.FindControl("TotalPosts") as Literal;
                    if (TotalPosts != null)
                        TotalPosts.Text = forum.TotalPosts.ToString();

                    Literal MostRecentPostDate = e.Item.FindControl("MostRecentPostDate") as Literal;
                    if (MostRecentPostDate != null)
                        MostRecentPostDate.Text = Formatter.FormatDate(forum.MostRecentPostDate);

                    // Unlike the other controls in this row, the IsSearchable and IsActive images
                    // are used without a null check, so every item template is expected to contain
                    // them.
                    Image IsSearchable = e.Item.FindControl("IsSearchable") as Image;
                    if (forum.IsSearchable)
                    {
                        IsSearchable.ImageUrl = "~/Utility/Icons/icon_true.gif";
                        IsSearchable.ToolTip = "允许搜索";
                    }
                    else
                    {
                        IsSearchable.ImageUrl = "~/Utility/Icons/icon_false.gif";
                        IsSearchable.ToolTip = "不允许搜索";
                    }

                    Image IsActive = e.Item.FindControl("IsActive") as Image;
                    if (forum.IsActive)
                    {
                        IsActive.ImageUrl = "~/Utility/Icons/icon_true.gif";
                        IsActive.ToolTip = "此版块已激活";
                    }
                    else
                    {
                        IsActive.ImageUrl = "~/Utility/Icons/icon_false.gif";
                        IsActive.ToolTip = "此版块未激活";
                    }

                    Literal CreateDate = e.Item.FindControl("CreateDate") as Literal;
                    if (CreateDate != null)
                        CreateDate.Text = Formatter.FormatDate(forum.CreateDate);

                    ImageButton EditButton = e.Item.FindControl("EditButton") as ImageButton;
                    if (EditButton != null)
                    {
                        EditButton.ToolTip = "编辑该版块";
                        // The SectionID stored here is parsed back with int.Parse in
                        // ForumRepeater_ItemCommand.
                        EditButton.CommandArgument = forum.SectionID.ToString();
                        EditButton.ImageUrl = "~/Utility/Icons/icon_edit.gif";
                    }

                    ImageButton DeleteButton = e.Item.FindControl("DeleteButton") as ImageButton;
                    if (DeleteButton != null)
                    {
                        DeleteButton.ToolTip = "删除该版块";
                        DeleteButton.CommandArgument = forum.SectionID.ToString();
                        DeleteButton.ImageUrl = "~/Utility/Icons/icon_delete2.gif";
                        // If the user cancels the browser confirm, the handler returns false, so
                        // no postback and no Delete command happen.
                        DeleteButton.Attributes["onclick"] = "if(!confirm('确认要删除此模块吗？')){return false;}";
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same club forum query again and scans it for the ID, returning false when the
        /// list is null or has no match. For example, if the club's list holds sections 3 and 7, a
        /// sectionID of 9 gives false.
        /// </summary>
        private bool IsForumOfCurrentClub(int sectionID)
        {
            ForumQuery forumQuery = new ForumQuery();
            forumQuery.ForumType = ForumType.NormalForum;
            forumQuery.ClubID = CurrentClub.ClubID;
            forumQuery.ActiveStatus = ActiveStatus.All;
            forumQuery.OrganizeOption = ForumsOrganizeOption.OrganizeByTree;
            forumQuery.SortBy = SortSectionsBy.DisplayOrder;

            IList<Forum> clubForums = SpaceBuilder.Forums.Components.Forums.GetForumsByClubID(forumQuery);
            if (clubForums == null)
                return false;

            foreach (Forum clubForum in clubForums)
            {
                if (clubForum != null && clubForum.SectionID == sectionID)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the two full-width spaces once per level of depth. Depth 2 gives four full-width
        /// spaces, and a depth of 0 or below gives an empty string.
        /// </summary>
        private string PrefixForDepth(int depth)
        {
            string result = string.Empty;

            for (int i = 0; i < depth; i++)
            {
                result += "　　";
            }

            return result;
        }

        private void ForumRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // The command names come from the buttons in the skin; any other name falls through to
            // default and is ignored.
            switch (e.CommandName)
            {
                case "Edit":
                    {
                        // Passing true as endResponse ends the response at the redirect, so the
                        // rest of the page is not processed.
                        Page.Response.Redirect(ForumUrls.Instance().ClubForumEdit(CurrentClub.DomainName, int.Parse(e.CommandArgument.ToString())), true);

                        break;
                    }
                case "Delete":
                    {
                        // 刪除一個版塊
                        int sectionID = int.Parse(e.CommandArgument.ToString());
                        // A command whose ID does not belong to this club's forums deletes nothing
                        // and causes no redirect, so the page simply renders again.
                        if (!IsForumOfCurrentClub(sectionID))
                            break;

                        Forum forum =  SpaceBuilder.Forums.Components.Forums.GetForum(sectionID);

                        SpaceBuilder.Forums.Components.Forums.Delete(forum);
                        // The redirect reloads the management page, so the list is queried again
                        // without the deleted forum.
                        Page.Response.Redirect(ForumUrls.Instance().ClubManageForums(CurrentClub.DomainName),true);
                        
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
