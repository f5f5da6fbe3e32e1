/*
 * Renders the author's forum signature for one post as a Literal, keeping only the post ID in view
 * state and reloading the post from ForumPosts when the cached field is empty, as after a
 * postback.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Controls
{
    public class PostSignature : Literal
    {
        private SBContext sbContext = SBContext.Current;

        private ForumPost post = null;

        /// <summary>
        /// Writes nothing when no post is set or stored. The signature replaces Text only for
        /// normal-type forums when site settings allow signatures; otherwise whatever Text already
        /// holds is rendered.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (Post == null)
                return;

            // member signatures
            if (Post.Forum.ForumType == ForumType.NormalForum && SiteSettingsManager.GetSiteSettings().AllowUserSignatures)
            {
                this.Text = Globals.FormatSignature(Post.User.SignatureForForum);
            }

            base.Render(writer);
        }

        public ForumPost Post
        {
            get
            {
                if (post == null)
                {
                    // The setter stores the ID as an int, so this cast holds for values this
                    // control wrote.
                    object postId = ViewState["PostID"];
                    if (postId != null)
                    {
                        post = ForumPosts.GetPost((int)postId);
                    }
                }
                return post;
            }
            set
            {
                post = value;
                if (post != null)
                {
                    ViewState["PostID"] = post.PostID;
                }
                else
                {
                    ViewState.Remove("PostID");
                }
            }
        }
    }
}
