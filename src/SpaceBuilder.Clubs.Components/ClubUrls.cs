/*
 * Builds links into club pages using the site's virtual path and the club's domain name.
 */
using System.Web;
using MiroVel.Utils;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 俱乐部频道的地址；这些页面属于俱乐部程序，这里只生成链接
    /// </summary>
    public class ClubUrls
    {
        static readonly ClubUrls instance = new ClubUrls();

        public static ClubUrls Instance()
        {
            return instance;
        }

        public string ClubDomainHome(string clubDomainName)
        {
            // The domain name is URL-encoded, so "my club" becomes "my+club".
            return WebUtils.ApplicationPath + "/Club/Default.aspx?ClubDomainName=" + HttpUtility.UrlEncode(clubDomainName);
        }
    }
}
