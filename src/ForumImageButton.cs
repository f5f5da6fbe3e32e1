/*
 * Renders one forum action as a styled link, or nothing, depending on the button kind and what the
 * current user may do in the forum. Render first finds the forum from the context's forum ID, else
 * from the bound Post's section, else from the context's post ID. It then resolves the user's
 * ForumPermission and admin standing. A switch over the button kind decides whether to show the
 * button and sets NavigateUrl and the label, a second switch adds client menu handlers, and the
 * anchor's background image is named after the kind. Properties persist in ViewState, except
 * ThreadIsLocked, which the page must set on every request.
 */
using System.Web;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Components;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using MiroVel.Utils;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Forums.Controls
{
    [ToolboxData("<{0}:ForumImageButton runat=server></{0}:ForumImageButton>")]
    public class ForumImageButton : WebControl
    {
        /// <summary>
        /// Captured at construction; Render checks roles and authorship against this user but reads
        /// the club domain name and the permission user from SBContext.Current.
        /// </summary>
        private SBContext wlContext;
        private User user;

        public ForumImageButton()
        {
            wlContext = SBContext.Current;
            user = wlContext.User; 
        }

        public ForumImageButton(WLButtonType buttonType)
        {
            wlContext = SBContext.Current;
            user = wlContext.User;
            ButtonType = buttonType; 
        }

        public ForumImageButton(WLButtonType buttonType, UsedIn usedIn)
        {
            wlContext = SBContext.Current;
            user = wlContext.User;
            ButtonType = buttonType;
            ButtonUsedIn = usedIn;
        }

        /// <summary>
        /// Stored as the enum in ViewState; when unset it reads NewPost, matching the declared
        /// default.
        /// </summary>
        [DefaultValue(WLButtonType.NewPost)]
        public virtual WLButtonType ButtonType
        {
            get
            {
                object o = ViewState["ButtonType"];
                if (o != null)
                    return (WLButtonType)o;
                return WLButtonType.NewPost;
            }
            set
            {
                ViewState["ButtonType"] = value;
            }
        }

        [DefaultValue(UsedIn.Club)]
        public virtual UsedIn ButtonUsedIn
        {
            get
            {
                object o = ViewState["ButtonUsedIn"];
                if (o != null)
                    return (UsedIn)o;
                return UsedIn.Club; 
            }
            set
            {
                ViewState["ButtonUsedIn"] = value; 
            }
        }

        /// <summary>
        /// Render overwrites this for most kinds; a value set by the page survives only for
        /// PreviousTopic and NextTopic, and for Reply or Quote when ButtonUsedIn is neither Club
        /// nor Forum.
        /// </summary>
        [DefaultValue("")]
        public virtual string NavigateUrl
        {
            get
            {
                object o = ViewState["NavigateUrl"];
                if (o != null)
                    return (string)o;
                return "";
            }
            set
            {
                ViewState["NavigateUrl"] = value;
            }
        }

        [DefaultValue(false)]
        public virtual bool OpenInNewWindow
        {
            get
            {
                object o = ViewState["OpenInNewWindow"];
                if (o != null)
                    return (bool)o;
                return false;
            }
            set
            {
                ViewState["OpenInNewWindow"] = value;
            }
        }

        /// <summary>
        /// Only the post ID goes into ViewState. On a later request the getter reloads the post
        /// through ForumPosts.GetPost on first access and caches it in _post. Setting null removes
        /// the key, so the getter then returns null.
        /// </summary>
        private Post _post;
        public Post Post
        {
            get
            {
                if (_post == null)
                {
                    object o = ViewState["Post"];
                    if (o != null)
                    {
                        int postID = (int)o;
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

        /// <summary>
        /// A plain field rather than ViewState, so it is false on every request unless the page
        /// sets it again.
        /// </summary>
        private bool threadIsLocked = false;
        public bool ThreadIsLocked
        {
            get { return threadIsLocked; }
            set { threadIsLocked = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string clubDomainName = SBContext.Current.ClubDomainName;
            Forum forum = null;
            // An explicit forum ID wins, then the bound post's section, then the post ID from the
            // context; with none of these nothing is written.
            if (wlContext.ForumID > 0)
                forum = SpaceBuilder.Forums.Components.Forums.GetForum(wlContext.ForumID);
            else if (Post != null)
                forum = SpaceBuilder.Forums.Components.Forums.GetForum(Post.SectionID);
            else if (wlContext.PostID > 0)
                forum = SpaceBuilder.Forums.Components.Forums.GetForumByPostID(wlContext.PostID); 
            else
                return;

            // A lookup that finds no forum also renders nothing.
            if (forum != null)
            {
                // Any site-wide or club administrator role, or being an assistant of this forum's
                // club, counts. Only the Edit case reads this flag.
                bool isForumAdmin = false;
                isForumAdmin = isForumAdmin || user.IsForumAdministrator;
                isForumAdmin = isForumAdmin || user.IsAdministrator;
                isForumAdmin = isForumAdmin || user.IsClubAdministrator;
                isForumAdmin = isForumAdmin || ClubMembers.IsClubAssistant(user, forum.ClubID);
                // The gated cases each read one flag: Post for NewPost, Reply for Reply and Quote,
                // and Delete and Edit for their own buttons.
                ForumPermission forumPermission = forum.ResolvePermission(SBContext.Current.User);
                string URL = string.Empty;
                string prefix = string.Empty;
                string buttonText = string.Empty;
                // Both the locked-reply image and every button's background image come from this
                // folder.
                string imgBaseUrl = WebUtils.ApplicationPath + "/Themes/Channels/Default/Images/Forum/";
                switch (this.ButtonType)
                {
                    case WLButtonType.NewPost:
                        if (!forumPermission.Post)
                            return;

                        // A forum whose SectionID is 0 gets no create-post link.
                        if (forum.SectionID == 0)
                            return;

                        NavigateUrl = ForumUrls.Instance().ClubChannelCreatePost(clubDomainName, forum.SectionID);
                        buttonText = "发布新帖";
                        break;

                    // A locked thread shows a bare locked image in place of the reply link,
                    // whatever the permission, and returns before the shared anchor code below.
                    case WLButtonType.Reply:
                        if (!ThreadIsLocked)
                        {
                            if (!forumPermission.Reply)
                                return;

                            // Club and forum contexts both point at the same in-page quick reply
                            // anchor.
                            if (ButtonUsedIn == UsedIn.Club)
                                this.NavigateUrl = "#QuickFeedBack";
                            else if (ButtonUsedIn == UsedIn.Forum)
                                this.NavigateUrl = "#QuickFeedBack";

                            buttonText = "回复";
                        }
                        else
                        {
                            writer.AddAttribute(HtmlTextWriterAttribute.Src, imgBaseUrl + "post_button_locked.gif");
                            writer.RenderBeginTag(HtmlTextWriterTag.Img);
                            writer.RenderEndTag();
                            return;
                        }
                        break;

                    case WLButtonType.Quote:

                        // Quote needs Post to be set; locked threads and users without Reply
                        // permission get no button.
                        if (ThreadIsLocked)
                            return;

                        if (!forumPermission.Reply)
                            return;

                        if (ButtonUsedIn == UsedIn.Club)
                        {
                            NavigateUrl = ForumUrls.Instance().ClubChannelQuotePost(clubDomainName, Post.PostID);
                        }
                        else if (ButtonUsedIn == UsedIn.Forum)
                        {
                            NavigateUrl = ForumUrls.Instance().QuotePost(Post.PostID);
                        }

                        buttonText = "引用";
                        break;

                    case WLButtonType.Delete:
                        // Shown only to the signed-in author of the post, on an unlocked thread,
                        // with Delete permission.
                        if (user.IsAnonymous || ThreadIsLocked || Post.User.UserID != user.UserID || !forumPermission.Delete)
                            return;

                        // When ParentID is 0, the page to return to after deletion is the forum
                        // page for Post.SectionID. Otherwise it is the thread page for ThreadID
                        // with a #PostID fragment. Either one is URL-encoded because it is carried
                        // inside the delete URL.
                        if (Post.ParentID == ForumPost.BaseID)
                            NavigateUrl = ForumUrls.Instance().ClubChannelDeletePost(clubDomainName, Post.PostID, HttpUtility.UrlEncode(ForumUrls.Instance().ClubChannelShowForum(clubDomainName, Post.SectionID)));
                        else
                            NavigateUrl = ForumUrls.Instance().ClubChannelDeletePost(clubDomainName, Post.PostID, HttpUtility.UrlEncode(ForumUrls.Instance().ClubChannelShowThread(clubDomainName, Post.ThreadID) + "#" + Post.PostID.ToString()));
                        buttonText = "删除";
                        break;

                    case WLButtonType.Edit:
                        // Administrators always get the button. Anyone else must be the post's
                        // author, not anonymous, and hold Edit permission. Because the author test
                        // is already required, a locked thread does not hide the button from its
                        // author.
                        if (!(isForumAdmin || ((!ThreadIsLocked || Post.User.UserID == user.UserID) && Post.User.UserID == user.UserID && !user.IsAnonymous && forumPermission.Edit)))
                            return;

                        // Returns the editor to the current path and query with a #PostID
                        // fragment, so the user lands back at this post.
                        NavigateUrl = ForumUrls.Instance().ClubChannelEditPost(clubDomainName, Post.PostID, HttpUtility.UrlEncode(HttpContext.Current.Request.Url.PathAndQuery + "#" + Post.PostID.ToString()));
                        buttonText = "编辑";
                        break;

                    // Search, rating and settings links go nowhere themselves; their menus open
                    // through the onMouseDown handlers added after this switch.
                    case WLButtonType.Search:
                        buttonText = "搜索";
                        NavigateUrl = "#";
                        break;

                    case WLButtonType.RateTopic:
                        buttonText = "评价";
                        NavigateUrl = "#";
                        break;

                    // Previous and next topic keep whatever NavigateUrl the page set.
                    case WLButtonType.PreviousTopic:
                        buttonText = "上一主题";
                        break;

                    case WLButtonType.NextTopic:
                        buttonText = "下一主题";
                        break;

                    // Writes an empty anchor named Options just before the button, so the #Options
                    // link scrolls to it.
                    case WLButtonType.ForumSettings:
                        buttonText = "选项";
                        NavigateUrl = "#Options";
                        writer.AddAttribute(HtmlTextWriterAttribute.Name, "Options");
                        writer.RenderBeginTag(HtmlTextWriterTag.A);
                        writer.RenderEndTag();
                        break;

                    case WLButtonType.RatePost:
                        buttonText = "评价";
                        NavigateUrl = "#";
                        break;
                }

                // A disabled button has no href, yet it still shows its label and background
                // image.
                if (Enabled)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, this.NavigateUrl);
                }
                writer.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);

                switch (this.ButtonType)
                {
                    case WLButtonType.Search:
                        writer.AddAttribute("onMouseDown", "ToggleSearchMenu()");
                        break;

                    case WLButtonType.RateTopic:
                        writer.AddAttribute("onMouseDown", "ToggleRateMenu()");
                        break;

                    case WLButtonType.ForumSettings:
                        writer.AddAttribute("onMouseDown", "ToggleMenuOnOff('ForumSettings')");
                        break;

                    case WLButtonType.RatePost:
                        writer.AddAttribute("onMouseDown", "ToggleRatePostMenu(this)");
                        break;

                    case WLButtonType.PreviousTopic:
                        break;
                    case WLButtonType.NextTopic:
                        break;
                }

                writer.AddAttribute("class", CssClass);
                // The image file is the enum member's name; for example, ButtonType Reply gives
                // the background image Reply.gif from the folder above.
                writer.AddAttribute("style", "background-image: url(" + imgBaseUrl + this.ButtonType.ToString() + ".gif);");
                writer.RenderBeginTag(HtmlTextWriterTag.A);

                writer.Write(buttonText);
                writer.RenderEndTag();
            }
        }
    }
}
