using SpaceBuilder.Configuration;

namespace SpaceBuilder.Forums.Configuration
{
    /// <summary>
    /// 论坛配置，取自 web.config 的 appSettings（键名以 Forum. 开头）
    /// </summary>
    public class ForumConfiguration
    {
        static readonly ForumConfiguration instance = new ForumConfiguration();

        public static ForumConfiguration Instance()
        {
            return instance;
        }

        /// <summary>
        /// 是否启用主题状态（已解决/未解决）
        /// </summary>
        public bool EnableThreadStatus
        {
            get { return SBConfiguration.GetSetting("Forum.EnableThreadStatus", true); }
        }

        /// <summary>
        /// 主题列表每页的主题数
        /// </summary>
        public int ThreadsPerPage
        {
            get { return SBConfiguration.GetSetting("Forum.ThreadsPerPage", 20); }
        }

        /// <summary>
        /// 每个回复允许的最大字数（去掉标签后）
        /// </summary>
        public int MaxLengthPerReply
        {
            get { return SBConfiguration.GetSetting("Forum.MaxLengthPerReply", 10000); }
        }

        /// <summary>
        /// 主题列表中鼠标停在标题上时是否显示内容摘要
        /// </summary>
        public bool EnablePostPreviewPopup
        {
            get { return SBConfiguration.GetSetting("Forum.EnablePostPreviewPopup", true); }
        }

        /// <summary>
        /// 主题每页的帖子数
        /// </summary>
        public int PostsPerPage
        {
            get { return SBConfiguration.GetSetting("Forum.PostsPerPage", 10); }
        }

        /// <summary>
        /// RSS 源的缓存秒数
        /// </summary>
        public int RssCacheWindowInSeconds
        {
            get { return SBConfiguration.GetSetting("Forum.RssCacheWindowInSeconds", 60); }
        }

        /// <summary>
        /// RSS 源的主题数
        /// </summary>
        public int RssDefaultThreadsPerFeed
        {
            get { return SBConfiguration.GetSetting("Forum.RssDefaultThreadsPerFeed", 20); }
        }
    }
}
