/*
 * Lets a user with forum management rights move one thread to another forum section, then
 * redirects away. OnInit loads the thread named by the context's ThreadID and checks ManageForum
 * on its section. OnLoad fills the preview and the section drop-down on the first request.
 * MoveButton_Click reloads the thread and moves it only when a different section is chosen. Both
 * buttons redirect either to a ReturnUrl that IsLocalUrl accepts or to a club or thread page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MiroVel.Utils;
using MiroVel.Data.Utils;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Users.Components;
using SpaceBuilder.Users;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Forums.Configuration;

namespace SpaceBuilder.Forums.Controls
{
    public class MoveThread : TemplatedWebControl
    {
        /// <summary>
        /// Loaded in OnInit on every request so the button handlers can use it. MoveButton_Click
        /// reloads it before moving.
        /// </summary>
        ForumThread threadToMoved;
        private SBContext wlContext = SBContext.Current;
        Literal movedBy;
        Literal oldSectionName;
        Literal previewSubject;
        Literal previewBody;
        CustomValidator customValidatorForToSectionID;
        Button moveButton;
        Button cancelButton;
        ForumSectionDropDownList forumSections;
        /// <summary>
        /// Defaults to true and selects the club-style redirects after a move or cancel. IsInClub
        /// can change it.
        /// </summary>
        bool isInClub = true;

        protected override void OnInit(EventArgs e)
		{
			if (this.SkinName == null)
                this.SkinName = "Forums/Skin-MoveThread.ascx";
			
			// The permission check below runs on every request, postbacks included, before any
			// button handler can move the thread.
			threadToMoved = ForumPosts.GetThread(wlContext.ThreadID);

			//用于权限判断
			Posts.Permissions.Permissions.AccessCheck(threadToMoved.Section, Permission.ManageForum, SBContext.Current.User);
		}
        protected override void AttachChildControls()
        {
            movedBy = FindControl("MovedBy") as Literal;
            oldSectionName = FindControl("OldSectionName") as Literal;
            forumSections = FindControl("ForumSections") as ForumSectionDropDownList;
            previewSubject = FindControl("PreviewSubject") as Literal;
            previewBody = FindControl("PreviewBody") as Literal;
            customValidatorForToSectionID = FindControl("CustomValidatorForToSectionID") as CustomValidator;
            moveButton = FindControl("MoveButton") as Button;
            if (null != moveButton)
            {
                moveButton.Click += new EventHandler(MoveButton_Click);
                moveButton.Text = "移动";
            }
            cancelButton = FindControl("CancelButton") as Button;
            if (null != cancelButton)
            {
                cancelButton.Click += new EventHandler(CancelButton_Click);
                cancelButton.Text = "取消";
            }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();
            if (!Page.IsPostBack)
            {
                movedBy.Text = wlContext.User.DisplayName;

                oldSectionName.Text = threadToMoved.Forum.SectionName;

                previewSubject.Text = HttpUtility.HtmlEncode(threadToMoved.Subject);

                // The body preview is cut to 500 characters, while the subject above is
                // HTML-encoded.
                previewBody.Text = StringUtils.Trim(threadToMoved.Body, 500);

                forumSections.Visible = true;
                // The drop-down is limited to sections of the thread's club and preselects the
                // current section, so leaving it unchanged means no move.
                forumSections.ForumGroupID = threadToMoved.ClubID;
                forumSections.SelectedItemValue = Convert.ToString(threadToMoved.SectionID);
            }
        }
        void MoveButton_Click(object sender, EventArgs e)
        {
            threadToMoved = ForumPosts.GetThread(wlContext.ThreadID);

            // Choosing the current section does nothing: there is no move and no redirect, so the
            // page is simply shown again.
            if (int.Parse(forumSections.SelectedValue) != threadToMoved.SectionID)
            {
                int toSectionID = int.Parse(forumSections.SelectedValue);

                //执行移动
                ForumPosts.MoveThread(wlContext.ThreadID, toSectionID);

                // threadToMoved still holds the section ID read before the move, and the club
                // fallback redirect uses that ID.
                if (isInClub)
                {
                    // A ReturnUrl is followed only if IsLocalUrl accepts it. Otherwise the club is
                    // looked up and its forum page is used; if no club is found, no redirect
                    // happens.
                    if (!ValueHelper.IsNullOrEmpty(wlContext.ReturnUrl) && IsLocalUrl(wlContext.ReturnUrl))
                        wlContext.Context.Response.Redirect(wlContext.ReturnUrl, true);
                    else
                    {
                        Club club = Clubs.Components.Clubs.GetClub(threadToMoved.ClubID, true);
                        if (club != null)
                            wlContext.Context.Response.Redirect(ForumUrls.Instance().ClubChannelShowForum(club.DomainName, threadToMoved.SectionID), true);
                    }
                }
                else
                {
                    this.Context.Response.Redirect(ForumUrls.Instance().ShowThread(threadToMoved.ThreadID));
                }
            }
        }
        void CancelButton_Click(object sender, EventArgs e)
        {
            // Clears buffered output before redirecting. Without club mode and a local ReturnUrl,
            // it returns to the thread page.
            wlContext.Context.Response.Clear();
            if(isInClub && IsLocalUrl(wlContext.ReturnUrl))
                wlContext.Context.Response.Redirect(wlContext.ReturnUrl, true);
            else
                this.Context.Response.Redirect(ForumUrls.Instance().ShowThread(threadToMoved.ThreadID));
        }

        /// <summary>
        /// A relative URL passes unless it starts with two slashes, a slash and a backslash, or a
        /// backslash, since these can resolve to another host. An absolute URL passes only with
        /// http or https and the current request's host, compared without case. For example,
        /// /forums/2 passes and //x fails.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Relative, out uri))
                return !url.StartsWith("//") && !url.StartsWith("/\\") && !url.StartsWith("\\");
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
                return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    && string.Equals(uri.Host, wlContext.Context.Request.Url.Host, StringComparison.OrdinalIgnoreCase);
            return false;
        }

        public bool IsInClub
        {
            get { return isInClub; }
            set { isInClub = value; }
        }
    }
}
