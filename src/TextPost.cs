/*
 * A Literal that writes a forum post's body as its text during pre-render. The post is loaded when
 * first read from an ID in ViewState, which falls back to the current context's post ID when no
 * post was assigned.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 论坛帖子的文本显示控件
    /// </summary>
    public class TextPost : Literal
    {
        #region Fields

        private ForumPost _post;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the <see cref="E:PreRender"/> event.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // An ID set earlier through the Post setter, or kept from a previous request, takes
            // precedence over the context's post ID.
            if (ViewState["Post"] == null)
                ViewState["Post"] = SBContext.Current.PostID;
            // When no post is found, the method returns before setting Text or calling
            // base.OnPreRender.
            if (this.Post == null)
                return;

            Text = Post.Body;

            base.OnPreRender(e);
        }

        #endregion

        #region Post

        /// <summary>
        /// 获取对象的Post
        /// </summary>
        public ForumPost Post
        {
            get
            {
                if (_post == null)
                {
                    // Loaded through ForumPosts.GetPost once and cached in the field for later
                    // reads.
                    object id = ViewState["Post"];
                    if (id != null)
                    {
                        int postID = (int)id;
                        _post = ForumPosts.GetPost(postID);
                    }
                }

                return _post;
            }
            set
            {
                _post = value;
                if (_post != null)
                    ViewState["Post"] = _post.PostID;
                else
                    ViewState.Remove("Post");
            }
        }

        #endregion
    }
}
