/*
 * Renders a paged, sortable list of forum threads for the view mode given in the query string,
 * optionally limited to one club. OnInit reads the mode and the club ID, and AttachChildControls
 * finds the skin's controls and hooks the repeater and pager events. OnLoad runs BindData only on
 * the first request. BindData builds one ForumThreadQuery from the user's role, the club, the page
 * and the mode, then highlights the current mode's link, sets up the mode links and binds the
 * results. Each bound row is filled by forumThemes_ItemDataBound. Later pages arrive as postbacks,
 * where the pager event calls BindData again with the pager's new index.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MiroVel.Utils;
using MiroVel.Web.UI;
using MiroVel.Data.Utils;
using SpaceBuilder.Utils;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Forums.Controls
{
    public class ListThreads : ForumThemedControl
    {
        /// <summary>
        /// The control fields below are set by AttachChildControls and stay null when the skin
        /// lacks that control. BindData checks most of them for null before use.
        /// </summary>
        private int forumID = -1;
        private int clubID = -1;
        /// <summary>
        /// Shared by all rows of one binding. It is false until the first non-sticky row shows its
        /// RowSpace spacer, then true so that no later row shows one.
        /// </summary>
        private bool showRowSpace = false;
        SBContext sbContext = SBContext.Current;
        PagingDataSet<ForumThread> pds;
        HyperLink allThemes;
        HyperLink elitePost;
        HyperLink mostRecentPost;
        HyperLink unResolvedThemes;
        HyperLink myParticipatedThemes;
        HyperLink hotThemes;
        HtmlGenericControl forumGroupModeratorDiv;
        HyperLink forumGroupModerators;
        Literal todayReplayCount;
        Literal modeName;
        Repeater forumThemes;
        PostBackPager footPager;
		/// <summary>
		/// The page size defaults to the configured threads per page. DisplayItemCount can override
		/// it, and BindData reads it on each bind.
		/// </summary>
		private int displayItemCount = ForumConfiguration.Instance().ThreadsPerPage;

		/// <summary>
		/// Stored in ViewState as an int so the mode survives postbacks such as paging. When
		/// nothing is stored, the getter falls back to All.
		/// </summary>
		public ThreadViewMode ThreadViewMode
		{
			get { return ViewState["ThreadViewMode"] != null ? (ThreadViewMode)ViewState["ThreadViewMode"] : ThreadViewMode.All; }
			set { ViewState["ThreadViewMode"] = (int)value; }
		}
		protected override void OnInit(EventArgs e)
		{
			if (this.SkinName == null)
				this.SkinName = "Skin-ListThreads.ascx";
			// A missing mode reads as 0. A missing clubID stays -1, and BindData treats only
			// values above 0 as a club.
			ThreadViewMode = (ThreadViewMode)sbContext.GetIntFromQueryString("mode", 0);
			clubID = sbContext.GetIntFromQueryString("clubID", -1);
			base.OnInit(e);
		}
		protected override void AttachChildControls()
		{
			// Each lookup returns null if the skin lacks that control. The repeater and pager
			// handlers are attached here, so their events reach this control on every request,
			// postbacks included.
			allThemes = this.FindControl("AllThemes") as HyperLink;
			elitePost = this.FindControl("ElitePost") as HyperLink;
			mostRecentPost = this.FindControl("MostRecentPost") as HyperLink;
			unResolvedThemes = this.FindControl("UnResolvedThemes") as HyperLink;
			myParticipatedThemes = this.FindControl("MyParticipatedThemes") as HyperLink;
            forumGroupModeratorDiv = this.FindControl("ForumGroupModeratorDiv") as HtmlGenericControl;
            forumGroupModerators = this.FindControl("ForumGroupModerators") as HyperLink;
            hotThemes = this.FindControl("HotThemes") as HyperLink;
            todayReplayCount = this.FindControl("TodayReplayCount") as Literal;
			modeName = this.FindControl("ModeName") as Literal;
			forumThemes = this.FindControl("ForumThemes") as Repeater;
			forumThemes.ItemDataBound += new RepeaterItemEventHandler(forumThemes_ItemDataBound);
			footPager = this.FindControl("FootPager") as PostBackPager;
			footPager.PageIndexChanged += new PagerEventHandler(footPager_PageIndexChanged);
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Child controls must exist before BindData reads footPager.PageIndex and sets the
			// link texts.
			this.EnsureChildControls();
			// Binding happens only on the first request. On postbacks, a page change rebinds
			// through footPager_PageIndexChanged.
			if (!this.Page.IsPostBack)
			{
				// Participated mode lists the current user's threads, so an anonymous visitor goes
				// to the login handling before any query runs.
				if (sbContext.User.IsAnonymous && ThreadViewMode == ThreadViewMode.Participated)
					PermissionBase.RedirectOrExcpetion(SBExceptionType.NeedLogin, "请先登录！");
				BindData();
			}
		}
		private void BindData()
		{
			// Builds one query from role, club, page and mode, and fetches one page of threads. It
			// then sets up the mode links and binds the rows.
			ForumThreadQuery query = new ForumThreadQuery();

            // Users who are neither forum nor club administrators are limited to publicly shown
            // threads. Either admin role lifts that limit.
            if (!sbContext.User.IsForumAdministrator && !sbContext.User.IsClubAdministrator)
                query.PublicShow = true;
            else
                query.PublicShow = false;

            if(clubID > 0)
                query.ClubID = clubID;

            query.DisplayLocation = ForumDisplayLocation.All;

			// PageIndex is taken from the pager, so a page change event sees the new index here.
			query.PageIndex = footPager.PageIndex;
			query.PageSize = DisplayItemCount;
			// Each mode picks the sort order and any extra filters, sets the mode label, and gives
			// its own link the currentSelect class. For example, Hot sorts by hit count descending
			// and highlights hotThemes. Active only sets the sort and leaves the label and links
			// untouched.
			switch (ThreadViewMode)
			{
				case ThreadViewMode.Active:
					query.SortBy = SortThreadsBy.LastReplyDate;
					query.SortOrder = SortOrder.Descending;
					break;
				case ThreadViewMode.Recent:
					query.SortBy = SortThreadsBy.PostDate;
					query.SortOrder = SortOrder.Descending;
					if (modeName != null)
					{
						modeName.Text = "最新主题";
						if (mostRecentPost!=null)
							mostRecentPost.CssClass = "currentSelect";
					}
					break;
				case ThreadViewMode.Essential:
					query.IsEssential = true;
					query.SortBy = SortThreadsBy.Subject;
					query.SortOrder = SortOrder.Descending;
					if (modeName != null)
					{
						modeName.Text = "精华主题";
						if (elitePost!=null)
							elitePost.CssClass = "currentSelect";
					}
					break;
				case ThreadViewMode.All:
					query.SortBy = SortThreadsBy.LastReplyDate;
					query.SortOrder = SortOrder.Descending;
					if (modeName != null)
					{
						modeName.Text = "全部主题";
						if (allThemes!=null)
							allThemes.CssClass = "currentSelect";
					}
					break;
				case ThreadViewMode.Unresolved:
					query.SortBy = SortThreadsBy.Subject;
					query.SortOrder = SortOrder.Descending;
					query.Status = ThreadStatus.NotAnswered;
					if (modeName != null)
					{
						modeName.Text = "未解决的主题";
						if (unResolvedThemes!=null)
							unResolvedThemes.CssClass = "currentSelect";
					}
					break;
				case ThreadViewMode.Participated:
					// Overrides the role-based PublicShow and filters to threads in which the
					// current user takes part, whatever their visibility.
					query.PublicShow = false;
						query.SortBy = SortThreadsBy.Subject;
						query.SortOrder = SortOrder.Descending;
						query.UserID = sbContext.User.UserID;
						query.UserFilter = ThreadUsersFilter.Participants;
					if (modeName != null)
					{
						modeName.Text = "我参与的主题";
						if(myParticipatedThemes!=null)
							myParticipatedThemes.CssClass = "currentSelect";
					}
					break;
            case ThreadViewMode.Hot:
                query.SortBy = SortThreadsBy.HitTimes;
                query.SortOrder = SortOrder.Descending;
                if (modeName != null)
                {
                    modeName.Text = "热门主题";
                    if (hotThemes != null)
                        hotThemes.CssClass = "currentSelect";
                }
                break;
			}
			// pds may be null or empty. The link setup below still runs before the empty check.
			pds = ForumPosts.GetThreads(query);

            // Inside a club, the mode links point to that club's forum group page and the
            // moderator panel is shown. Otherwise the links point to the site-wide list by mode.
            // Neither branch builds a link for Active.
            if (clubID > 0)
            {
                if (forumGroupModeratorDiv != null)
                    forumGroupModeratorDiv.Visible = true;

                if (allThemes != null)
                {
                    allThemes.Text = "全部主题";
                    allThemes.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID, ThreadViewMode.All);
                }
                if (elitePost != null)
                {
                    elitePost.Text = "精华主题";
                    elitePost.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID, ThreadViewMode.Essential);
                }
                if (hotThemes != null)
                {
                    hotThemes.Text = "热门主题";
                    hotThemes.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID, ThreadViewMode.Hot);
                }
                if (mostRecentPost != null)
                {
                    mostRecentPost.Text = "最新主题";
                    mostRecentPost.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID, ThreadViewMode.Recent);
                }
                if (myParticipatedThemes != null)
                {
                    // The participated link is hidden from anonymous users, in line with the login
                    // requirement in OnLoad.
                    if (sbContext.User.IsAnonymous)
                    {
                        myParticipatedThemes.Visible = false;
                    }
                    else
                    {
                        myParticipatedThemes.Text = "我参与的主题";
                        myParticipatedThemes.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID, ThreadViewMode.Participated);
                    }
                }
                if (unResolvedThemes != null)
                {
                    // The unresolved link is hidden when thread status is disabled in the
                    // configuration.
                    if (!ForumConfiguration.Instance().EnableThreadStatus)
                        unResolvedThemes.Visible = false;
                    else
                    {
                        unResolvedThemes.Text = "未解决的主题";
                        unResolvedThemes.NavigateUrl = ForumUrls.Instance().ShowForumGroup(clubID, ThreadViewMode.Unresolved);
                    }
                }

                if (forumGroupModerators != null)
                {
                    // The owner's nickname is cut to 10 characters for display, and the full name
                    // is kept in the tooltip. When no owner is found, fixed placeholder text is
                    // shown instead.
                    ClubMember clubOwner = ClubMembers.GetClubOwner(clubID);
                    if (clubOwner != null)
                    {
                        forumGroupModerators.Text = StringUtils.Trim(clubOwner.Nickname, 10);
                        forumGroupModerators.ToolTip = clubOwner.Nickname;
                        forumGroupModerators.NavigateUrl = UserUrls.Instance().UserProfile(clubOwner.Username, clubOwner.UserType);
                    }
                    else
                    { 
                        forumGroupModerators.Text = "圈主失踪";
                    }
                }
            }
            else
            {
                if (allThemes != null)
                {
                    allThemes.Text = "全部主题";
                    allThemes.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.All);
                }
                if (elitePost != null)
                {
                    elitePost.Text = "精华主题";
                    elitePost.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.Essential);
                }
                if (hotThemes != null)
                {
                    hotThemes.Text = "热门主题";
                    hotThemes.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.Hot);
                }
                if (mostRecentPost != null)
                {
                    mostRecentPost.Text = "最新主题";
                    mostRecentPost.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.Recent);
                }
                if (myParticipatedThemes != null)
                {
                    if (sbContext.User.IsAnonymous)
                    {
                        myParticipatedThemes.Visible = false;
                    }
                    else
                    {
                        myParticipatedThemes.Text = "我参与的主题";
                        myParticipatedThemes.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.Participated);
                    }
                }
                if (unResolvedThemes != null)
                {
                    if (!ForumConfiguration.Instance().EnableThreadStatus)
                        unResolvedThemes.Visible = false;
                    else
                    {
                        unResolvedThemes.Text = "未解决的主题";
                        unResolvedThemes.NavigateUrl = ForumUrls.Instance().ListThreadsByMode(ThreadViewMode.Unresolved);
                    }
                }
            }
			// With no results the method stops here, so the repeater is not rebound and the pager
			// total is not updated.
			if (pds == null || pds.Records.Count <= 0)
				return;
			#region 设置数据源
			if (forumThemes != null)
			{
                forumThemes.DataSource = pds.Records;
				forumThemes.DataBind();
			}
			if (footPager != null)
			{
				// The pager gets the total across all pages and the page size the query used.
				footPager.TotalRecords = pds.TotalRecords;
				footPager.PageSize = query.PageSize;
			}
			#endregion
		}
		/// <summary>
		/// Rebinds with the pager's new PageIndex. The mode comes back from ViewState.
		/// </summary>
		void footPager_PageIndexChanged(object sender, PagerEventArgs e)
		{
			BindData();
		}
		/// <summary>
		/// Fills one row from its ForumThread and skips header, footer and separator rows. Every
		/// control lookup allows a skin that omits that control.
		/// </summary>
		void forumThemes_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				ForumThread forumThread = (ForumThread)e.Item.DataItem;
				if (forumThread != null)
				{
					#region GotoButton
					Image GotoButton = e.Item.FindControl("GotoButton") as Image;
					if (GotoButton != null)
					{
						GotoButton.ImageUrl = "~/Utility/Icons/post_go.gif";
					}
					#endregion
					#region ShowLeastReplay
					HyperLink ShowLeastReplay = e.Item.FindControl("ShowLeastReplay") as HyperLink;
					if (ShowLeastReplay != null)
					{
						ShowLeastReplay.NavigateUrl = ForumUrls.Instance().ShowThreadGotoLastPost(forumThread.ThreadID, forumThread.MostRecentPostID);
					}
					#endregion
					#region PosterName
					HyperLink PosterName = e.Item.FindControl("PosterName") as HyperLink;
					if (PosterName != null)
					{
                        // The last poster and date describe the latest reply, so they are hidden
                        // for threads with no replies. The poster link is set only for a positive
                        // author ID; otherwise the name stays plain text.
                        if (forumThread.ReplyCount > 0)
                        {
                            PosterName.Text = Formatter.FormatUsername(forumThread.MostRecentPostAuthorID, forumThread.MostRecentPostAuthor);
                            if (forumThread.MostRecentPostAuthorID > 0)
                            {
                                PosterName.NavigateUrl = UserUrls.Instance().UserChannelHome(forumThread.MostRecentPostAuthorID, UserDomainMenuType.Forum);
                                PosterName.Target = "_blank";
                            }
                        }
                        else
                        {
                            PosterName.Visible = false;
                        }
					}
					#endregion
					#region PostDate
					Literal PostDate = e.Item.FindControl("PostDate") as Literal;
					if (PostDate != null)
					{
                        if (forumThread.ReplyCount > 0)
                        {
                            PostDate.Text = Formatter.FormatFriendlyDate(forumThread.LastRepliedDate);
                        }
                    else
                    {
                        PostDate.Visible = false;
                    }
					}
					#endregion
					#region ThreadForum
					HyperLink ThreadForum = e.Item.FindControl("ThreadForum") as HyperLink;
					if (ThreadForum != null)
					{
						ThreadForum.Text = forumThread.Forum.SectionName;
						ThreadForum.NavigateUrl = ForumUrls.Instance().ShowForum(forumThread.Forum.SectionID);
					}
					#endregion
					#region StatusHelper
					HelpIcon StatusHelper = e.Item.FindControl("StatusHelper") as HelpIcon;
					if (StatusHelper != null)
					{
						// Locked and unset statuses hide the helper, and Answered and NotAnswered
						// get their label. Any other value leaves the skin's defaults.
						switch (forumThread.Status)
						{
							case ThreadStatus.Lock:
								StatusHelper.Visible = false;
								break;
							case ThreadStatus.NotSet:
								StatusHelper.Visible = false;
								break;
							case ThreadStatus.Answered:
								StatusHelper.Text = "已解决";
								break;
							case ThreadStatus.NotAnswered:
								StatusHelper.Text = "未解决";
								break;
						}
					}
					#endregion
					#region ThreadStatusImage
					Image ThreadStatusImage = e.Item.FindControl("ThreadStatusImage") as Image;
					if (ThreadStatusImage != null)
					{
						// The image is made visible only for essential threads. For other threads
						// its visibility stays as the skin set it.
						if (forumThread.IsEssential)
						{
							ThreadStatusImage.Visible = true;
							ThreadStatusImage.ImageUrl = WebUtils.ApplicationPath + "/Utility/Icons/icon_IsEssential.gif";
						}
					}
					#endregion
					#region ReplayTimes
					Literal ReplayTimes = e.Item.FindControl("ReplayTimes") as Literal;
                    if (ReplayTimes != null)
                    { 
                        ReplayTimes.Text = forumThread.ReplyCount.ToString();
                    }
					#endregion
					#region HitTimes
					Literal HitTimes = e.Item.FindControl("HitTimes") as Literal;
					if (HitTimes != null)
					{
                        HitTimes.Text = Convert.ToString(forumThread.HitTimes);
					}
					#endregion
					#region ThemePostAutor
					HyperLink ThemePostAutor = e.Item.FindControl("ThemePostAutor") as HyperLink;
					if (ThemePostAutor != null)
					{
						ThemePostAutor.Text = Formatter.FormatUsername(forumThread.UserID, forumThread.User.NickName);
						ThemePostAutor.NavigateUrl = UserUrls.Instance().UserChannelHome(forumThread.UserID, UserDomainMenuType.Forum);
						ThemePostAutor.Target = "_blank";
					}
					#endregion
					#region ThemePostTime
					Literal ThemePostTime = e.Item.FindControl("ThemePostTime") as Literal;
					if (ThemePostTime != null)
					{
						ThemePostTime.Text = Formatter.FormatFriendlyDate(forumThread.PostDate);
					}
					#endregion
					#region StatusIcon
					Literal StatusIcon = e.Item.FindControl("StatusIcon") as Literal;
					if (StatusIcon != null)
					{
						StatusIcon.Text = ForumFormatter.StatusIcon(forumThread);
					}
					#endregion
					#region ThemeTitle
					HyperLink ThemeTitle = e.Item.FindControl("ThemeTitle") as HyperLink;
					if (ThemeTitle != null)
					{
						// The subject is HTML-encoded because HyperLink text is rendered as
						// markup.
						ThemeTitle.Text = HttpUtility.HtmlEncode(forumThread.Subject);
						ThemeTitle.NavigateUrl = ForumUrls.Instance().ShowThread(forumThread.ThreadID);
					}
					#endregion
					#region ReplayPages
					// The thread pager receives the post ID, thread ID and reply count for this
					// row.
					ThreadPager ReplayPages = e.Item.FindControl("ReplayPages") as ThreadPager;
					if (ReplayPages != null)
					{
						ReplayPages.PostID = forumThread.PostID;
                        ReplayPages.ReplyCount = forumThread.ReplyCount;
						ReplayPages.ThreadID = forumThread.ThreadID;
					}
					#endregion
					#region RowSpace
					HtmlGenericControl RowSpace = e.Item.FindControl("RowSpace") as HtmlGenericControl;
					if (RowSpace != null)
					{
                        // Shows the spacer only on the first non-sticky row. With rows sticky,
                        // sticky, normal, normal, the third row gets it, and showRowSpace then
                        // blocks the fourth.
                        if (!(forumThread.IsSticky || showRowSpace))
                        {
                            RowSpace.Visible = true;
                            showRowSpace = true;
                        }
					}
					#endregion
				}
			}
		}

		/// <summary>
		/// Must be set before OnLoad to change the page size. BindData copies it into the query and
		/// the pager.
		/// </summary>
		public int DisplayItemCount
		{
			get { return displayItemCount; }
			set { displayItemCount = value; }
		}
	}
}
