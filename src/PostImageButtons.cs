/*
 * A placeholder that writes its own markup instead of its children: up to two image links to a
 * post author's home page and blog. They are shown only to signed-in viewers and nothing is
 * written for cloaked authors. The author is kept in ViewState as an ID and loaded once per
 * request when first read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 论坛帖子按钮控件
    /// </summary>
    public class PostImageButtons : PlaceHolder
    {
        #region Fields

        private User user;
        private SBContext wlContext = SBContext.Current;

        #region IsCloakedUser

        private bool isCloakedUser = false;

        #endregion

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the <see cref="E:PreRender"/> event.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string urlPrefix = "~/Themes/Channels/Default/Images/Forum/";
            // One HyperLink is reused for both buttons. Each block sets Target, ImageUrl,
            // NavigateUrl and ToolTip before rendering, so the blog button carries no values from
            // the home page button.
            HyperLink link = new HyperLink();

            if (IsCloakedUser)
                return;

            User postAuthor = this.User;
            User loginUser = SBContext.Current.User;

            // Web 
            if (postAuthor.WebAddress != string.Empty && !loginUser.IsAnonymous)
            {
                writer.Write(" ");

                link.Target = "_blank";
                link.ImageUrl = urlPrefix + "post_button_www.gif";
                link.NavigateUrl = User.WebAddress;
                link.ToolTip = string.Format("查看 {0} 的个人主页", postAuthor.UserName);
                link.RenderControl(writer);
            }

            // Weblog 
            if (postAuthor.Weblog != string.Empty && !loginUser.IsAnonymous)
            {
                writer.Write(" ");

                link.Target = "_blank";
                link.ImageUrl = urlPrefix + "post_button_weblog.gif";
                link.NavigateUrl = User.Weblog;
                link.ToolTip = string.Format("查看 {0} 的Blog", postAuthor.UserName);
                link.RenderControl(writer);
            }
        }

        #endregion

        #region User

        /// <summary>
        /// 获取对象的User
        /// </summary>
        public User User
        {
            get
            {
                if (user == null)
                {
                    // Only the ID is stored in ViewState; on a later request the first read loads
                    // the user through Users.GetUser and caches it in the field.
                    object id = ViewState["UserID"];
                    if (id != null)
                    {
                        user = Users.GetUser((int)id, false);
                    }
                }

                return user;
            }
            set
            {
                // Setting null removes the stored ID, so the getter returns null afterwards
                // instead of loading a user again.
                user = value;
                if (user != null)
                    ViewState["UserID"] = user.UserID;
                else
                    ViewState.Remove("UserID");
            }
        }

        #endregion

        #region IsCloakedUser

        /// <summary>
        /// 是否是匿名用户，是则不显示
        /// </summary>
        public bool IsCloakedUser
        {
            get
            {
                return isCloakedUser;
            }
            set
            {
                isCloakedUser = value;
            }
        }

        #endregion
    }
}
