/*
 * Holds a post search's type and keyword and turns them into a query string; the keyword is
 * URL-encoded and a null keyword is sent as empty.
 */
using System.Web;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子的全文搜索条件
    /// </summary>
    public class PostFullTextQuery
    {
        public FullTextSearchType FullTextSearchType { get; set; }

        public string PostKeyword { get; set; }

        /// <summary>
        /// 搜索站点读取的查询字符串
        /// </summary>
        public string ConvertToQueryString()
        {
            return string.Format("SearchType={0}&Keyword={1}", FullTextSearchType, HttpUtility.UrlEncode(PostKeyword ?? string.Empty));
        }
    }
}
