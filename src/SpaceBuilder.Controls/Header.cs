/*
 * Changes the head of the page handling the current request. Both methods do nothing when the
 * handler is not a Page or the page has no server-side head.
 */
using System.Web;
using System.Web.UI;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 页面头部（head）的内容
    /// </summary>
    public static class Header
    {
        /// <summary>
        /// 设置浏览器标题
        /// </summary>
        public static void AddTitle(string title, HttpContext context)
        {
            Page page = context.Handler as Page;
            if (page != null && page.Header != null)
                page.Title = HttpUtility.HtmlEncode(title);
        }

        /// <summary>
        /// 在页面头部加入一段 HTML（如 meta）
        /// </summary>
        public static void AddRawContent(string html, HttpContext context)
        {
            Page page = context.Handler as Page;
            // The HTML is added as a literal without encoding, so callers must pass finished
            // markup.
            if (page != null && page.Header != null)
                page.Header.Controls.Add(new LiteralControl(html));
        }
    }
}
