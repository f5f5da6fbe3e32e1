/*
 * Lets a club administrator create a forum, or edit the club's own forum named by the request's forum ID.
 * AttachChildControls finds the skin's controls, BindData fills them on the first load only, and
 * PopulateForum reads them back when Save is clicked. Because binding is skipped on postback, the
 * user's edits survive to the save. Both Save and Cancel end the response with a redirect to the
 * club's forum management page.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Controls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Forums.Components;
using MiroVel.Utils;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Controls
{
    public class ForumEditorForClub : ClubAdminControl
    {
        SBContext wlContext;
        Literal pageTitle;
        StatusMessage statusMessage;
        TextBox sectionName;
        TextBox description;
        YesNoRadioButtonList isSearchable;
        YesNoRadioButtonList isActive;
        YesNoRadioButtonList isAllowAnonymousPosting;
        TextBox sortOrder;
        LinkButton saveButton;
        LinkButton cancelButton;

        /// <summary>
        /// A skin set by the page wins; otherwise the admin editor skin is used.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Admin/Skin-ForumEditorForClub.ascx";

            wlContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The skin's controls must be found before DataBind writes to them.
            EnsureChildControls();

            if (!Page.IsPostBack)
                DataBind();
        }

        /// <summary>
        /// Public DataBind also refills the form from the stored forum, so calling it on a postback
        /// would replace what the user typed.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            BindData();
        }

        /// <summary>
        /// Controls are found by ID in the skin; both buttons must exist because their Click
        /// handlers are attached here.
        /// </summary>
        protected override void AttachChildControls()
        {
            pageTitle = this.FindControl("PageTitle") as Literal;
            statusMessage = this.FindControl("StatusMessage") as StatusMessage;
            sectionName = this.FindControl("SectionName") as TextBox;
            description = this.FindControl("Description") as TextBox;
            isSearchable = this.FindControl("IsSearchable") as YesNoRadioButtonList;
            isActive = this.FindControl("IsActive") as YesNoRadioButtonList;
            sortOrder = this.FindControl("SortOrder") as TextBox;
            isAllowAnonymousPosting = this.FindControl("IsAllowAnonymousPosting") as YesNoRadioButtonList;

            saveButton = this.FindControl("SaveButton") as LinkButton;
            cancelButton = this.FindControl("CancelButton") as LinkButton;

            saveButton.Click += new EventHandler(SaveButton_Click);
            cancelButton.Click += new EventHandler(CancelButton_Click);
        }

        void BindData()
        {
            string title;

            // A positive forum ID means edit and anything else means create; SaveButton_Click
            // makes the same test.
            if (wlContext.ForumID > 0)
                title = "更新论坛";
            else
                title = "创建论坛";

            this.SetPageTitle(title);

            if (pageTitle != null)
                pageTitle.Text = title; 

            if (wlContext.ForumID > 0)
            {
                Forum forum = SpaceBuilder.Forums.Components.Forums.GetForum(wlContext.ForumID);
                if (forum.ClubID != CurrentClub.ClubID)
                    throw new SBException(SBExceptionType.AccessDenied, "您没有权限进行此操作");
                sectionName.Text = forum.SectionName;
                description.Text = forum.Description;
                isSearchable.SelectedValue = forum.IsSearchable;
                isActive.SelectedValue = forum.IsActive;
                isAllowAnonymousPosting.SelectedValue = forum.EnableAnonymousPosting;
                sortOrder.Text = forum.SortOrder.ToString();
            }
            else
            {
                // A new forum defaults to searchable, active, anonymous posting allowed and sort
                // order 0.
                isSearchable.SelectedValue = true;
                isActive.SelectedValue = true;
                isAllowAnonymousPosting.SelectedValue = true;
                sortOrder.Text = "0";
            }
        }

        void CancelButton_Click(object sender, EventArgs e)
        {
            Page.Response.Redirect(ForumUrls.Instance().ClubManageForums(CurrentClub.DomainName), true);
        }

        void SaveButton_Click(object sender, EventArgs e)
        {
            // Stops when any validator on the page has failed.
            if (!Page.IsValid)
                return;

            if (wlContext.ForumID > 0)
            {
                Forum forum = SpaceBuilder.Forums.Components.Forums.GetForum(wlContext.ForumID);
                if (forum.ClubID != CurrentClub.ClubID)
                    throw new SBException(SBExceptionType.AccessDenied, "您没有权限进行此操作");
                PopulateForum(forum);
                SpaceBuilder.Forums.Components.Forums.Update(forum);
                statusMessage.MessageType = StatusMessageType.Success;
                Page.Response.Redirect(ForumUrls.Instance().ClubManageForums(CurrentClub.DomainName), true);
            }
            else
            {
                // Only new forums get the current club's ID; an existing forum keeps the club it
                // has.
                Forum forum = new Forum();
                forum.ClubID = CurrentClub.ClubID;
                PopulateForum(forum);
                SpaceBuilder.Forums.Components.Forums.Create(forum);
                Page.Response.Redirect(ForumUrls.Instance().ClubManageForums(CurrentClub.DomainName), true);
            }
        }

        /// <summary>
        /// Shared by create and update; ForumType is always NormalForum. sortOrder.Text goes
        /// through int.Parse, so it must hold an integer string such as "3".
        /// </summary>
        void PopulateForum(Forum forum)
        {
            forum.SectionName = sectionName.Text;
            forum.Description = description.Text;
            forum.ForumType = ForumType.NormalForum;
            forum.IsSearchable = isSearchable.SelectedValue;
            forum.IsActive = isActive.SelectedValue;
            forum.SortOrder = int.Parse(sortOrder.Text);
            forum.EnableAnonymousPosting = isAllowAnonymousPosting.SelectedValue;
        }
    }
}
