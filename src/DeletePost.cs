/*
 * Shows a confirmation page for deleting one forum post and carries out the deletion. OnInit loads
 * the post named by the context's PostID. For anyone but the post's author, it also runs the
 * delete-any-post permission check. AttachChildControls fills the preview and wires the two
 * buttons. Both button handlers then redirect: to the return URL when IsLocalUrl accepts it,
 * otherwise to the post's forum.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Clubs.Controls;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Controls
{
    public class DeletePost : ClubDomainThemedControl
    {
        private SBContext wlContext = SBContext.Current;

        private ForumPost postToDelete;

        private Button deleteButton;
        private Button cancelButton;


        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Forums/Skin-DeletePost.ascx";

            // A missing return URL is raised as an error before the post is even loaded.
            if (wlContext.ReturnUrl == null)
                throw new SpaceBuilder.Components.SBException(SBExceptionType.UnknowError);

            postToDelete = ForumPosts.GetPost(wlContext.PostID);

            // Authors may delete their own posts; anyone else needs DeleteAnyPost on the post's
            // section.
            if (postToDelete.UserID != wlContext.User.UserID)
                SpaceBuilder.Posts.Permissions.Permissions.AccessCheck(postToDelete.Section, Permission.DeleteAnyPost, SpaceBuilder.Components.SBContext.Current.User);
        }

        protected override void AttachChildControls()
        {
            ((Label)this.FindControl("PreviewSubject")).Text = System.Web.HttpUtility.HtmlEncode(postToDelete.Subject);
            ((Label)this.FindControl("PreviewBody")).Text = postToDelete.Body;

            ((Label)this.FindControl("DeletedBy")).Text = SpaceBuilder.Components.SBContext.Current.User.UserName;

            deleteButton = (Button)this.FindControl("DeletePost");
            if (null != deleteButton)
            {
                deleteButton.Click += new EventHandler(DeletePost_Click);
                // Client-side confirm dialog: declining returns false, which cancels the postback
                // so the server handler never runs.
                deleteButton.Attributes["onclick"] = "return confirm('确信要删除此帖吗？');";
                deleteButton.Text = "删 除";
            }

            cancelButton = (Button)this.FindControl("CancelDelete");
            if (null != cancelButton)
            {
                cancelButton.Click += new EventHandler(CancelDelete_Click);
                cancelButton.Text = "取 消";
            }
        }

        private void DeletePost_Click(object sender, EventArgs e)
        {
            // The section ID is read before the post is deleted so that the fallback redirect can
            // still reach the forum.
            ForumPost post = ForumPosts.GetPost(wlContext.PostID);
            int forumID = post.SectionID;

            ForumPosts.DeletePost(wlContext.PostID);

            if (wlContext.ReturnUrl != string.Empty && IsLocalUrl(wlContext.ReturnUrl))
                wlContext.Context.Response.Redirect(wlContext.ReturnUrl);
            else
                wlContext.Context.Response.Redirect(ForumUrls.Instance().ClubChannelShowForum(CurrentClubDomainName, forumID));
        }

        private void CancelDelete_Click(object sender, EventArgs e)
        {
            // Clears any buffered output before redirecting.
            wlContext.Context.Response.Clear();
            if (IsLocalUrl(wlContext.ReturnUrl))
                wlContext.Context.Response.Redirect(wlContext.ReturnUrl);
            else
                wlContext.Context.Response.Redirect(ForumUrls.Instance().ClubChannelShowForum(CurrentClubDomainName, postToDelete.SectionID));
        }

        /// <summary>
        /// Accepts three forms. The first is rooted paths such as "/forums/1", but not ones
        /// starting with two slashes or with a slash followed by a backslash. The second is
        /// absolute http or https URLs whose host equals the current request's host, compared
        /// without regard to case. The third is strings with no colon and no backslash, such as
        /// "post.aspx?id=1". Null or empty returns false.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;
            if (url.StartsWith("/"))
                return !url.StartsWith("//") && !url.StartsWith("/\\");
            Uri absolute;
            if (Uri.TryCreate(url, UriKind.Absolute, out absolute))
                return (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps)
                    && string.Equals(absolute.Host, wlContext.Context.Request.Url.Host, StringComparison.OrdinalIgnoreCase);
            return !url.Contains(":") && !url.Contains("\\");
        }
    }
}
