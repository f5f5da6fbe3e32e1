using System;
using System.Web;

namespace MiroVel.Utils
{
    /// <summary>
    /// Web 相关的工具方法
    /// </summary>
    public static class WebUtils
    {
        /// <summary>
        /// 站点的虚拟路径，站点在根目录时为空字符串
        /// </summary>
        public static string ApplicationPath
        {
            get
            {
                string path = HttpRuntime.AppDomainAppVirtualPath ?? "/";
                return path.TrimEnd('/');
            }
        }

        public static string HtmlDecode(string text)
        {
            return HttpUtility.HtmlDecode(text);
        }

        public static string HtmlEncode(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }
    }
}
