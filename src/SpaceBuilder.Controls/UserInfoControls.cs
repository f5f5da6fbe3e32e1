/*
 * Controls that each show one side of a post's author. The base Render skips a missing or cloaked
 * User and otherwise calls RenderUser. Registration date, approved post count, moderator status
 * and online status all come from one query in GetStats. That result is kept in HttpContext.Items
 * per user for the rest of the request. The online test reads the activity row that
 * UserOnlineStatus refreshes for the viewer when it loads.
 */
using System;
using System.Web;
using System.Web.UI;
using MiroVel.Utils;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 显示帖子作者某一方面的控件的基类；作者隐身或不存在时不显示
    /// </summary>
    public abstract class UserInfoControl : Control
    {
        public User User { get; set; }

        public bool IsCloakedUser { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            if (User != null && !IsCloakedUser)
                RenderUser(writer, User);
        }

        protected abstract void RenderUser(HtmlTextWriter writer, User user);

        protected static string Icon(string name)
        {
            return WebUtils.ApplicationPath + "/Utility/Icons/" + name;
        }

        /// <summary>
        /// 用户的注册时间、已审核的帖子数、是否版主，每个请求每个用户读一次
        /// </summary>
        internal static UserStats GetStats(User user)
        {
            string key = "UserStats:" + user.UserID;
            HttpContext context = HttpContext.Current;
            // The cache key holds the user id, so several controls showing the same author share
            // one query, as on a thread with many of their posts.
            UserStats stats = context.Items[key] as UserStats;
            if (stats == null)
            {
                // Posts counts only approved posts. Online is true when the user_activity row is
                // under 15 minutes old, and COALESCE makes a user with no such row offline.
                stats = SqlHelper.QueryOne("SELECT u.create_date, (SELECT count(*) FROM forum_posts p WHERE p.user_id = u.user_id AND p.is_approved) AS posts, "
                    + "EXISTS (SELECT 1 FROM forum_moderators m WHERE m.user_id = u.user_id) AS moderator, "
                    + "COALESCE((SELECT a.last_activity_date > now() - interval '15 minutes' FROM user_activity a WHERE a.user_id = u.user_id), false) AS online "
                    + "FROM users u WHERE u.user_id = @p0",
                    r => new UserStats { Joined = r.GetDate("create_date"), Posts = r.GetInt("posts"), IsModerator = r.GetBool("moderator"), IsOnline = r.GetBool("online") },
                    user.UserID) ?? new UserStats();
                // When the query yields null, an all-default UserStats is cached instead: Posts is
                // 0, all flags are false and Joined is DateTime.MinValue, which shows as
                // 0001-01-01.
                context.Items[key] = stats;
            }
            return stats;
        }

        internal class UserStats
        {
            public DateTime Joined;
            public int Posts;
            public bool IsModerator;
            public bool IsOnline;
        }
    }

    /// <summary>
    /// 头像（站点没有头像服务，显示默认头像）
    /// </summary>
    public class UserAvatar : UserInfoControl
    {
        protected override void RenderUser(HtmlTextWriter writer, User user)
        {
            writer.Write("<img class=\"avatar\" src=\"{0}\" alt=\"{1}\" />", Icon(user.IsAnonymous ? "avatar_anonymous.gif" : "avatar.gif"), HttpUtility.HtmlAttributeEncode(user.DisplayName));
        }
    }

    /// <summary>
    /// 在线状态：15 分钟内浏览过主题页的登录用户为在线。显示它的页面同时记下当前用户的活动
    /// </summary>
    public class UserOnlineStatus : UserInfoControl
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            User viewer = SBContext.Current.User;
            // The Items flag makes the upsert run once per request, however many of these controls
            // the page holds. Anonymous viewers are never recorded.
            if (!viewer.IsAnonymous && Context.Items["UserActivityMarked"] == null)
            {
                Context.Items["UserActivityMarked"] = true;
                // An existing row gets its last_activity_date set to now(); a new row is given
                // only user_id.
                SqlHelper.Execute("INSERT INTO user_activity (user_id) VALUES (@p0) ON CONFLICT (user_id) DO UPDATE SET last_activity_date = now()", viewer.UserID);
            }
        }

        protected override void RenderUser(HtmlTextWriter writer, User user)
        {
            if (user.IsAnonymous)
                return;
            // Loading runs before rendering, so a viewer whose own posts are on the page already
            // counts as online here, unless their stats were read earlier in the request.
            bool online = GetStats(user).IsOnline;
            writer.Write("<span class=\"onlineStatus\"><img src=\"{0}\" alt=\"{1}\" title=\"{1}\" />{1}</span>", Icon(online ? "user_online.gif" : "user_offline.gif"), online ? "在线" : "离线");
        }
    }

    /// <summary>
    /// 角色图标：站长、论坛管理员、版主
    /// </summary>
    public class RoleIcons : UserInfoControl
    {
        protected override void RenderUser(HtmlTextWriter writer, User user)
        {
            if (user.IsAnonymous)
                return;
            // Site administrator wins over forum administrator, so at most one of those two icons
            // is written. The moderator icon is added on its own, so an administrator who also
            // moderates gets two icons.
            if (user.IsAdministrator)
                Write(writer, "role_administrator.gif", "站长");
            else if (user.IsForumAdministrator)
                Write(writer, "role_forumadministrator.gif", "论坛管理员");
            if (GetStats(user).IsModerator)
                Write(writer, "role_moderator.gif", "版主");
        }

        static void Write(HtmlTextWriter writer, string icon, string role)
        {
            writer.Write("<img class=\"roleIcon\" src=\"{0}\" alt=\"{1}\" title=\"{1}\" />", Icon(icon), role);
        }
    }

    /// <summary>
    /// 用户的一项资料
    /// </summary>
    public enum UserAttributeType
    {
        /// <summary>注册日期</summary>
        Joined = 0,
        /// <summary>帖子数</summary>
        Posts = 1,
        /// <summary>按帖子数的等级</summary>
        Rank = 2
    }

    /// <summary>
    /// 用户的一项资料，由 Attribute 指定
    /// </summary>
    public class UserAttribute : UserInfoControl
    {
        public UserAttributeType Attribute { get; set; }

        protected override void RenderUser(HtmlTextWriter writer, User user)
        {
            if (user.IsAnonymous)
                return;
            UserStats stats = GetStats(user);
            switch (Attribute)
            {
                case UserAttributeType.Joined:
                    writer.Write("<div class=\"userAttribute\">注册：{0}</div>", stats.Joined.ToString("yyyy-MM-dd"));
                    break;
                case UserAttributeType.Posts:
                    writer.Write("<div class=\"userAttribute\">帖子：{0}</div>", stats.Posts);
                    break;
                case UserAttributeType.Rank:
                    writer.Write("<div class=\"userAttribute\">等级：{0}</div>", Rank(stats.Posts));
                    break;
            }
        }

        /// <summary>
        /// The ranks are set by approved posts: 0–9, 10–49, 50–199, and 200 or more. For example,
        /// 49 posts give the second rank and 50 give the third.
        /// </summary>
        static string Rank(int posts)
        {
            if (posts < 10) return "新手上路";
            if (posts < 50) return "初级会员";
            if (posts < 200) return "中级会员";
            return "高级会员";
        }
    }
}
