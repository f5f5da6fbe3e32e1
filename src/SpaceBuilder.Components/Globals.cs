/*
 * Gives site-wide values taken from configuration with defaults, plus helpers for search links and
 * signature HTML.
 */
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点的全局值
    /// </summary>
    public static class Globals
    {
        public static string SiteName
        {
            get { return SBConfiguration.GetSetting("SiteName", "社区"); }
        }

        /// <summary>
        /// 浏览器标题各段之间的分隔符
        /// </summary>
        public static string BrowserTitleSeparator
        {
            get { return " - "; }
        }

        /// <summary>
        /// 验证码图片写入 Cookie 的验证码（加密保存）；没有或无效时为 null
        /// </summary>
        public static string GetVerifyCodeFromCookie(System.Web.HttpContext context)
        {
            return VerifyCodeHandler.ReadCode(context);
        }

        /// <summary>
        /// 搜索站点上的完整地址；搜索站点的根由设置 SearchSiteUrl 给出，默认为本站
        /// </summary>
        public static string FullPathForSearchSite(string relativeUrl)
        {
            // This is plain concatenation, so relativeUrl must start with "/". With no setting and
            // a site at the root, "/ForumSearch.ashx" stays "/ForumSearch.ashx".
            return SBConfiguration.GetSetting("SearchSiteUrl", MiroVel.Utils.WebUtils.ApplicationPath) + relativeUrl;
        }

        /// <summary>
        /// 签名的 HTML：编码后换行变为 &lt;br /&gt;
        /// </summary>
        public static string FormatSignature(string signature)
        {
            if (string.IsNullOrEmpty(signature))
                return string.Empty;
            // Encoding first keeps the inserted <br /> tags from being escaped. CRLF is collapsed
            // to LF before replacing, so "a\r\nb" gives "a<br />b" rather than two breaks; a lone
            // "\r" is left as it is.
            return System.Web.HttpUtility.HtmlEncode(signature.Trim()).Replace("\r\n", "\n").Replace("\n", "<br />");
        }
    }
}
