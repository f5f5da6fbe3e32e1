/*
 * Lists forum threads of the user who owns the current user domain, either the threads they
 * started or the ones they took part in. The isSponsor query value picks the view and defaults to
 * started threads. OnInit picks the skin file and captures the request context.
 * AttachChildControls looks the skin's controls up by ID, and OnLoad binds on the first request;
 * after that, only a pager page change rebinds. BindData sets the tab links, marks the selected
 * tab and sets the titles, then queries one page of threads. The ItemDataBound handler fills each
 * row with shortened names and links chosen by where the thread's forum is displayed.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Utils;
using System.Web.UI.HtmlControls;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Friends.Components;
using MiroVel.Data.Components;
using SpaceBuilder.Configuration;
using MiroVel.Data.Utils;
using MiroVel.Utils;
using SpaceBuilder.Forums.Components;
using System.Web.UI;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 论坛管理
    /// </summary>
    public class ManageMyForums : UserDomainThemedControl
    {
        #region Fields

        /// <summary>
        /// Set in OnInit. OnLoad reads the query string and the domain name from it.
        /// </summary>
        private SBContext sbContext;

        private Literal pageTitle;

        private PostBackPager pager;
        private Repeater forumThreadRepeater;
        private HtmlContainerControl clubsOwnerLi;
        private HtmlContainerControl clubsJoinLi;
        private HtmlContainerControl eventsOwnerLi;
        private HtmlContainerControl eventsJoinLi;
        private HtmlContainerControl forumsOwnerLi;
        private HtmlContainerControl forumsJoinLi;
        private HyperLink clubsOwner;
        private HyperLink clubsJoin;
        private HyperLink eventsOwner;
        private HyperLink eventsJoin;
        private HyperLink forumsOwner;
        private HyperLink forumsJoin;

        #endregion

        #region Overridden Functions

        /// <summary>
        /// 加载SkinFile
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // 传入默认的皮肤ID和SkinFileName
            if (SkinName == null) ExternalSkinFileName = "Spoor/Skin-ManageMyForums.ascx";
            else ExternalSkinFileName = SkinName;

            sbContext = SBContext.Current;

            base.OnInit(e);
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Makes sure the skin is loaded and the fields from AttachChildControls are assigned
            // before BindData dereferences them.
            EnsureChildControls();

            // A missing isSponsor defaults to true, so the started-threads view shows. This runs
            // on every load, including the pager postback, so BindData always sees the current
            // mode.
            IsSponsor = sbContext.GetBoolFromQueryString("isSponsor", true);
            UserDomainName = sbContext.UserDomainName;

            // On a postback the list is not rebuilt here; pager_PageIndexChanged calls BindData
            // when the page changes.
            if (!Page.IsPostBack)
                BindData();
        }

        #endregion  

        #region Protected Functions

        /// <summary>
        /// 装载控件与服务器控件建立对应关系
        /// </summary>
        protected override void AttachChildControls()
        {
            pageTitle = FindControl("PageTitle") as Literal;

            // 分页控件
            pager = FindControl("Pager") as PostBackPager;
            forumThreadRepeater = FindControl("ForumThreadRepeater") as Repeater;
            // Attached before BindData calls DataBind, so every row gets filled by
            // ForumThreadRepeater_ItemDataBound.
            forumThreadRepeater.ItemDataBound += new RepeaterItemEventHandler(ForumThreadRepeater_ItemDataBound);

            // The page-change handler is wired only when the skin provides both the pager and the
            // repeater.
            if (pager != null && forumThreadRepeater != null)
            {
                pager.PageIndexChanged += new PagerEventHandler(pager_PageIndexChanged);
            }

            // Six tab links and their list items, one pair for each of clubs, events and forums in
            // created and joined variants. BindData sets their URLs, texts and the selected class.
            clubsOwner = FindControl("ClubsOwner") as HyperLink;
            clubsOwnerLi = FindControl("ClubsOwnerLi") as HtmlContainerControl;
            clubsJoin = FindControl("ClubsJoin") as HyperLink;
            clubsJoinLi = FindControl("ClubsJoinLi") as HtmlContainerControl;
            eventsOwner = FindControl("EventsOwner") as HyperLink;
            eventsOwnerLi = FindControl("EventsOwnerLi") as HtmlContainerControl;
            eventsJoin = FindControl("EventsJoin") as HyperLink;
            eventsJoinLi = FindControl("EventsJoinLi") as HtmlContainerControl;
            forumsOwner = FindControl("ForumsOwner") as HyperLink;
            forumsOwnerLi = FindControl("ForumsOwnerLi") as HtmlContainerControl;
            forumsJoin = FindControl("ForumsJoin") as HyperLink;
            forumsJoinLi = FindControl("ForumsJoinLi") as HtmlContainerControl;
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// By the time this runs the pager holds the new index, which BindData copies into the
        /// query's PageIndex.
        /// </summary>
        private void pager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            BindData();
        }

        #endregion

        #region BindData

        private void BindData()
        {
            // Each pair passes true for what the domain user created or started and false for what
            // they joined or took part in.
            clubsOwner.NavigateUrl = UserUrls.Instance().ManageMyClubs(CurrentDomainUser.UserName, true);
            clubsJoin.NavigateUrl = UserUrls.Instance().ManageMyClubs(CurrentDomainUser.UserName, false);
            eventsOwner.NavigateUrl = UserUrls.Instance().ManageMyEvents(CurrentDomainUser.UserName, true);
            eventsJoin.NavigateUrl = UserUrls.Instance().ManageMyEvents(CurrentDomainUser.UserName, false);
            forumsOwner.NavigateUrl = UserUrls.Instance().ManageMyForums(CurrentDomainUser.UserName, true);
            forumsJoin.NavigateUrl = UserUrls.Instance().ManageMyForums(CurrentDomainUser.UserName, false);

            // Only one of the two forum tabs is ever marked selected, because this control lists
            // forum threads; the club and event tabs just link to their own pages.
            if (IsSponsor)
            {
                forumsOwnerLi.Attributes["class"] = "selected";
            }
            else
            {
                forumsJoinLi.Attributes["class"] = "selected";
            }

            if (pageTitle != null)
            {
                // The owner gets a fixed path title plus a browser title for the current mode.
                // Visitors get third-person labels instead, and the tab texts are rewritten only
                // for them, so the owner keeps the skin's own tab texts.
                if (IsUserDomainOwner)
                {
                    pageTitle.Text = "我的足迹 > 我的论坛";

                    if (isSponsor)
                    {
                        SetPageTitle("我创建的论坛主题");
                    }
                    else
                    {
                        SetPageTitle("我参与的论坛主题");
                    }
                }
                else
                {
                    string pronoun;
                    // CurrentDomainUser is cast to PersonUser. Unknow, Male and any value not
                    // listed get the male pronoun; only Female gets the female one.
                    switch (((PersonUser)CurrentDomainUser).Gender)
                    {
                        case Gender.Unknow:
                        case Gender.Male:
                            pronoun = "他";
                            break;
                        case Gender.Female:
                            pronoun = "她";
                            break;
                        default:
                            pronoun = "他";
                            break;
                    }
                    pageTitle.Text = string.Format("{0}的足迹 > 论坛", pronoun);

                    clubsOwner.Text = string.Format("{0}创建的圈子", pronoun);
                    clubsJoin.Text = string.Format("{0}参与的圈子", pronoun);
                    eventsOwner.Text = string.Format("{0}发起的活动", pronoun);
                    eventsJoin.Text = string.Format("{0}参与的活动", pronoun);
                    forumsOwner.Text = string.Format("{0}发起的主题", pronoun);
                    forumsJoin.Text = string.Format("{0}参与的主题", pronoun);
                }
            }

            // Covers every forum type for the domain user, at the page the pager currently shows.
            ForumThreadQuery ftQuery = new ForumThreadQuery();
            ftQuery.ForumType = ForumType.All;
            ftQuery.UserID = CurrentDomainUser.UserID;
            ftQuery.PageIndex = pager.PageIndex;

            // Author goes with the started-threads tab and Participants with the joined one, the
            // same choice that decides which tab is marked selected.
            if (IsSponsor)
                ftQuery.UserFilter = ThreadUsersFilter.Author;
            else
                ftQuery.UserFilter = ThreadUsersFilter.Participants;

            // Newest threads by post date come first.
            ftQuery.SortBy = SortThreadsBy.PostDate;
            ftQuery.SortOrder = SortOrder.Descending;

            ftQuery.PublicShow = false;

            PagingDataSet<ForumThread> threads = ForumPosts.GetThreads(ftQuery);
            
            // With no threads, the pager and the repeater are left untouched, so nothing is bound.
            if (threads.TotalRecords > 0)
            {
                // The pager takes its page size from the query after GetThreads, so its page count
                // matches the query's paging; for example, 45 records at 20 per page gives 3
                // pages.
                pager.PageSize = ftQuery.PageSize;
                pager.TotalRecords = threads.TotalRecords;

                forumThreadRepeater.DataSource = threads.Records;
                forumThreadRepeater.DataBind();
            }
        }
        #endregion

        #region Property

        #region IsSponsor

        /// <summary>
        /// 是否显示发起的论坛
        /// </summary>
        public bool IsSponsor
        {
            get
            {
                return isSponsor;
            }
            set
            {
                isSponsor = value;
            }
        }

        #endregion

        #region UserDomainName

        /// <summary>
        /// 频道名称
        /// </summary>
        public string UserDomainName
        {
            get
            {
                return userDomainName;
            }
            set
            {
                userDomainName = value;
            }
        }

        #endregion

        #region DisplaySubjectLength

        /// <summary>
        /// 显示主题的长度,0为不限制长度
        /// </summary>
        public int DisplaySubjectLength
        {
            get
            {
                return displaySubjectLength;
            }
            set
            {
                displaySubjectLength = value;
            }
        }

        #endregion        

        #endregion
        #region Fields

        /// <summary>
        /// isSponsor is overwritten from the query string in OnLoad. displaySubjectLength 25
        /// shortens subjects in each row, and 0 turns shortening off.
        /// </summary>
        private bool isSponsor = true;
        private string userDomainName = "";
        private int displaySubjectLength = 25;

        #endregion
        #region ForumThreadRepeater_ItemDataBound

        /// <summary>
        /// 绑定论坛主题Repeater的ItemDataBound事件
        /// </summary>
        private void ForumThreadRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows are filled; header, footer and separator rows fall through the switch
            // untouched.
            switch (e.Item.ItemType)
            {
                case ListItemType.Item:
                case ListItemType.AlternatingItem:
                    ForumThread forumThread = e.Item.DataItem as ForumThread;

                    // A row whose data item is not a ForumThread has its controls cleared, so it
                    // renders empty.
                    if (forumThread != null)
                    {
                        HyperLink lnkThread = e.Item.FindControl("Subject") as HyperLink;
                        if (lnkThread != null)
                        {
                            // The subject is shortened by StringUtils.Trim to
                            // DisplaySubjectLength, 25 by default, then HTML-encoded; the tooltip
                            // keeps the full subject. With length 0 the whole subject is encoded
                            // and no tooltip is set.
                            if (DisplaySubjectLength > 0)
                            {
                                lnkThread.Text = WebUtils.HtmlEncode(StringUtils.Trim(forumThread.Subject, DisplaySubjectLength));
                                lnkThread.ToolTip = forumThread.Subject;
                            }
                            else
                                lnkThread.Text = WebUtils.HtmlEncode(forumThread.Subject);
                        }

                        HyperLink clubName = e.Item.FindControl("ClubName") as HyperLink;
                        if (clubName != null)
                        {
                            // Club names are limited to 15 and section names to 10 through
                            // StringUtils.Trim, with the full names kept as tooltips.
                            clubName.Text = StringUtils.Trim(forumThread.Forum.ClubName, 15);
                            clubName.ToolTip = forumThread.Forum.ClubName;
                            clubName.Target = "_blank";
                        }
                        
                        HyperLink forumName = e.Item.FindControl("ForumName") as HyperLink;
                        if (forumName != null)
                        {
                            forumName.Text = StringUtils.Trim(forumThread.Forum.SectionName, 10);
                            forumName.ToolTip = forumThread.Forum.SectionName;
                        }

                        // Links depend on where the forum is displayed. Club-domain forums use
                        // club domain URLs, and standalone forums use forum pages keyed by ID.
                        // Each case sets URLs only when its feature is enabled in the
                        // configuration. A location not listed, or a disabled feature, leaves the
                        // row's text without a NavigateUrl.
                        switch (forumThread.Forum.DisplayLocation)
                        {
                            case ForumDisplayLocation.ClubDomain:
                                if (SBConfiguration.Instance().EnableClub)
                                {
                                    if (lnkThread != null)
                                    {
                                        lnkThread.NavigateUrl = ForumUrls.Instance().ClubChannelShowThread(forumThread.Forum.ClubDomainName, forumThread.ThreadID);
                                        lnkThread.Target = "_blank";
                                    }

                                    if (clubName != null)
                                    {
                                        clubName.NavigateUrl = Clubs.Components.ClubUrls.Instance().ClubDomainHome(forumThread.Forum.ClubDomainName);
                                        clubName.Target = "_blank";
                                    }

                                    if (forumName != null)
                                    {
                                        forumName.NavigateUrl = ForumUrls.Instance().ClubChannelShowForum(forumThread.Forum.ClubDomainName, forumThread.SectionID);
                                        forumName.Target = "_blank";
                                    }
                                }
                                break;

                            case ForumDisplayLocation.Forum:
                                if (SBConfiguration.Instance().EnableForum)
                                {
                                    if (lnkThread != null)
                                    {
                                        lnkThread.NavigateUrl = ForumUrls.Instance().ShowThread(forumThread.ThreadID);
                                        lnkThread.Target = "_blank";
                                    }

                                    if (clubName != null)
                                    {
                                        clubName.NavigateUrl = ForumUrls.Instance().ShowForumGroup(forumThread.ClubID);
                                        clubName.Target = "_blank";
                                    }

                                    if (forumName != null)
                                    {
                                        forumName.NavigateUrl = ForumUrls.Instance().ShowForum(forumThread.SectionID);
                                        forumName.Target = "_blank";
                                    }
                                }
                                break;
                        }

                        // The author link always opens the author's user channel main page in a
                        // new window, whatever the forum location.
                        HyperLink postAuthor = e.Item.FindControl("PostAuthor") as HyperLink;
                        if (postAuthor != null)
                        {
                            postAuthor.Text = forumThread.Author;
                            postAuthor.NavigateUrl = UserUrls.Instance().UserChannelHome(forumThread.UserID, UserDomainMenuType.MainPage);
                            postAuthor.Target = "_blank";
                        }

                        Literal replyCount = e.Item.FindControl("ReplyCount") as Literal;
                        if (replyCount != null)
                            replyCount.Text = forumThread.ReplyCount.ToString();

                        Literal hitTimes = e.Item.FindControl("HitTimes") as Literal;
                        if (hitTimes != null)
                            hitTimes.Text = forumThread.HitTimes.ToString();

                        // The last reply uses the friendly date format; PubDate shows the thread's
                        // post date in the plain format.
                        Literal lastRepliedDate = e.Item.FindControl("LastRepliedDate") as Literal;
                        if (lastRepliedDate != null)
                            lastRepliedDate.Text = SpaceBuilder.Utils.Formatter.FormatFriendlyDate(forumThread.LastRepliedDate);

                        
                        Literal pubDate = e.Item.FindControl("PubDate") as Literal;
                        if(pubDate!=null)
                        {
                            pubDate.Text = SpaceBuilder.Utils.Formatter.FormatDate(forumThread.PostDate);
                        }
                    }
                    else
                    {
                        e.Item.Controls.Clear();
                    }
                    break;
            }
        }
        #endregion
    }
}
