/*
 * Removes HTML tags from text with a single regular expression, optionally decoding entities
 * afterwards.
 */
using System.Text.RegularExpressions;
using System.Web;

namespace MiroVel.Utils
{
    /// <summary>
    /// HTML 处理
    /// </summary>
    public static class HtmlUtils
    {
        public static string StripAllTags(string html)
        {
            return StripAllTags(html, false);
        }

        /// <summary>
        /// 去掉所有标签；decode 为 true 时再把实体还原为字符
        /// </summary>
        public static string StripAllTags(string html, bool decode)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            // Removes everything from each < to the next >; for example "a<b>c</b>" becomes "ac".
            string text = Regex.Replace(html, "<[^>]*>", string.Empty);
            // Decoding runs after stripping, so "&lt;b&gt;" comes out as the literal text "<b>"
            // and is kept.
            return decode ? HttpUtility.HtmlDecode(text) : text;
        }
    }
}
