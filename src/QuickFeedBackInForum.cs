/*
 * Renders a quick-reply form under a forum thread and creates the reply. AttachChildControls hides
 * the control when the thread is missing (skipping the field lookup) or the user lacks reply
 * permission, and otherwise finds the skin's fields. DataBind prefills the subject and name and,
 * when the site setting asks for it, shows a verification-code image. The save click checks the
 * code, the stripped-text length limit and page validity, then creates the post and redirects to
 * it.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Configuration;

using MiroVel.Common;
using MiroVel.Utils;

namespace SpaceBuilder.Forums.Controls
{ 
	/// <summary>
	/// 论坛帖子页中的快速反馈控件。
	/// </summary>
	public class QuickFeedBackInForum : ForumThemedControl
	{
		
		SBContext sbContext = SBContext.Current;

		TextBox postSubject;
        Editor postBody;
		CustomValidator replayCustomValidator;
		
		LinkButton feedbackSaveButton;
		TextBox userName;

		Literal replayWordsCountRestrict;

		System.Web.UI.HtmlControls.HtmlGenericControl verifyCodeBlock;
		TextBox verifyCode;
		Image verifyCodeImage;

		/// <summary>
		/// The default skin is set only when none was given, and before base.OnInit runs.
		/// </summary>
		protected override void OnInit(System.EventArgs e)	{
			if (SkinName == null)
				SkinName =  "Skin-QuickFeedback.ascx";

			base.OnInit(e);
		}

		protected override void AttachChildControls() {	
			User siteUser = sbContext.User;
			
			ForumThread thread = ForumPosts.GetThread(sbContext.ThreadID,true);
			// A missing thread hides the control and returns before any child controls are looked
			// up.
			if (thread == null )	{
				this.Visible = false;
				return;
			}
			//根据设置决定是否显示控件
			if(!SpaceBuilder.Posts.Permissions.Permissions.ValidatePermissions(thread.Forum, SpaceBuilder.Posts.Permissions.Permission.Reply, sbContext.User, thread))
				this.Visible = false;

			Forum forum = SpaceBuilder.Forums.Components.Forums.GetForum(thread.SectionID);

			postSubject = FindControl("PostSubject") as TextBox;

			replayWordsCountRestrict = this.FindControl("ReplayWordsCountRestrict") as Literal;
			// This text and the validator message both quote MaxLengthPerReply, so the hint and
			// the error stay consistent.
			if(replayWordsCountRestrict!=null){
				replayWordsCountRestrict.Text=string.Format("请您将字数限制在 {0} 以内",ForumConfiguration.Instance().MaxLengthPerReply);
            }
            userName = FindControl("UserName") as TextBox;
            postBody = FindControl("PostBody") as Editor;
	
			replayCustomValidator = FindControl("ReplayCustomValidator") as CustomValidator;
			if(replayCustomValidator!=null){
				replayCustomValidator.ErrorMessage=string.Format("请您将字数限制在 {0} 以内",ForumConfiguration.Instance().MaxLengthPerReply);
			}
			feedbackSaveButton = FindControl("FeedbackSaveButton") as LinkButton;
			if(feedbackSaveButton!=null){
				feedbackSaveButton.Click+=new EventHandler(FeedbackSaveButton_Click);
			}
			this.verifyCodeBlock = this.FindControl("VerifyCodeBlock") as System.Web.UI.HtmlControls.HtmlGenericControl;
		}

		protected override void OnLoad(EventArgs e)	{
			base.OnLoad (e);
			EnsureChildControls();
			// Only the first load binds here; the click handler rebinds on postback itself.
			if(!Page.IsPostBack) DataBind();
		}

        public override void DataBind()
        {
			EnsureChildControls();
            // Prefill happens only for a visible control on first load: the subject becomes "Re:"
            // plus the thread subject, and the name box is disabled and filled with the user's
            // nickname.
            if (Visible && !Page.IsPostBack)
            {
                ForumThread thread = ForumPosts.GetThread(sbContext.ThreadID, true);
                postSubject.Text = "Re:" + thread.Subject;
                if (userName != null)
                {
                    userName.Enabled = false;
                    userName.Text = sbContext.User.NickName;
                }
            }

            // Runs on postbacks too. verifyCode and verifyCodeImage are only looked up here, so
            // any code reading them must call DataBind first.
            if (UseVerifyCode && verifyCodeBlock != null)
            {
                verifyCodeBlock.Visible = true;

                verifyCode = FindControl("VerifyCode") as TextBox;
                verifyCodeImage = FindControl("VerifyCodeImage") as Image;
                verifyCodeImage.ImageUrl = GlobalUrls.Instance().VerifyCodeImage(4, 15, true, false);
                verifyCodeImage.ToolTip = "看不清？点击换一个验证码";
                // Appending ? on click makes the browser request a fresh image.
                verifyCodeImage.Attributes["onclick"] = "this.src=this.src+'?'";
            }
        }

		private void FeedbackSaveButton_Click(object sender, EventArgs e){
			//先判断验证码
            if (UseVerifyCode && verifyCodeBlock != null)
            {
                // The expected code comes from a cookie. DataBind then sets verifyCode so the
                // trimmed input can be compared with it, ignoring case.
                string verifyCodeString = SpaceBuilder.Components.Globals.GetVerifyCodeFromCookie(Context);
                DataBind();
                if (!verifyCode.Text.Trim().Equals(verifyCodeString, StringComparison.CurrentCultureIgnoreCase))
                {
                    CustomValidator verifyCodeValidator = this.FindControl("CustomValidatorVerifyCode") as CustomValidator;
                    // A wrong code marks the validator invalid and stops before the length check.
                    if (verifyCodeValidator != null) verifyCodeValidator.IsValid = false;
                    return;
                }
            }

			// Length is counted on the body with all tags stripped, so markup does not count
			// toward MaxLengthPerReply.
			if(HtmlUtils.StripAllTags(postBody.Text,true).Length>ForumConfiguration.Instance().MaxLengthPerReply){
				replayCustomValidator.IsValid = false;
                return;
			}
			#region 保证正常
			if(Page.IsValid)	{
				//从threadID得到主题
				ForumThread thread = ForumPosts.GetThread(sbContext.ThreadID,true);
				ForumPost post = new ForumPost();
				
				post.UserID = sbContext.User.UserID;
				post.Author = sbContext.User.DisplayName; 
				post.ThreadID = thread.ThreadID;
				post.SectionID = thread.SectionID;
				// The reply's parent is the thread's own post, and its body is stored as HTML.
				post.ParentID = thread.PostID;
				post.Subject = postSubject.Text;
				post.Body = postBody.Text;
				post.PostType = PostContentType.Html;
				
				ForumPosts.CreatePost(post, sbContext.User);
                // The redirect uses post.PostID read after CreatePost and ends the response,
                // landing on the thread's last post.
                Context.Response.Redirect(ForumUrls.Instance().ShowThreadGotoLastPost(thread.ThreadID, post.PostID), true);

			}
			#endregion 
		}

        #region State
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
                        return (!Context.Request.IsAuthenticated);
                    case VerifyCodeOption.None:
                        return false;
                    case VerifyCodeOption.All:
                        return true;
                    default:
                        return false;
                }
            }
        }
        #endregion
    }
}
