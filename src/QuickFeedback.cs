/*
 * Shows a quick-reply form under the thread named by the context's ThreadID and saves the reply.
 * AttachChildControls hides the control when the thread is missing or the user lacks Reply
 * permission; otherwise it finds the form controls and hooks the save button. DataBind fills in
 * the subject and user name on the first request and shows the verification-code block when
 * UseVerifyCode requires it. FeedbackSaveButton_Click checks the code against the cookie, then
 * checks the reply length against MaxLengthPerReply, and, if the page is valid, creates the post
 * and redirects to it.
 */
using System;
using System.Web.UI.WebControls;

using MiroVel.Utils;

using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Forums.Components;
using System.Web.UI.HtmlControls;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 快速回复帖子
    /// </summary>
    public class QuickFeedback : ForumBaseForClub
    {
        /// <summary>
        /// The field initializer reads the context when the control is constructed, before OnInit
        /// runs.
        /// </summary>
        SBContext sbContext = SBContext.Current;
        TextBox postSubject;
        Editor postBody;
        LinkButton feedbackSaveButton;
        TextBox userName;

        Literal maxLengthPerReplay;

        HtmlGenericControl verifyCodeBlock;
        TextBox verifyCode;
        Image verifyCodeImage;

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Forums/Skin-QuickFeedback.ascx";

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            // When the control is hidden here, it returns before any fields are assigned.
            // DataBind's first-request branch checks Visible and its verify-code branch checks
            // verifyCodeBlock, so the null fields are not used there.
            ForumThread forumThread = ForumPosts.GetThread(sbContext.ThreadID);
            if (forumThread == null)
            {
                Visible = false;
                return;
            }
            if (!Permissions.ValidatePermissions(forumThread.Forum, SpaceBuilder.Posts.Permissions.Permission.Reply, sbContext.User, forumThread))
            {
                Visible = false;
                return;
            }

            #region 每回复允许保存的最大字数控件
            maxLengthPerReplay = this.FindControl("MaxLengthPerReplay") as Literal;
            if (maxLengthPerReplay != null)
            {
                // The same limit text is used again as the validator's error message when a reply
                // is too long.
                maxLengthPerReplay.Text = string.Format("请您将字数限制在 {0} 以内", ForumConfiguration.Instance().MaxLengthPerReply);
            }
            #endregion

            userName = this.FindControl("UserName") as TextBox;
            postSubject = this.FindControl("PostSubject") as TextBox;
            postBody = this.FindControl("PostBody") as Editor;
            feedbackSaveButton = this.FindControl("FeedbackSaveButton") as LinkButton;
            if (feedbackSaveButton != null)
            {
                feedbackSaveButton.Click += new EventHandler(FeedbackSaveButton_Click);
            }

            verifyCodeBlock = this.FindControl("VerifyCodeBlock") as HtmlGenericControl;
         }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack)
                DataBind();
        }

        public override void DataBind()
        {
            // Makes sure AttachChildControls has run, because it decides Visible and assigns the
            // fields this method reads.
            EnsureChildControls();

            if (!Page.IsPostBack)
            {
                if (Visible)
                {
                    ForumThread thread = ForumPosts.GetThread(sbContext.ThreadID);
                    // The thread is looked up again rather than kept from AttachChildControls; a
                    // subject of "Hello" gives "Re:Hello".
                    postSubject.Text = "Re:" + thread.Subject;

                    if (userName != null)
                    {
                        // The box is display-only: the saved post takes its author from the
                        // context user, not from this text.
                        userName.Enabled = false;
                        if (sbContext.User.IsAnonymous)
                            userName.Text = "匿名用户";
                        else
                            userName.Text = sbContext.User.NickName;
                    }
                }
            }

            
            // verifyCode and verifyCodeImage are assigned only here, so any code that reads them
            // on postback must call DataBind first.
            if (UseVerifyCode && verifyCodeBlock != null)
            {
                verifyCodeBlock.Visible = true;
                verifyCode = this.FindControl("VerifyCode") as TextBox;
                verifyCodeImage = this.FindControl("VerifyCodeImage") as Image;

                verifyCodeImage.ImageUrl = GlobalUrls.Instance().VerifyCodeImage(4, 15, true, false);
                verifyCodeImage.ToolTip = "看不清？点击换一个验证码";
                // Each click adds another '?' to the image URL, so the browser sees a new address
                // and fetches a fresh image.
                verifyCodeImage.Attributes["onclick"] = "this.src=this.src+'?'";
            }
        }

        private void FeedbackSaveButton_Click(object sender, EventArgs e)
        {
            if (UseVerifyCode && verifyCodeBlock != null)
            {
                // The expected code is read from the cookie first. DataBind is then called because
                // it is the only place that assigns verifyCode; on postback it skips the prefill
                // and only sets up the code controls.
                string cookieCode = Globals.GetVerifyCodeFromCookie(this.Context);
                DataBind();

                // The entered code is trimmed and compared without regard to case under the
                // current culture, so " ab3d " matches a cookie value of "AB3D".
                if (!verifyCode.Text.Trim().Equals(cookieCode,StringComparison.CurrentCultureIgnoreCase))
                {
                    CustomValidator validator = this.FindControl("CustomValidatorVerifyCode") as CustomValidator;
                    if (validator != null)
                        validator.IsValid = false;

                    return;
                }
            }

            // Length is counted on the text left after StripAllTags removes the markup. With a
            // limit of 500, a body whose text is 520 characters long is rejected, whatever markup
            // it contains.
            if (HtmlUtils.StripAllTags(postBody.Text, true).Length > ForumConfiguration.Instance().MaxLengthPerReply)
            {
                CustomValidator replayValidator = this.FindControl("ReplayCustomValidator") as CustomValidator;
                if (replayValidator != null)
                {
                    replayValidator.ErrorMessage = string.Format("请您将字数限制在 {0} 以内", ForumConfiguration.Instance().MaxLengthPerReply);
                    replayValidator.IsValid = false;
                }

                return;
            }

            // Page.IsValid also includes the two custom validators set above and any other
            // validators in the skin.
            if (Page.IsValid)
            {
                #region Save
                ForumThread forumThread = ForumPosts.GetThread(sbContext.ThreadID);

                ForumPost forumPost = new ForumPost();
                forumPost.UserID = sbContext.User.UserID;
                forumPost.Author = sbContext.User.DisplayName;
                forumPost.ThreadID = forumThread.ThreadID;
                forumPost.SectionID = forumThread.SectionID;
                // The reply is attached under the thread's own post (its PostID) rather than under
                // another reply.
                forumPost.ParentID = forumThread.PostID;
                forumPost.Subject = postSubject.Text;
                forumPost.Body = postBody.Text;

                ForumPosts.CreatePost(forumPost, sbContext.User);
                // The redirect ends the response and goes to the thread's last-post view for the
                // new post.
                this.Context.Response.Redirect(ForumUrls.Instance().ClubChannelShowThreadGotoLastPost(CurrentClubDomainName, forumThread.ThreadID, forumPost.PostID),true);
                #endregion
            }
        }

        /// <summary>
        /// Anonymous requires a code only for unauthenticated requests, All always requires one,
        /// and None or any other option never does.
        /// </summary>
        private bool UseVerifyCode
        {
            get
            {
                switch (SiteSettingsManager.GetSiteSettings().VerifyCodeOption)
                {
                    case VerifyCodeOption.Anonymous:
                        return !this.Context.Request.IsAuthenticated;
                    case VerifyCodeOption.None:
                        return false;
                    case VerifyCodeOption.All:
                        return true;
                    default :
                        return false;
                }
            }
        }
    }
}
