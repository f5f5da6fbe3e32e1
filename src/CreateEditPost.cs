/*
 * Renders and handles a form that starts a forum thread, replies to a post or edits a post.
 * AttachChildControls finds the skin's controls by ID and wires the two buttons. On the first
 * request, OnLoad calls Bind, which picks the mode from PostMode and the context's PostID and
 * ForumID, checks permissions, fills the fields and shows the optional parts. On postback,
 * PostButton_Click checks the verification code and validators, saves a thread, reply or edit (and
 * can copy a new thread to the author's blog), then redirects. PostMode lives in ViewState so the
 * postback follows the branch Bind chose; currentForum does not, so it is only set during Bind.
 */
using System;
using System.Text;
using System.Web;
using SpaceBuilder.Forums.Controls;
using System.Web.UI;
using System.Web.UI.WebControls;
using MiroVel.Utils;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Components;
using SpaceBuilder.Blogs.Components;
using System.Web.UI.HtmlControls;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Controls;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 创建和修改主题或回复的控件
    /// </summary>
    public class CreateEditPost : ForumThemedControl
    {

        //附件iframe控件的模式
        private const string AttachmentIFramePattern = "<iframe src=\"{0}\" width=\"100%\" height=\"100%\" frameborder=\"0\" scrolling=\"auto\" style=\"border:none;\"></iframe>";

        /// <summary>
        /// Request context taken once when the control is built; its ForumID, PostID, User,
        /// ReturnUrl and ClubDomainName drive every branch below.
        /// </summary>
        SBContext sbContext = SBContext.Current;  //当前的sbContext
        /// <summary>
        /// Set by Bind from the post or forum being worked on; it is not kept in ViewState, so on a
        /// postback it starts as null again.
        /// </summary>
        Forums.Components.Forum currentForum = null;

        /// <summary>
        /// Backing field for InClub; when true, every redirect uses the club-channel URL built from
        /// ClubDomainName.
        /// </summary>
        private bool inClub = false;

        /// <summary>
        /// Controls found by ID in the skin. Many uses test them for null, but Bind and the
        /// handlers use postSubject, postBody, pageTile and several others directly, so the skin
        /// must supply those IDs.
        /// </summary>
        private Literal pageTile;
        private TextBox postSubject;
        private Editor postBody;
        private StatusDropDownList threadStatusDDL;
        private CheckBox isLocked;
        private DropDownList stickyOption;
        private CheckBox postToMyBlog;
        private HtmlContainerControl verifyCodeDiv;
        private TextBox verifyCode;
        private Image verifyCodeImage;
        private HtmlGenericControl postAsBlog;
        private CustomValidator replayCustomValidator;
        private HtmlContainerControl attachementBlock;
        private Literal attachmentManager;
        private Button postButton;
        private Button cancelButton;
        private HtmlGenericControl advancedSelect;
        private HtmlGenericControl stickyDiv;

        protected override void OnInit(EventArgs e)
        {
            // Falls back to the default skin file only when no skin name was assigned from
            // outside.
            if (this.SkinName == null)
                this.SkinName = "Skin-CreateEditPost.ascx";

            base.OnInit(e);
        }

        /// <summary>
        /// 添加控件树
        /// </summary>
        protected override void AttachChildControls()
        {
            stickyDiv = this.FindControl("StickyDiv") as HtmlGenericControl;
            pageTile = this.FindControl("PageTile") as Literal;
            postSubject = this.FindControl("PostSubject") as TextBox;
            postBody = this.FindControl("PostBody") as Editor;
            threadStatusDDL = this.FindControl("ThreadStatusDDL") as StatusDropDownList;
            isLocked = this.FindControl("IsLocked") as CheckBox;
            stickyOption = this.FindControl("StickyOption") as DropDownList;
            postToMyBlog = this.FindControl("PostToMyBlog") as CheckBox;
            verifyCodeDiv = this.FindControl("VerifyCodeDiv") as HtmlContainerControl;
            verifyCode = this.FindControl("VerifyCode") as TextBox;
            verifyCodeImage = this.FindControl("VerifyCodeImage") as Image;
            attachementBlock = this.FindControl("AttachementBlock") as HtmlContainerControl;
            attachmentManager = this.FindControl("AttachmentManager") as Literal;
            replayCustomValidator = this.FindControl("ReplayCustomValidator") as CustomValidator;            

            // The message carries the configured reply limit, for example 500 gives a message
            // mentioning 500; the check that trips this validator is in the reply branch of
            // PostButton_Click.
            if (replayCustomValidator != null)
            {
                replayCustomValidator.ErrorMessage = 
                    string.Format("请您将字数限制在 {0} 以内", ForumConfiguration.Instance().MaxLengthPerReply);
            }

            postButton = this.FindControl("PostButton") as Button;
            // Click handlers are attached on every request so the postback event fires; PostButton
            // and CancelButton must exist because neither lookup is tested for null.
            postButton.Click += new EventHandler(PostButton_Click);

            cancelButton = this.FindControl("CancelButton") as Button;
            cancelButton.Click += new EventHandler(cancelButton_Click);

            advancedSelect = this.FindControl("AdvancedSelect") as HtmlGenericControl;
            postAsBlog = this.FindControl("PostAsBlog") as HtmlGenericControl;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Makes sure AttachChildControls has run, so the control fields are filled before Bind
            // reads them.
            this.EnsureChildControls();

            // Binding happens only on the first request; on postback the entered values come back
            // through the form and view state and PostButton_Click acts on them.
            if (!Page.IsPostBack)
                this.Bind();
        }

        /// <summary>
        /// 绑定
        /// </summary>
        private void Bind()
        {
            //检查页面信息是否完整
            if (sbContext.ForumID <= 0 && sbContext.PostID <= 0)
                throw new SBException(SBExceptionType.NoParameter);

            // This branch runs only when PostMode was already set to Edit, because the getter
            // returns New when ViewState holds nothing; otherwise the PostID/ForumID tests below
            // pick Reply or New.
            if (this.PostMode == CreateEditPostMode.Edit) //修改帖子
            {
                if (sbContext.PostID <= 0)
                {
                    throw new SBException(SBExceptionType.NoParameter);
                }

                // Missing post ends the request with NullPost before anything is shown.
                ForumPost post = ForumPosts.GetPost(sbContext.PostID);
                if (post == null)
                    throw new SBException(SBExceptionType.NullPost);
                currentForum = post.Forum;
                // Edit permission is checked against the post's own forum before its content is
                // put into the form.
                Permissions.AccessCheck(currentForum, Permission.Edit, sbContext.User, post);

                // A ParentID equal to BaseID marks the first post of a thread; only then are the
                // thread-level options (status, sticky, lock) offered.
                if (post.ParentID == ForumPost.BaseID)
                {
                    ForumThread thread = ForumPosts.GetThread(post.ThreadID);

                    if (threadStatusDDL != null && ThreadStatusEnabled(currentForum))
                    {
                        threadStatusDDL.Visible = true;
                        threadStatusDDL.ThreadID = thread.ThreadID;
                        threadStatusDDL.SelectedValue = thread.Status;
                    }

                    if (stickyOption != null && Permissions.ValidatePermissions(currentForum, Permission.SetSticky, sbContext.User))
                    {
                        BindStickyOption();

                        if (thread.IsSticky)
                        {
                            // Time left until the stored sticky end is mapped to the smallest
                            // option that covers it. Example: a thread made sticky for 7 days
                            // three days ago has about 4.5 days left, which is over 4 and at most
                            // 8, so "7" is selected. An already expired date gives a negative span
                            // and selects "1"; more than 367 days matches nothing and keeps the
                            // first item, "0".
                            TimeSpan ts = thread.StickyDate.Subtract(System.DateTime.Now);

                            if (ts <= TimeSpan.FromDays(2))
                                stickyOption.SelectedValue = "1";
                            else if (ts <= TimeSpan.FromDays(4))
                                stickyOption.SelectedValue = "3";
                            else if (ts <= TimeSpan.FromDays(8))
                                stickyOption.SelectedValue = "7";
                            else if (ts <= TimeSpan.FromDays(15))
                                stickyOption.SelectedValue = "14";
                            else if (ts <= TimeSpan.FromDays(31))
                                stickyOption.SelectedValue = "30";
                            else if (ts <= TimeSpan.FromDays(91))
                                stickyOption.SelectedValue = "90";
                            else if (ts <= TimeSpan.FromDays(181))
                                stickyOption.SelectedValue = "180";
                            else if (ts <= TimeSpan.FromDays(367))
                                stickyOption.SelectedValue = "366";
                        }
                    }

                    // The lock box is shown to any signed-in user; no lock permission is tested
                    // here.
                    if (isLocked != null && !sbContext.User.IsAnonymous)
                    {
                        isLocked.Visible = true;

                        if (thread.IsLocked)
                            isLocked.Checked = true;
                    }
                }

                // The subject is HTML-decoded for the text box, while the body goes to the editor
                // as stored.
                postSubject.Text = WebUtils.HtmlDecode(post.Subject);
                postBody.Text = post.Body;

                if (post.ParentID == ForumPost.BaseID)
                {
                    pageTile.Text = "修改主题";
                    this.SetPageTitle("修改主题");
                }
                else
                {
                    pageTile.Text = "修改帖子";
                    this.SetPageTitle("修改帖子");

                    // Editing a reply hides the advanced options, since they only apply to a
                    // thread.
                    if (advancedSelect != null)
                        advancedSelect.Visible = false;
                }
            }
            else if (sbContext.PostID > 0) //回复帖子
            {
                // Storing Reply in ViewState makes the later postback take the reply branch.
                this.PostMode = CreateEditPostMode.Reply;

                ForumPost post = ForumPosts.GetPost(sbContext.PostID);
                if (post == null)
                    throw new SBException(SBExceptionType.NullPost);
                currentForum = post.Forum;

                Permissions.AccessCheck(currentForum, Permission.Reply, sbContext.User, post);

                // The reply subject is the original subject with a resource-defined prefix in
                // front.
                postSubject.Text = ResourceManager.GetString("ReplyPrePend") + post.Subject;

                // With Quote=true in the query string the body starts as the parent wrapped in a
                // quote tag, e.g. author A and body "hi" give [quote user="A"]hi[/quote].
                if (sbContext.GetBoolFromQueryString("Quote", false))
                {
                    postBody.Text =  string.Format( "[quote user=\"{0}\"]{1}[/quote]"
                        , post.Author 
                        , post.Body
                        );
                }

                if (advancedSelect != null)
                    advancedSelect.Visible = false;

                pageTile.Text = "回复帖子";
                this.SetPageTitle("回复帖子");
            }
            else if (sbContext.ForumID > 0) //“创建帖子”模式
            {
                // Reached only with no PostID and a positive ForumID, so the form starts a new
                // thread in that forum.
                this.PostMode = CreateEditPostMode.New;

                currentForum = Forums.Components.Forums.GetForum(sbContext.ForumID);
                // Post permission is checked on the forum itself, since there is no existing post
                // yet.
                Permissions.AccessCheck(currentForum, Permission.Post, sbContext.User);

                if (threadStatusDDL != null && ThreadStatusEnabled(currentForum))
                {
                    threadStatusDDL.Visible = true;
                }

                if (stickyOption != null && Permissions.ValidatePermissions(currentForum, Permission.SetSticky
                    , sbContext.User))
                {
                    BindStickyOption();
                }

                if (isLocked != null && !sbContext.User.IsAnonymous)
                {
                    isLocked.Visible = true;
                }

                // The option to copy the thread to a blog is offered only to signed-in users,
                // matching the blog lookup by user name on save.
                if (!sbContext.User.IsAnonymous)
                {
                    postToMyBlog.Visible = true;
                    postAsBlog.Visible = true;
                }

                if (advancedSelect != null)
                    advancedSelect.Visible = true;

                pageTile.Text = "发布主题";
                this.SetPageTitle("发布主题");
            }

            //以下的逻辑与帖子编辑模式无关

            //附件
            if (ForumConfiguration.Instance().EnableAttachments)
            {
                // The attachment area is shown whenever attachments are enabled site-wide, even
                // when the user may not upload; the permission decides what is shown inside it.
                attachementBlock.Visible = true;

                if (Permissions.ValidatePermissions(currentForum, Permission.UploadAttachment, sbContext.User))
                {
                    // The iframe URL depends on the mode, the forum's section and the current
                    // PostID, so the attachment list matches the post being created, replied to or
                    // edited.
                    attachmentManager.Text = string.Format(AttachmentIFramePattern
                            , ForumUrls.Instance().ListAttachmentsForPost(this.PostMode, currentForum.SectionID, sbContext.PostID));
                }
                else
                {
                    attachmentManager.Text = "你没有上传附件的权限";
                }
            }

            //验证码
            if (UseVerifyCode && verifyCodeDiv != null)
            {

                // The verification block appears only when the site setting requires a code for
                // this request and the skin has the block.
                verifyCodeDiv.Visible = true;

                verifyCodeImage.ImageUrl = GlobalUrls.Instance().VerifyCodeImage(4, 15, true, false);
                verifyCodeImage.ToolTip = "看不清？点击换一个验证码";
                // Appending '?' changes the image URL on each click, so the browser fetches a new
                // code image instead of reusing the cached one.
                verifyCodeImage.Attributes["onclick"] = "this.src=this.src+'?'";
            }
        }

        /// <summary>
        /// 取消按钮被点击后的事件
        /// </summary>
        void cancelButton_Click(object sender, EventArgs e)
        {
            // Without a ReturnUrl the user is sent to the post's place in its thread; if PostID
            // finds no post, as when starting a new thread, no redirect happens and the form
            // simply renders again.
            if (string.IsNullOrEmpty(sbContext.ReturnUrl))
            {
                ForumPost post = ForumPosts.GetPost(sbContext.PostID);

                if (post != null)
                {
                    string redirectURL = GetRedirectURL(post);
                    
                    Context.Response.Redirect(redirectURL, true);
                }
            }
            else
            {
                Context.Response.Redirect(sbContext.ReturnUrl);
            }
        }

        /// <summary>
        /// 发帖等按钮被点击
        /// </summary>
        void PostButton_Click(object sender, EventArgs e)
        {
            //检查验证码
            if (UseVerifyCode && verifyCodeDiv != null)
            {
                // The expected code is read from a cookie and compared after trimming, ignoring
                // case, so "ab3d" matches "AB3D".
                string verifyCodeInCookie = Globals.GetVerifyCodeFromCookie(this.Context);

                if (!verifyCode.Text.Trim().Equals(verifyCodeInCookie, StringComparison.CurrentCultureIgnoreCase))
                {

                    CustomValidator validator = this.FindControl("CustomValidatorVerifyCode") as CustomValidator;

                    if (validator != null)
                        validator.IsValid = false;

                    // A wrong code stops here before the page validators run or anything is saved;
                    // the verify-code validator shows its message.
                    return;
                }
            }


            //页面验证
            if (!Page.IsValid) 
                return;

            ForumPost newPost= null;
            
            switch (PostMode)
            {
                // Each case either leaves newPost set, returns early or throws, so the redirect
                // code below has a saved post to read.
                case CreateEditPostMode.New:
                    //如果没有版块的实例，需要重读
                    if (currentForum == null)
                        currentForum = Forums.Components.Forums.GetForum(sbContext.ForumID);

                    // Permission is checked again on save, because the postback does not pass
                    // through Bind.
                    Permissions.AccessCheck(currentForum, Permission.Post, sbContext.User);

                    ForumThread thread = new ForumThread();

                    thread.UserID = sbContext.User.UserID;
                    thread.Author = sbContext.User.DisplayName;
                    thread.SectionID = currentForum.SectionID;
                    thread.ClubID = currentForum.ClubID;
                    // The thread is asked for as approved; the redirect below reads IsApproved
                    // from the post that CreateThread returns.
                    thread.IsApproved = true;

                    // Only controls that Bind made visible are applied, so users who were not
                    // offered lock or status cannot set them; Visible is kept across the postback
                    // in view state.
                    if (this.isLocked != null && isLocked.Visible)
                        thread.IsLocked = isLocked.Checked;

                    if (this.threadStatusDDL != null && threadStatusDDL.Visible)
                        thread.Status = threadStatusDDL.SelectedValue;

                    SetSticky(thread);

                    PopulateForumPost(thread);

                    newPost = ForumPosts.CreateThread(thread, sbContext.User);

                    // When asked, a copy of the new thread is posted to the author's blog, and the
                    // two posts end up linking to each other.
                    if (postToMyBlog.Checked)
                    {
                        Weblog blog = Weblogs.GetWeblog(sbContext.User.UserName);

                        if (blog != null)
                        {

            // The blog copy gets a link back to the forum thread, which only exists once
            // CreateThread has returned.
            string threadUrl = ForumUrls.Instance().ShowThread(newPost.ThreadID);
            string threadLink = string.Format("<a href='{0}' target='_blank'>{1}</a>", threadUrl , "本文章同时发布到论坛");

                            BlogThread blogThread = new BlogThread();

                            blogThread.UserID = newPost.UserID;
                            blogThread.Author = newPost.Author;
                            blogThread.SectionID = blog.SectionID;
                            blogThread.ParentID = 0;
                            blogThread.BlogPostType = BlogPostType.RegularBlog;
                            blogThread.Subject = newPost.Subject;
                            blogThread.PostDate = System.DateTime.Now;
                            // The blog body is the forum body, a " --- " separator, then the link
                            // back to the thread.
                            blogThread.Body = newPost.Body + " --- " + threadLink;

                            BlogThread newBlogThread = BlogPosts.CreateThread(blogThread);

                            if (newBlogThread != null)
                            {
                                string blogPostUrl = BlogUrls.Instance().ShowPost(newBlogThread);
                                string blogLink = string.Format("<a href='{0}' target='_blank'>{1}</a>", blogPostUrl, "本主题同时发布在博客");

                                //增加博客链接
                                newPost.Body = newPost.Body + " --- " + blogLink;
                                // A second save of the forum post is needed because the blog link
                                // is only known after the blog thread is created.
                                ForumPosts.UpdatePost(newPost);
                            }
                        }
                    }

                    break;

                case CreateEditPostMode.Reply:
                    // The parent is loaded again from PostID on postback; a missing parent throws
                    // NullPost.
                    ForumPost parent = ForumPosts.GetPost(sbContext.PostID);

                    if (parent != null)
                    {
                        // Reply permission is checked on save as well as in Bind.
                        Permissions.AccessCheck(parent.Forum, Permission.Reply, sbContext.User, parent);

                        //检查长度
                        if (HtmlUtils.StripAllTags(postBody.Text, true).Length > ForumConfiguration.Instance().MaxLengthPerReply)
                        {
                            this.replayCustomValidator.IsValid = false;
                            return;
                        }

                        ForumPost reply = new ForumPost();

                        // The reply joins the parent's thread and section and points to the parent
                        // as its ParentID.
                        reply.ThreadID = parent.ThreadID;
                        reply.ParentID = parent.PostID;
                        reply.UserID = sbContext.User.UserID;
                        reply.Author = sbContext.User.DisplayName;
                        reply.SectionID = parent.SectionID;
                        reply.IsApproved = true;

                        PopulateForumPost(reply);

                        newPost = ForumPosts.CreatePost(reply, sbContext.User);
                    }
                    else
                        throw new SBException(SBExceptionType.NullPost);

                    break;

                case CreateEditPostMode.Edit:
                    //编辑帖子
                    ForumPost postNeedsUpdate = ForumPosts.GetPost(sbContext.PostID);
                    if (postNeedsUpdate == null)
                        throw new SBException(SBExceptionType.NullPost);

                    Permissions.AccessCheck(postNeedsUpdate.Forum, Permission.Edit, sbContext.User, postNeedsUpdate);

                    // A thread's first post is saved through its thread record, so lock, status,
                    // sticky and content change together, then the post is read back; any other
                    // post is updated directly.
                    if (postNeedsUpdate.ParentID == ForumPost.BaseID)
                    {
                        ForumThread threadNeedsUpdate = ForumPosts.GetThread(postNeedsUpdate.ThreadID);

                        if (isLocked != null && isLocked.Visible)
                            threadNeedsUpdate.IsLocked = isLocked.Checked;

                        if (threadStatusDDL != null && threadStatusDDL.Visible)
                            threadNeedsUpdate.Status = threadStatusDDL.SelectedValue;

                        SetSticky(threadNeedsUpdate);

                        PopulateForumPost(threadNeedsUpdate);
                        ForumPosts.UpdateThread(threadNeedsUpdate);
                        newPost = ForumPosts.GetPost(threadNeedsUpdate.PostID);
                    }
                    else
                    {
                        PopulateForumPost(postNeedsUpdate);
                        ForumPosts.UpdatePost(postNeedsUpdate);
                        newPost = postNeedsUpdate;
                    }

                    break;
            }

            // Approved posts lead to the thread or post itself; unapproved ones lead back to the
            // forum's list by SectionID.
            if (newPost.IsApproved)
            {
                switch (PostMode)
                {
                    case CreateEditPostMode.New:
                        if (InClub)
                        {
                            // Redirect with endResponse true stops the rest of the page from
                            // running after the thread URL is sent.
                            Context.Response.Redirect(ForumUrls.Instance().ClubChannelShowThread(sbContext.ClubDomainName, newPost.ThreadID), true);
                        }
                        else
                        {
                            Context.Response.Redirect(ForumUrls.Instance().ShowThread(newPost.ThreadID), true);
                        }
                        break;

                    case CreateEditPostMode.Reply:
                        // A reply jumps to the new post's position in its thread.
                        string redirectURL = GetRedirectURL(newPost);

                        Context.Response.Redirect(redirectURL, true);
                        break;

                    case CreateEditPostMode.Edit:
                        // After an edit the user returns to ReturnUrl from the context.
                        Context.Response.Redirect(sbContext.ReturnUrl, true);
                        break;

                    default:
                        //需要考虑俱乐部的情况
                        if (InClub)
                        {
                            Context.Response.Redirect(ForumUrls.Instance().ClubChannelShowThread(sbContext.ClubDomainName, newPost.ThreadID), true);
                        }
                        else
                        {
                            Context.Response.Redirect(ForumUrls.Instance().ShowThread(newPost.ThreadID), true);
                        }
                        break;
                }
            }
            else
            {
                // An unapproved post is not linked directly; the user lands on its forum, in the
                // club channel when InClub is set.
                if (InClub)
                {
                    Context.Response.Redirect(ForumUrls.Instance().ClubChannelShowForum(sbContext.ClubDomainName, newPost.SectionID), true);
                }
                else
                {
                    Context.Response.Redirect(ForumUrls.Instance().ShowForum(newPost.SectionID), true);
                }
            }
        }

        /// <summary>
        /// Builds the URL that opens a thread at a given post, used by Cancel and by Reply; the
        /// club version also needs the context's ClubDomainName.
        /// </summary>
        private string GetRedirectURL(ForumPost newPost)
        {
           

            if (!InClub)
            {

                return ForumUrls.Instance().ShowThreadGotoLastPost(newPost.ThreadID,newPost.PostID);
            }
            else
            {

                return ForumUrls.Instance().ClubChannelShowThreadGotoLastPost(sbContext.ClubDomainName, newPost.ThreadID, newPost.PostID);
            }
        }

        /// <summary>
        /// 用页面数据来填充帖子
        /// </summary>
        /// <param name="post"></param>
        private void PopulateForumPost(ForumPost post)
        {
            // Tags are stripped from the subject only; the body is kept as the editor's HTML and
            // marked as HTML content.
            post.Subject = HtmlUtils.StripAllTags(postSubject.Text, false);
            post.Body = postBody.Text;
            post.PostType = MiroVel.Common.PostContentType.Html;
        }

        /// <summary>
        /// 需要时，将贴子设为粘帖
        /// </summary>
        /// <param name="forumThread"></param>
        private void SetSticky(ForumThread forumThread)
        {
            // Runs only when BindStickyOption made the dropdown visible, which Bind does only for
            // users with SetSticky permission; otherwise the thread's sticky state is left
            // unchanged.
            if (this.stickyOption != null && this.stickyOption.Visible)
            {
                // The selected value is one of the day counts from BindStickyOption, so it always
                // parses as an integer.
                int days = Convert.ToInt32(this.stickyOption.SelectedValue);

                if (days > 0)
                {
                    forumThread.IsSticky = true;

                    // Short periods count whole days from today's midnight, so choosing 7 at 15:00
                    // on the 10th ends at midnight on the 17th. The longer choices use calendar
                    // months or a year, e.g. "30" chosen on 31 January ends on the last day of
                    // February.
                    switch (days)
                    {
                        case 1:
                            forumThread.StickyDate = System.DateTime.Now.Date.AddDays(1);
                            break;
                        case 3:
                            forumThread.StickyDate = System.DateTime.Now.Date.AddDays(3);
                            break;
                        case 7:
                            forumThread.StickyDate = System.DateTime.Now.Date.AddDays(7);
                            break;
                        case 14:
                            forumThread.StickyDate = System.DateTime.Now.Date.AddDays(14);
                            break;
                        case 30:
                            forumThread.StickyDate = System.DateTime.Now.Date.AddMonths(1);
                            break;
                        case 90:
                            forumThread.StickyDate = System.DateTime.Now.Date.AddMonths(3);
                            break;
                        case 180:
                            forumThread.StickyDate = System.DateTime.Now.Date.AddMonths(6);
                            break;
                        case 366:
                            forumThread.StickyDate = System.DateTime.Now.Date.AddYears(1);
                            break;
                    }
                }
                else
                {
                    // "0" clears the sticky flag only on a thread that was sticky, and moves its
                    // end date one day into the past.
                    if (forumThread.IsSticky)
                    {
                        forumThread.IsSticky = false;
                        forumThread.StickyDate = System.DateTime.Now.AddDays(-1);
                    }
                }
            }
        }

        /// <summary>
        /// 绑定置顶选项
        /// </summary>
        private void BindStickyOption()
        {
            // The list is cleared and rebuilt on each call, so calling it twice leaves no
            // duplicates; StickyDiv must exist in the skin because it is used without a null test.
            if (this.stickyOption != null)
            {
                this.stickyOption.Visible = true;
                this.stickyDiv.Visible = true;

                this.stickyOption.Items.Clear();
                // These values must match the switch in SetSticky and the day ranges Bind uses to
                // pick the current choice.
                this.stickyOption.Items.Add(new ListItem("不置顶", "0"));
                this.stickyOption.Items.Add(new ListItem("置顶1天", "1"));
                this.stickyOption.Items.Add(new ListItem("置顶3天", "3"));
                this.stickyOption.Items.Add(new ListItem("置顶1星期", "7"));
                this.stickyOption.Items.Add(new ListItem("置顶2星期", "14"));
                this.stickyOption.Items.Add(new ListItem("置顶1个月", "30"));
                this.stickyOption.Items.Add(new ListItem("置顶3个月", "90"));
                this.stickyOption.Items.Add(new ListItem("置顶6个月", "180"));
                this.stickyOption.Items.Add(new ListItem("置顶1年", "366"));
            }
        }

        #region 属性

        private bool UseVerifyCode
        {
            get
            {
                // The site setting decides whether a code is required: Anonymous requires it only
                // for requests that are not authenticated, All for every request, and None or any
                // other value for none.
                switch (SiteSettingsManager.GetSiteSettings().VerifyCodeOption)
                {
                    case VerifyCodeOption.Anonymous:
                        return !Context.Request.IsAuthenticated;
                    case VerifyCodeOption.None:
                        return false;
                    case VerifyCodeOption.All:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// 判断现在是不是可以用状态主题
        /// </summary>
        /// <param name="forum"></param>
        /// <returns></returns>
        bool ThreadStatusEnabled(Forums.Components.Forum forum)
        {
            // Thread status is offered only when it is enabled both site-wide and on this forum.
            return ForumConfiguration.Instance().EnableThreadStatus && forum.EnableThreadStatus;
        }

        /// <summary>
        /// 帖子的编辑模式
        /// </summary>
        public CreateEditPostMode PostMode
        {
            get
            {
                // The mode lives in ViewState so the postback keeps the mode Bind chose; when
                // nothing was stored the getter returns New.
                object mode = ViewState["PostMode"];

                if (mode != null)
                    return (CreateEditPostMode)mode;
                else
                    return CreateEditPostMode.New;
            }
            set
            {
                ViewState["PostMode"] = value;
            }
        }

        /// <summary>
        /// Nothing in this control sets it; it only chooses between club-channel and normal forum
        /// URLs in redirects.
        /// </summary>
        public bool InClub
        {
            get { return inClub; }
            set { inClub = value; }
        }

        #endregion
    }

}
