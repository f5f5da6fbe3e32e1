/*
 * Renders the posts of a thread as a repeater, one item per ForumPost in the assigned PostSet. The
 * page sets PostSet, Forum and optionally NumStart and IsOlnyDisplayTopicAD, then calls Bind,
 * which resolves the current user's forum permission and data-binds the post list. For each item
 * or alternating item, the ItemDataBound handler hooked in OnInit finds named child controls in
 * the template and fills whichever exist. It supplies the post, its author, button visibility from
 * permissions, a floor label and ad owner settings. The floor counter is kept across item events
 * and is not reset by Bind.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Forums;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Advertisings.Controls;
using SpaceBuilder.Utils;
using MiroVel.Common;

namespace SpaceBuilder.Forums.Controls
{
	public class ForumPostRepeater : System.Web.UI.WebControls.Repeater
	{
		//启用匿名发表开关
		private bool siteEnableUserPostingAsAnonymous = false;

		/// <summary>
		/// 主贴楼层计算
		/// </summary>
		private int floorNum = 1;

		/// <summary>
		/// 帖子集合
		/// </summary>
		private PostSet postSet = null;

		/// <summary>
		/// Source of the permission resolved in Bind, so it must be set before Bind is called.
		/// </summary>
		private Forum forum = null;
		
		//楼层开始标识
		private int numStart = 0;
		/// <summary>
		/// 帖子仅显示主题帖广告
		/// </summary>
		private bool isOlnyDisplayTopicAD = true;

		/// <summary>
		/// Taken from SBContext.Current in OnInit, so both Bind and every item event can use it.
		/// </summary>
		private SBContext sbContext;
		/// <summary>
		/// Resolved once per Bind for the current user; its Delete and Edit flags drive button
		/// visibility on every item.
		/// </summary>
		private ForumPermission permission;
		private User user;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			this.sbContext = SBContext.Current;

			// Wiring the handler in OnInit puts it in place before any DataBind call.
			this.ItemDataBound += new RepeaterItemEventHandler(ForumPostRepeater_ItemDataBound);
		}

		public void Bind()
		{
			user = this.sbContext.User;
			// Permission is resolved before binding because the item handler reads it. When
			// PostSet is null or has no posts, no DataBind happens and no items are bound.
			this.permission = forum.ResolvePermission(user);

			if (this.postSet != null && this.postSet.Posts.Count > 0)
			{
				DataSource = this.postSet.Posts;
				this.DataBind();
			}
		}

		/// <summary>
		/// Format for a named HTML anchor; with a post ID of 42 it yields &lt;a
		/// name="42"&gt;&lt;/a&gt;.
		/// </summary>
		private const string anchortag = "<a name=\"{0}\"></a>";

		private string Anchor(int ID)
		{
			return string.Format(anchortag, ID);
		}

		/// <summary>
		/// Runs once per bound row, skipping header, footer and separator rows and any data item
		/// that is not a ForumPost. Each template control is looked up by ID and only filled when
		/// found.
		/// </summary>
		void ForumPostRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{

				ForumPost post = e.Item.DataItem as ForumPost;
				if (post == null) return;
				User author = post.User;

				HtmlGenericControl ReplayControlDiv = e.Item.FindControl("ReplayControlDiv") as HtmlGenericControl;
				ForumImageButton ReplyButton = (ForumImageButton)e.Item.FindControl("ReplyButton");
				ForumImageButton QuoteButton = (ForumImageButton)e.Item.FindControl("QuoteButton");
				ForumImageButton DeleteButton = (ForumImageButton)e.Item.FindControl("DeleteButton");
				ForumImageButton EditButton = (ForumImageButton)e.Item.FindControl("EditButton");
				ModerationMenu ModerationMenu = (ModerationMenu)e.Item.FindControl("ModerationMenu");

				UserOnlineStatus OnlineStatus = (UserOnlineStatus)e.Item.FindControl("OnlineStatus");
				UserAvatar Avatar = (UserAvatar)e.Item.FindControl("Avatar");
				Literal Username = (Literal)e.Item.FindControl("Username");

				RoleIcons RoleIcon = (RoleIcons)e.Item.FindControl("RoleIcon");
				UserAttribute JoinedAttribute = (UserAttribute)e.Item.FindControl("JoinedAttribute");
				UserAttribute LocationAttribute = (UserAttribute)e.Item.FindControl("LocationAttribute");
				UserAttribute PostsAttribute = (UserAttribute)e.Item.FindControl("PostsAttribute");
				UserAttribute RankAttribute = (UserAttribute)e.Item.FindControl("RankAttribute");

				Literal Emoticon = (Literal)e.Item.FindControl("Emoticon");
				Literal Subject = (Literal)e.Item.FindControl("Subject");

				TextPost PostView = (TextPost)e.Item.FindControl("PostView");
				HtmlAnchor PostAnchor = (HtmlAnchor)e.Item.FindControl("PostAnchor");
				Literal PostIPAddress = (Literal)e.Item.FindControl("PostIPAddress");
				HyperLink ReportLink = (HyperLink)e.Item.FindControl("ReportLink");

				//帖子签名
				PostSignature PostSignatureControl = e.Item.FindControl("PostSignature") as PostSignature;
				Literal FloorControl = (Literal)e.Item.FindControl("Floor");
				bool canReply=true;

                HtmlAnchor smallerLink = e.Item.FindControl("Smaller") as HtmlAnchor;
                HtmlAnchor largerLink = e.Item.FindControl("Larger") as HtmlAnchor;
                HtmlGenericControl divPostContent = e.Item.FindControl("PostContent") as HtmlGenericControl;

                // 返回顶部
                HyperLink toTopHyperLink = e.Item.FindControl("ToTop") as HyperLink;
                System.Web.UI.WebControls.Image toTopImage = e.Item.FindControl("ToTopImage") as System.Web.UI.WebControls.Image;

                //头像下用户关联广告
                AdvertisingShow advertisingShowPostAdUser = e.Item.FindControl("AdvertisingShowUser") as AdvertisingShow;
                //帖子顶部关联跟帖广告[0.9.1.0.1423]
                AdvertisingShow advertisingShowPostAdSeparator = e.Item.FindControl("AdvertisingShowSeparator") as AdvertisingShow;

                if(toTopImage!=null)
                {
                    toTopImage.ImageUrl = "~/Utility/Icons/top.gif";
                }
                if (toTopHyperLink != null)
                {
                    // Points back to the current raw URL with the #Top fragment.
                    toTopHyperLink.NavigateUrl = sbContext.RawUrl + "#Top";
                }
                // The font size links pass the content div's client ID to a client-side
                // setFontSize function, with 0 for smaller and 1 for larger.
                if (divPostContent != null)
                {
                    if (smallerLink != null)
                    {
                        smallerLink.HRef = string.Format("javascript:setFontSize('{0}',0);", divPostContent.ClientID);
                    }
                    if (largerLink != null)
                    {
                        largerLink.HRef = string.Format("javascript:setFontSize('{0}',1);", divPostContent.ClientID);
                    }
                }
				if(PostSignatureControl!=null)PostSignatureControl.Post = post;
                //关联跟帖帖子广告
                if (advertisingShowPostAdSeparator != null)
                {
                    // The separator ad uses owner ID 0 and the ForumPostSeparator type instead of
                    // an automatically calculated owner. With IsOlnyDisplayTopicAD true it is
                    // hidden past the first floor: with NumStart 0 only the first item shows it,
                    // and with NumStart 20 every item hides it. floorNum is read here before the
                    // floor block increments it.
                    advertisingShowPostAdSeparator.IsAllowAutoCalcCurrentOwner = false;
                    advertisingShowPostAdSeparator.OwnerID = 0;
                    advertisingShowPostAdSeparator.OwnerType = AdvertisingOwnerType.ForumPostSeparator;
                    if (isOlnyDisplayTopicAD)
                    {
                        if (floorNum + NumStart > 1)
                        {
                            advertisingShowPostAdSeparator.Visible = false;
                        }
                    }
                }
				//删除主题需要删除主题权限[20120313]
				if (ReplayControlDiv != null)
				{
					// The reply control div is hidden unless the current user holds DeleteAnyPost
					// for the post's forum on the thread of this PostSet.
					if (!Permissions.ValidatePermissions(post.Forum, Permission.DeleteAnyPost, this.sbContext.User, PostSet.Thread))
					{
						ReplayControlDiv.Visible = false;
					}
				}
				if (FloorControl != null)
				{

					// The floor is floorNum plus NumStart. With NumStart 0 the first item gets the
					// topic-starter label and the second gets 2楼; with NumStart 20 the first item
					// is 21楼. floorNum only advances when a Floor control exists in the template.
					if (floorNum + NumStart > 1)
					{
						FloorControl.Text = string.Format("{0}楼", floorNum+NumStart);
					}
					else
					{
						FloorControl.Text = "楼主";
					}
					floorNum++;
				}

				if (ReplyButton != null)
				{
					ReplyButton.Post = post;
					ReplyButton.Visible = canReply;
				}
				if (QuoteButton != null)
				{
					QuoteButton.Post = post;
					QuoteButton.Visible = canReply;
				}
				if (DeleteButton != null)
				{
					DeleteButton.Post = post;
					DeleteButton.Visible = this.permission.Delete;
				}

				if (EditButton != null)
				{
					// The root post of a question thread never shows the edit button; other posts
					// show it according to the Edit permission.
					if (post.ParentID == ForumPost.BaseID && post.PostType == PostContentType.Question)
						EditButton.Visible = false;
					else
					{
						EditButton.Post = post;
						EditButton.Visible = this.permission.Edit;
					}
				}

				if (ModerationMenu != null)
				{
					ModerationMenu.Post = post;
					ModerationMenu.Forum = post.Forum;

					// A moderation action on any item raises PostModerateRefresh, which reloads
					// the page.
					ModerationMenu.PostModerateRefresh += new System.EventHandler(this.ModerationMenu_PostModerateRefresh);
				}

				// An author is cloaked only when the post belongs to the anonymous user and
				// anonymous posting is switched on. The flag goes to each author-related control
				// along with the user.
				bool cloaked = post.UserID == Users.GetAnonymousUser().UserID && siteEnableUserPostingAsAnonymous;
				if (OnlineStatus != null)
				{
					OnlineStatus.User = author;
					OnlineStatus.IsCloakedUser = cloaked;
				}

				if (Avatar != null)
				{
					Avatar.User = author;
					Avatar.IsCloakedUser = cloaked;
				}

				if (Username != null)
					Username.Text = Formatter.FormatUsername(author.UserID, post.Author, cloaked);

				if (RoleIcon != null)
				{
					RoleIcon.User = author;
					RoleIcon.IsCloakedUser = cloaked;
				}

				if (JoinedAttribute != null)
				{
					JoinedAttribute.User = author;
					JoinedAttribute.IsCloakedUser = cloaked;
				}

				if (LocationAttribute != null)
				{
					LocationAttribute.User = author;
					LocationAttribute.IsCloakedUser = cloaked;
				}

				if (PostsAttribute != null)
				{
					PostsAttribute.User = author;
					PostsAttribute.IsCloakedUser = cloaked;
				}

				if (RankAttribute != null)
				{
					RankAttribute.User = author;
					RankAttribute.IsCloakedUser = cloaked;
				}

				// The subject is HTML-encoded before the anchor markup is appended, so the subject
				// renders as text while the anchor stays markup.
				if (Subject != null)
					Subject.Text = string.Format("{0}{1}", HttpUtility.HtmlEncode(post.Subject), Anchor(post.PostID));

				if (PostView != null)
				{
					// Only Html and Markdown posts are assigned to the viewer; any other content
					// type leaves PostView without a post.
					switch (post.PostType)
					{
						case PostContentType.Html:
							PostView.Post = post;
							break;

						//格式内容模式处理
						case PostContentType.Markdown:
							PostView.Post = post;
							break;

					}
				}

				if (PostAnchor != null)
					PostAnchor.Name = post.PostID.ToString();

				if (PostIPAddress != null)
					PostIPAddress.Text = Formatter.PostIPAddress(post.UserHostAddress);

				//处理头像下广告
				if (advertisingShowPostAdUser != null)
				{
					//设置用户关联广告
					advertisingShowPostAdUser.IsAllowAutoCalcCurrentOwner = false;
					// The avatar ad is tied to the post author's user ID instead of an
					// automatically computed owner.
					advertisingShowPostAdUser.OwnerType =  AdvertisingOwnerType.User;
					//广告的所属者ID是ForumPost的用户的ID
					advertisingShowPostAdUser.OwnerID = post.User.UserID;
				}
            }
        }

        private void ModerationMenu_PostModerateRefresh(object sender, EventArgs e)
        {
            // Redirects to the current URL and ends the response, so the page is requested again
            // after moderation.
            HttpContext.Current.Response.Redirect(HttpContext.Current.Request.Url.ToString(), true);
        }

		public PostSet PostSet
		{
			get
			{
				return postSet;
			}
			set
			{
				postSet = value;
			}
		}

		public Forum Forum
		{
			get
			{
				return forum;
			}
			set
			{
				forum = value;
			}
		}

		/// <summary>
		/// Offset added to each item's floor counter, so numbering continues from it.
		/// </summary>
		public int NumStart
		{
			get
			{
				return numStart;
			}
			set
			{
				numStart = value;
			}
		}

		/// <summary>
		/// When true, the separator ad shows only where floorNum plus NumStart equals 1.
		/// </summary>
		public bool IsOlnyDisplayTopicAD
		{
			get
			{
				return isOlnyDisplayTopicAD;
			}
			set
			{
				isOlnyDisplayTopicAD = value;
			}
		}
    }
}
