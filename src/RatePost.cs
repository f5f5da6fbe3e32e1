/*
 * Shows six rating links for a post and records the clicked rating against that post's thread.
 * AttachChildControls gives each skin link a rate from 0 to 5 and a label, and points all of them
 * at one click handler. Render shows nothing to anonymous users or to the post's own author. Post
 * keeps only the PostID in view state and reloads the post on postback, so the click handler can
 * still reach the thread.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI;

using MiroVel.Utils;
using MiroVel.Web.UI;

using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Controls;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Controls;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 帖子评分
    /// </summary>
    public class RatePost : ClubDomainThemedControl
    {
        SBContext wlContext;
        Post _post;

        /// <summary>
        /// The handler copies this value into Rating.ApplicationType. It is Threads here, and
        /// subclasses can override it.
        /// </summary>
        protected virtual ApplicationType ApplicationType
        {
            get
            {
                return ApplicationType.Threads;
            }
        }

        protected override void OnInit(EventArgs e)
        {            
            if (SkinName == null)
                SkinName = "Forums/Skin-RatePost.ascx";

            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            // Direct casts are used, so the skin must contain all six named LinkButtons. Each
            // CommandArgument holds the rate that RateTopic_Click parses.
            LinkButton rateZero = (LinkButton)this.FindControl("RateZero");
            rateZero.CommandArgument = "0";
            rateZero.Text = "糟糕";
            rateZero.Click += new EventHandler(RateTopic_Click);

            LinkButton rateOne = (LinkButton)this.FindControl("RateOne");
            rateOne.CommandArgument = "1";
            rateOne.Text = "差";
            rateOne.Click += new EventHandler(RateTopic_Click);

            LinkButton rateTwo = (LinkButton)this.FindControl("RateTwo");
            rateTwo.CommandArgument = "2";
            rateTwo.Text = "勉强";
            rateTwo.Click += new EventHandler(RateTopic_Click);

            LinkButton rateThree = (LinkButton)this.FindControl("RateThree");
            rateThree.CommandArgument = "3";
            rateThree.Text = "一般";
            rateThree.Click += new EventHandler(RateTopic_Click);

            LinkButton rateFour = (LinkButton)this.FindControl("RateFour");
            rateFour.CommandArgument = "4";
            rateFour.Text = "良好";
            rateFour.Click += new EventHandler(RateTopic_Click);

            LinkButton rateFive = (LinkButton)this.FindControl("RateFive");
            rateFive.CommandArgument = "5";
            rateFive.Text = "优秀";
            rateFive.Click += new EventHandler(RateTopic_Click);
        }

#region override Render

        protected override void Render(HtmlTextWriter writer)
        {            
            // 作者不能对自己的帖子评分
            if (wlContext.User.UserID == Post.User.UserID || wlContext.User.IsAnonymous)
            {
                // In this case nothing is written for this request; all other users get the normal
                // render.
                Visible = false;
            }
            else
                base.Render(writer);
        }

#endregion

        /// <summary>
        /// The sender's CommandArgument gives the rate, so clicking RateThree records 3. The rating
        /// is stored against Post.ThreadID, not against the post's own ID.
        /// </summary>
        private void RateTopic_Click(object sender, EventArgs e)
        {
            LinkButton btn = (LinkButton)sender;

            Rating rating = new Rating();
            rating.ApplicationType = this.ApplicationType;
            rating.UserID = SBContext.Current.User.UserID;
            rating.Author = SBContext.Current.User.DisplayName;
            rating.ThreadID = Post.ThreadID;
            rating.Rate = int.Parse(btn.CommandArgument);

            Ratings.Rate(rating);
        }

        /// <summary>
        /// The getter uses the cached post if there is one; otherwise it reloads it from the PostID
        /// in view state, and returns null when none was stored. The setter stores the ID, or
        /// removes it when given null, so the post survives postbacks without being serialized.
        /// </summary>
        public Post Post
        {
            get
            {
                if (_post == null)
                {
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
    }
}
