/*
 * Provides a shared instance that returns channel page paths, relative to their site.
 */
namespace SpaceBuilder.Components
{
    /// <summary>
    /// 频道的地址
    /// </summary>
    public class ChannelUrls
    {
        static readonly ChannelUrls instance = new ChannelUrls();

        public static ChannelUrls Instance()
        {
            return instance;
        }

        /// <summary>
        /// 论坛搜索结果页（相对于搜索站点）
        /// </summary>
        public string ForumSearchResults()
        {
            // This has no application path on purpose; Globals.FullPathForSearchSite prefixes the
            // search site root.
            return "/ForumSearch.ashx";
        }
    }
}
