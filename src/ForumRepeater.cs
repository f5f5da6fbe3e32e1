/*
 * A Repeater that lists forums and fills each row's template controls with that forum's details.
 * Bind uses a Forums list set by the caller; if none is set and a positive ClubID is available, it
 * loads that club's top-level forums, filtered by ActiveStatus and ordered by SortBy. OnInit hooks
 * ForumRepeater_ItemDataBound, which fills only the named controls a template actually contains,
 * so a template may omit any of them. ClubID, ActiveStatus, SortBy and DisplayLength persist in
 * ViewState, while Forums and InClub are plain fields.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Utils;
using MiroVel.Utils;

namespace SpaceBuilder.Forums.Controls
{
    [ToolboxData("<{0}:ForumRepeater runat=\"server\"></{0}:ForumRepeater>")]
    public class ForumRepeater : Repeater
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Attached in OnInit so the handler is in place before any Bind call triggers
            // DataBind.
            this.ItemDataBound += new RepeaterItemEventHandler(ForumRepeater_ItemDataBound);
        }

        public void Bind()
        {
            // A caller-supplied list takes precedence; the query runs only when none was set and
            // ClubID resolves above zero, otherwise Forums stays null.
            if (this.Forums == null)
            {
                if (this.ClubID > 0)
                {
                    ForumQuery query = new ForumQuery();
                    query.ClubID = this.ClubID;
                    query.ForumType = ForumType.All;
                    query.OnlyTopLevel = true;
                    query.ActiveStatus = this.ActiveStatus;
                    query.SortBy = this.SortBy;
                    this.Forums = Components.Forums.GetForumsByClubID(query);
                }
            }
            // An empty list is bound as a null source, so the repeater renders no items.
            if (this.Forums != null && this.Forums.Count > 0)
            {
                this.DataSource = this.Forums;
            }
            else
            {
                this.DataSource = null;
            }

            this.DataBind();
        }

        void ForumRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no forum and are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                //获取绑定的论坛
                Forum forum = e.Item.DataItem as Forum;

                #region status  icon
                //状态图标
                Literal litStatus = e.Item.FindControl("StatusIcon") as Literal;
                // Each row control is looked up by ID and filled only when the template contains
                // it.
                if (litStatus != null) litStatus.Text = ForumFormatter.StatusIcon(forum, 16, -1);
                #endregion

                #region ForumName link
                //名称连接
                HyperLink hlnkName = (HyperLink)e.Item.FindControl("SectionName");
                // Inside a club the link uses the club channel URL built from the current club
                // domain name; elsewhere the overridable ShowForumURL is used. The text is trimmed
                // to DisplayLength (default 50), while the tooltip keeps the full name.
                if (hlnkName != null)
                {
                    //不在俱乐部里让 俱乐部的新网址失效，保证其他页面不受影响
                    if (this.InClub)
                        hlnkName.NavigateUrl = ForumUrls.Instance().ClubChannelShowForum(SBContext.Current.ClubDomainName, forum.SectionID);
                    else
                        hlnkName.NavigateUrl = this.ShowForumURL(forum.SectionID);
                    hlnkName.Text = StringUtils.Trim(forum.SectionName, this.DisplayLength);
                    hlnkName.ToolTip = forum.SectionName;
                }
                #endregion

                #region forum topic link

                HtmlContainerControl divTopicIcon = e.Item.FindControl("ForumTopicIcon") as HtmlContainerControl;
                if (divTopicIcon != null)
                {
                    // Forums that allow anonymous posting get the normal icon class, and all
                    // others get the gray one.
                    if (forum.EnableAnonymousPosting)
                        divTopicIcon.Attributes["class"] = "forumTopicIcon";
                    else
                        divTopicIcon.Attributes["class"] = "forumTopicIconGray ";
                }

                #endregion

                #region 讨论区介绍

                Literal litDesc = e.Item.FindControl("SectionDescription") as Literal;
                if (litDesc != null)
                {
                    // The description is passed to Trim with a limit of 250.
                    litDesc.Text = StringUtils.Trim(forum.Description, 250);
                }

                #endregion

                #region total threads
                //主题数
                Literal litThreads = e.Item.FindControl("TotalThreads") as Literal;
                if (litThreads != null)
                {
                    litThreads.Text = forum.TotalThreads.ToString();
                }
                #endregion

                #region total posts
                //总贴数
                Literal litPosts = e.Item.FindControl("TotalPosts") as Literal;
                if (litPosts != null)
                {
                    litPosts.Text = forum.TotalPosts.ToString();
                }
                #endregion

                #region most recent post subject

                HyperLink hlnkRecentSubject = e.Item.FindControl("MostRecentPostSubject") as HyperLink;
                if (hlnkRecentSubject != null)
                {
                    // Links to the last post of the most recent thread. The subject is trimmed to
                    // 20 before HTML encoding, so the trim never cuts through an encoded entity.
                    hlnkRecentSubject.NavigateUrl =
                        ForumUrls.Instance().ShowThreadGotoLastPost(forum.MostRecentThreadID, forum.MostRecentPostID);
                    hlnkRecentSubject.Text =
                        HttpUtility.HtmlEncode(StringUtils.Trim(forum.MostRecentPostSubject, 20));
                }
                #endregion

                #region most recent post author
                //发帖用户
                HyperLink hlnkRecentAuthor = e.Item.FindControl("MostRecentPostAuthor") as HyperLink;
                if (hlnkRecentAuthor != null)
                {
                    hlnkRecentAuthor.Text = Formatter.FormatUsername(forum.MostRecentPostAuthorID, forum.MostRecentPostAuthor);
                    // Only a positive author ID gets a profile link, which opens in a new window;
                    // otherwise the formatted name is shown without a link.
                    if (forum.MostRecentPostAuthorID > 0)
                    {
                        hlnkRecentAuthor.NavigateUrl =
                            UserUrls.Instance().UserChannelHome(forum.MostRecentPostAuthorID, UserDomainMenuType.Forum);
                        hlnkRecentAuthor.Target = "_blank";
                    }

                }
                #endregion

                #region most recent post date / Latest forum replies

                HyperLink hlnkRecentTime = e.Item.FindControl("MostRecentPostDate") as HyperLink;
                if (hlnkRecentTime != null)
                {
                    hlnkRecentTime.Text = Formatter.FormatFriendlyDate(forum.MostRecentPostDate);
                    // Uses the same last-post URL as the subject link.
                    hlnkRecentTime.NavigateUrl = ForumUrls.Instance().ShowThreadGotoLastPost(forum.MostRecentThreadID, forum.MostRecentPostID);
                }

                #endregion

                //版主列表
                Literal litModerators = e.Item.FindControl("Moderators") as Literal;
                if (litModerators != null)
                {
                    // Reset first because the loop appends to it. Each moderator becomes an anchor
                    // to their forum channel, and the display name is HTML-encoded because the
                    // Literal emits its markup as written.
                    litModerators.Text = string.Empty;
                    if (forum.Moderators != null && forum.Moderators.Count > 0)
                    {
                        foreach (ForumModerator fm in forum.Moderators)
                        {
                            litModerators.Text += string.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>&nbsp;&nbsp;"
                               , UserUrls.Instance().UserChannelHome(fm.UserID, UserDomainMenuType.Forum)
                               , HttpUtility.HtmlEncode(fm.DisplayName));
                        }

                    }
                }

            }
        }
        /// <summary>
        /// 论坛集合
        /// </summary>
        public IList<Forum> Forums
        {
            get { return forums; }
            set { forums = value; }
        }
        /// <summary>
        /// 允许论坛的俱乐部ID
        /// </summary>
        public virtual int ClubID
        {
            get
            {
                // An explicit ViewState value wins. Otherwise the club is looked up on every read
                // from the current club domain name, and -1 means no club, which makes Bind skip
                // its query.
                object o = this.ViewState["ClubID"];
                if (o != null) return (int)o;
                else
                {
                    if (!ValueHelper.IsNullOrEmpty(SBContext.Current.ClubDomainName))
                        return Clubs.Components.Clubs.GetClub(SBContext.Current.ClubDomainName).ClubID;
                    else
                        return -1;
                }
            }
            set
            {
                this.ViewState["ClubID"] = value;
            }
        }
        /// <summary>
        /// Virtual, so subclasses can change where forum links point when InClub is false.
        /// </summary>
        public virtual string ShowForumURL
        (int forumID)
        {
            return ForumUrls.Instance().ShowForum(forumID);
        }
        public virtual string ShowThreadURL
       (int threadID)
        {
            return ForumUrls.Instance().ShowThread(threadID);
        }
        /// <summary>
        /// 论坛是否可以之后才会被显示
        /// </summary>
        public ActiveStatus ActiveStatus
        {
            get
            {
                object o = this.ViewState["ActiveStatus"];
                // Defaults to Active when unset; in this control it serves only as the query
                // filter in Bind.
                if (o != null) return (ActiveStatus)o;
                else return ActiveStatus.Active;
            }
            set
            {
                this.ViewState["ActiveStatus"] = value;
            }
        }
        public SortSectionsBy SortBy
        {
            get
            {
                object o = this.ViewState["SortSectionsBy"];
                // Stored under the key SortSectionsBy and defaults to DisplayOrder when unset.
                if (o != null) return (SortSectionsBy)o;
                else return SortSectionsBy.DisplayOrder;
            }
            set
            {
                this.ViewState["SortSectionsBy"] = value;
            }
        }
        public int DisplayLength
        {
            get
            {
                object o = this.ViewState["DisplayLength"];
                if (o != null) return (int)o;
                else return 50;
            }
            set
            {
                this.ViewState["DisplayLength"] = value;
            }
        }
        /// <summary>
        /// Not kept in ViewState, so it must be set again on each request before binding.
        /// </summary>
        public bool InClub
        {
            get { return inClub; }
            set { inClub = value; }
        }

        /// <summary>
        /// Stays null until the caller sets it or Bind's club query fills it.
        /// </summary>
        private IList<Forum> forums = null;

        private bool inClub = false;

    }
}
