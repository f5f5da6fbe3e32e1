/*
 * Builds links into a user's space under WebUtils.ApplicationPath. Each link is a page path plus
 * the URL-encoded user name and a lower-case true/false flag. UserChannelHome looks the user up by
 * id and, like UserProfile, ends at the forums page with isSponsor set to true. One shared
 * instance is reached through Instance().
 */
using System.Web;
using MiroVel.Utils;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户空间的地址
    /// </summary>
    public class UserUrls
    {
        static readonly UserUrls instance = new UserUrls();

        public static UserUrls Instance()
        {
            return instance;
        }

        public string UserChannelHome(int userID)
        {
            return UserChannelHome(userID, UserDomainMenuType.MainPage);
        }

        /// <summary>
        /// 用户空间首页：用户的论坛页
        /// </summary>
        public string UserChannelHome(int userID, UserDomainMenuType menuType)
        {
            // A user who cannot be found gets "#", which keeps the link on the current page,
            // instead of a URL with no name in it.
            User user = SpaceBuilder.Forums.Users.GetUser(userID, true);
            if (user == null)
                return "#";
            return ManageMyForums(user.UserName, true);
        }

        /// <summary>
        /// 用户的论坛主题：isSponsor 为 true 时是其发起的，否则是其参与的
        /// </summary>
        public string ManageMyForums(string userName, bool isSponsor)
        {
            // For example, user name "a b" with isSponsor true gives
            // "{ApplicationPath}/User/Forums.aspx?UserDomainName=a+b&isSponsor=true", because
            // UrlEncode writes a space as a plus sign and bool.ToString gives "True", which is
            // lowered here.
            return string.Format("{0}/User/Forums.aspx?UserDomainName={1}&isSponsor={2}", WebUtils.ApplicationPath, HttpUtility.UrlEncode(userName), isSponsor.ToString().ToLower());
        }

        /// <summary>
        /// 用户的资料：用户空间里的论坛页
        /// </summary>
        public string UserProfile(string userName, UserType userType)
        {
            return ManageMyForums(userName, true);
        }

        /// <summary>
        /// 用户的俱乐部（另一个程序的页面，这里只生成链接）：isOwner 为 true 时是其创建的
        /// </summary>
        public string ManageMyClubs(string userName, bool isOwner)
        {
            return string.Format("{0}/User/Clubs.aspx?UserDomainName={1}&isOwner={2}", WebUtils.ApplicationPath, HttpUtility.UrlEncode(userName), isOwner.ToString().ToLower());
        }

        /// <summary>
        /// 用户的活动（另一个程序的页面，这里只生成链接）：isOwner 为 true 时是其发起的
        /// </summary>
        public string ManageMyEvents(string userName, bool isOwner)
        {
            return string.Format("{0}/User/Events.aspx?UserDomainName={1}&isOwner={2}", WebUtils.ApplicationPath, HttpUtility.UrlEncode(userName), isOwner.ToString().ToLower());
        }
    }

    /// <summary>
    /// 用户空间的菜单
    /// </summary>
    public enum UserDomainMenuType
    {
        MainPage = 0,
        Forum = 1
    }
}
