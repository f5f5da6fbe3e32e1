/*
 * Templated control that shows moderation actions for one forum post and carries them out on
 * postback. AttachChildControls finds the blocks and buttons in the skin and wires their click
 * handlers. Render shows a block only when the current user holds the needed permission, and sets
 * labels and links depending on whether the post starts a thread. Post and Forum are cached in
 * fields and kept as IDs in ViewState, so the handlers can reload them on postback. InClub chooses
 * between club channel and plain forum URLs, and the handlers check permissions again with
 * AccessCheck before deleting, toggling essential status or approving.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using MiroVel.Utils;

using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Common;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Blogs.Configuration;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Friends.Components;
using SpaceBuilder.Galleries.Components;
using SpaceBuilder.Galleries.Configuration;
using SpaceBuilder.Files.Configuration;
using SpaceBuilder.Communications.Components;

namespace SpaceBuilder.Forums.Controls
{
    public class ModerationMenu : TemplatedWebControl
    {
        #region 私有字段

        /// <summary>
        /// Both of these values are read from SBContext.Current once, when the control is
        /// constructed.
        /// </summary>
        SBContext wlContext = SBContext.Current;

        private ForumPost post = null;
        String clubDomainName = SBContext.Current.ClubDomainName;
        private Forum forum = null;
        bool canModerate = false;
        #endregion

        #region 控件字段

        /// <summary>
        /// These are the containers around each action. Render sets a container visible once its
        /// permission check passes and otherwise leaves it as the skin declares.
        /// </summary>
        private HtmlContainerControl ApproveBlock;
        private HtmlContainerControl ApproveReplyBlock;
        private HtmlContainerControl ApproveEditBlock;
        private HtmlContainerControl EditPostBlock;
        private HtmlContainerControl DeletePostBlock;
        private HtmlContainerControl SetEssentialBlock;
        private HtmlContainerControl MergeSplitBlock;
        private HtmlContainerControl MoveBlock;

        private LinkButton ApproveButton;
        private LinkButton ApproveReply;
        private LinkButton ApproveEdit;
        private LinkButton ToggleLockUnlockPost;

        private HyperLink Move;
        private HyperLink MergeSplit;
        private HyperLink EditPost;
        private LinkButton DeletePost;
        private LinkButton SetEssential;

        #endregion

        #region 重载方法

        /// <summary>
        /// OnInit
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            if (SkinName == null) SkinName = "Forums/Skin-ModerationMenu.ascx";

            base.OnInit(e);
        }

        /// <summary>
        /// AttachChildControls
        /// </summary>
        protected override void AttachChildControls()
        {
            ApproveBlock = this.FindControl("ApproveBlock") as HtmlContainerControl;
            ApproveReplyBlock = this.FindControl("ApproveReplyBlock") as HtmlContainerControl;
            ApproveEditBlock = this.FindControl("ApproveEditBlock") as HtmlContainerControl;
            EditPostBlock = this.FindControl("EditPostBlock") as HtmlContainerControl;
            DeletePostBlock = this.FindControl("DeletePostBlock") as HtmlContainerControl;
            SetEssentialBlock = this.FindControl("SetEssentialBlock") as HtmlContainerControl;
            MergeSplitBlock = this.FindControl("MergeSplitBlock") as HtmlContainerControl;
            MoveBlock = this.FindControl("MoveBlock") as HtmlContainerControl;

            // Each button is optional in the skin, so its text and handler are attached only when
            // it is found.
            ApproveButton = this.FindControl("ApproveButton") as LinkButton;
            if (null != ApproveButton)
            {
                ApproveButton.Text = "批准";
                ApproveButton.Click += new EventHandler(Approve_Click);
            }

            ApproveReply = this.FindControl("ApproveReply") as LinkButton;
            if (null != ApproveReply)
            {
                ApproveReply.Text = "批准 &amp; 回复";
                ApproveReply.Click += new EventHandler(ApproveReply_Click);
            }

            ApproveEdit = this.FindControl("ApproveEdit") as LinkButton;
            if (null != ApproveEdit)
            {
                ApproveEdit.Text = "批准 &amp; 编辑";
                ApproveEdit.Click += new EventHandler(ApproveEdit_Click);
            }

            EditPost = this.FindControl("EditPost") as HyperLink;

            DeletePost = this.FindControl("DeletePost") as LinkButton;
            if (this.DeletePost != null)
                this.DeletePost.Click += new EventHandler(DeletePost_Click);

            SetEssential = this.FindControl("SetEssential") as LinkButton;
            if (SetEssential != null)
                SetEssential.Click += new EventHandler(SetEssential_Click);

            Move = this.FindControl("Move") as HyperLink;
            MergeSplit = this.FindControl("MergeSplit") as HyperLink;
            ToggleLockUnlockPost = this.FindControl("ToggleLockUnlockPost") as LinkButton;
        }

        /// <summary>
        /// Render
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            User user = SBContext.Current.User;
            ForumThread thread;

            // Without an explicit Forum, the post's section is used, which requires Post to be
            // set.
            if (Forum == null)
                forum = (Forum)Post.Section;
            if (null != DeletePost)
            {
                if (SpaceBuilder.Posts.Permissions.Permissions.ValidatePermissions(Forum, Permission.DeleteAnyPost, user, Post))
                {
                    DeletePostBlock.Visible = true;
                    // ParentID equal to BaseID marks the thread's starter post. For that post the
                    // button is worded as deleting the topic, and its confirm text warns that all
                    // replies go too.
                    if (Post.ParentID == ForumPost.BaseID)
                    {
                        this.DeletePost.Text = "删除主题";
                        // The onclick script returns false to cancel the postback when the confirm
                        // dialog is dismissed.
                        this.DeletePost.Attributes["onclick"] = "if ( !confirm('确认要删除该主题吗？如果确认则所有回帖也将删除！') ) {return false; } ";
                    }
                    else
                    {
                        this.DeletePost.Text = "删除帖子";
                        this.DeletePost.Attributes["onclick"] = "if ( !confirm('确认要删除该回帖吗？') ) {return false; } ";
                    }
                }
            }

            if (EditPost != null)
            {
                if (SpaceBuilder.Posts.Permissions.Permissions.ValidatePermissions(Forum, Permission.Edit, user, Post))
                {
                    EditPostBlock.Visible = true;
                    if (Post.ParentID == ForumPost.BaseID)
                    {
                        EditPost.Text = "编辑主题";
                    }
                    else
                    {
                        EditPost.Text = "编辑帖子";
                    }
                    // The current raw URL is passed along with the post ID to both edit URL
                    // builders.
                    if (InClub)
                        EditPost.NavigateUrl = ForumUrls.Instance().ClubChannelEditPost(clubDomainName, post.PostID, SBContext.Current.RawUrl);
                    else
                        EditPost.NavigateUrl = ForumUrls.Instance().EditPost(post.PostID, SBContext.Current.RawUrl);
                }
            }

            if (SetEssential != null)
            {
                if (Permissions.ValidatePermissions(Forum,
                    Permission.SetPostStatusFeatured, user))
                {
                    SetEssentialBlock.Visible = true;
                    // Essential status is offered only for starter posts. On a reply, the button
                    // itself is hidden even though its block was made visible.
                    if (Post.ParentID == ForumPost.BaseID)
                    {
                        // The thread is loaded so the label names the action that a click will
                        // perform: unsetting an essential thread or setting a normal one.
                        thread = ForumPosts.GetThread(Post.ThreadID);
                        if (thread.IsEssential)
                            SetEssential.Text = "取消精华";
                        else
                            SetEssential.Text = "设为精华";
                    }
                    else
                        SetEssential.Visible = false;
                }
            }

            if (null != Move)
            {
                // Moving is gated on the same SetPostStatusFeatured permission as essential status
                // and, like it, applies only to starter posts.
                if (Permissions.ValidatePermissions(Forum,
                    Permission.SetPostStatusFeatured,  user))
                {
                    MoveBlock.Visible = true;
                    if (Post.ParentID == ForumPost.BaseID)
                    {
                        Move.Text = "移动主题";
                        // The club move URL receives the URL-encoded path and query of the current
                        // request, while the plain forum move URL receives only the thread ID.
                        if (InClub)
                            Move.NavigateUrl = ForumUrls.Instance().ClubChannelMoveThread(clubDomainName, Post.ThreadID, HttpUtility.UrlEncode(HttpContext.Current.Request.Url.PathAndQuery));
                        else
                            Move.NavigateUrl = ForumUrls.Instance().MoveThread(post.ThreadID);
                    }
                    else
                    { Move.Visible = false; }
                }
            }
            
            base.Render(writer);
        }

        #endregion

        #region 成员方法

        public bool UsePathToRedirect
        {
            get
            {
                // A value missing from ViewState reads as false. A value that was set survives
                // postbacks with the control's view state.
                object usePath = this.ViewState["UsePathToRedirect"];

                if (usePath != null)
                    return (bool)usePath;
                else
                    return false;
            }
            set { this.ViewState["UsePathToRedirect"] = value; }
        }

        /// <summary>
        /// DeletePost_Click
        /// </summary>
        private void DeletePost_Click(object sender, EventArgs e)
        {
            // The permission is checked again on postback before anything is deleted, using the
            // same DeleteAnyPost rule that Render applied.
            Permissions.AccessCheck(Forum, Permission.DeleteAnyPost, SBContext.Current.User, Post);
            if (Post.ParentID == ForumPost.BaseID)
            {
                
                // The section ID is read before the delete, and afterwards the user is sent back
                // to that forum's listing because the thread has been removed.
                int sectionID = Post.SectionID;
                ForumPosts.DeletePost(Post.PostID);
                if (InClub)
                    this.Context.Response.Redirect(ForumUrls.Instance().ClubChannelShowForum(clubDomainName, sectionID));
                else
                    this.Context.Response.Redirect(ForumUrls.Instance().ShowForum(sectionID));
            }
            else
            {
                
                int parentID = Post.ParentID;
                ForumPosts.DeletePost(Post.PostID);

                if (InClub)
                {
                    // Inside a club, UsePathToRedirect reloads the current raw URL, and otherwise
                    // the user goes to the thread page. Outside a club, the context's raw URL is
                    // reloaded.
                    this.Context.Response.Redirect(UsePathToRedirect? this.Context.Request.RawUrl: ForumUrls.Instance().ClubChannelShowThread(clubDomainName, post.ThreadID), true);
                }else
                {

                    this.Context.Response.Redirect(SBContext.Current.RawUrl);
                }
            }
            
        }

        /// <summary>
        /// SetEssential_Click
        /// </summary>
        private void SetEssential_Click(object sender, EventArgs e)
        {
            Permissions.AccessCheck(Forum, Permission.SetPostStatusFeatured, SBContext.Current.User);
            if (Post.ParentID == ForumPost.BaseID)
            {
                ForumThread thread = ForumPosts.GetThread(Post.ThreadID);
                // The flag is toggled: an essential thread is unset and any other thread becomes
                // essential. For a reply, nothing happens and no redirect is made.
                ForumPosts.SetEssential(thread.ThreadID, !thread.IsEssential);
                if (InClub)
                    this.Context.Response.Redirect(UsePathToRedirect ? this.Context.Request.RawUrl : ForumUrls.Instance().ClubChannelShowThread(clubDomainName, post.ThreadID), true); else
                this.Context.Response.Redirect(ForumUrls.Instance().ShowThread(post.ThreadID));
            }
        }

        /// <summary>
        /// Approve_Click
        /// </summary>
        private void Approve_Click(object sender, EventArgs e)
        {
            // This only redirects to the club moderation page for the context's forum, and no post
            // is approved here.
            this.Context.Response.Redirect(ForumUrls.Instance().ModerateForum(clubDomainName, wlContext.ForumID));
            this.Context.Response.End();
        }

        /// <summary>
        /// LockUnlock_Click
        /// </summary>
        private void LockUnlock_Click(object sender, EventArgs e)
        {
            LinkButton button = (LinkButton)sender;
            // The post ID comes from the button's CommandArgument, and the permission is checked
            // against that post's own section rather than against Forum.
            int postID = int.Parse(button.CommandArgument);

            ForumPost post = ForumPosts.GetPost(postID);

            Permissions.AccessCheck(post.Section, Permission.SetPostStatusFeatured, SBContext.Current.User);
            // Subscribers receive a null sender.
            OnPostModerateRefresh(e);
        }

        /// <summary>
        /// ApproveReply_Click
        /// </summary>
        private void ApproveReply_Click(object sender, EventArgs e)
        {
            // Approval is guarded by DeleteAnyPost, the same permission used for deleting, and is
            // followed by a redirect to the club reply page for the post.
            Permissions.AccessCheck(Forum, Permission.DeleteAnyPost, SBContext.Current.User, Post);
            ForumPosts.ApprovePost(Post.PostID);
            this.Context.Response.Redirect(ForumUrls.Instance().ClubChannelReplyPost(clubDomainName, Post.PostID));
            this.Context.Response.End();
        }

        /// <summary>
        /// ApproveEdit_Click
        /// </summary>
        private void ApproveEdit_Click(object sender, EventArgs e)
        {
            Permissions.AccessCheck(Forum, Permission.DeleteAnyPost, SBContext.Current.User, Post);
            // The post is approved without any redirect, so the page continues its normal postback
            // cycle.
            ForumPosts.ApprovePost(Post.PostID);
        }
        #endregion

        #region 属性
        /// <summary>
        /// Lazy-loads the post: the field is used when set, and otherwise the PostID stored in
        /// ViewState is fetched again, which is how handlers see the post after a postback. Setting
        /// null removes the stored ID.
        /// </summary>
        public ForumPost Post
        {
            get
            {
                object postObj;

                if (post == null)
                {
                    postObj = this.ViewState["Post"];

                    if (postObj != null)
                    {
                        int postID = (int)postObj;
                        post = ForumPosts.GetPost(postID);
                    }
                }
                return post;

            }
            set
            {
                post = value;

                if (post != null)
                {
                    this.ViewState["Post"] = post.PostID;
                }
                else
                {
                    this.ViewState.Remove("Post");
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as Post, with the forum's SectionID stored in ViewState, and
        /// setting null removes the entry.
        /// </summary>
        public Forum Forum
        {
            get
            {
                object forumIDObj;

                if (forum == null)
                {
                    forumIDObj = ViewState["SectionID"];

                    if (forumIDObj != null)
                    {
                        int forumID = (int)forumIDObj;
                        forum = SpaceBuilder.Forums.Components.Forums.GetForum(forumID);
                    }
                }

                return forum;

            }
            set
            {
                forum = value;

                if (forum != null)
                    ViewState["SectionID"] = forum.SectionID;
                else
                    ViewState.Remove("SectionID");
            }
        }
        #endregion

        #region 事件

        public event EventHandler PostModerateRefresh;

        private void OnPostModerateRefresh
            (EventArgs e)
        {
            // The event is raised only when a handler is attached.
            if (PostModerateRefresh != null)
                PostModerateRefresh(null, e);
        }
        #endregion

        /// <summary>
        /// Defaults to true when never set, so club channel URLs are used unless a page sets this
        /// to false.
        /// </summary>
        public bool InClub
        {
            get
            {
                object inClub = ViewState["InClub"];
                if (inClub != null)
                    return (bool)inClub;
                else
                    return true;
            }
            set { ViewState["InClub"] = value; }
        }
    }
}
