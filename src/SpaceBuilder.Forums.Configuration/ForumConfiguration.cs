/*
 * Exposes forum settings as properties. Each property calls SBConfiguration.GetSetting with its
 * key and a fallback value on every access rather than keeping the result. One shared object is
 * reached through Instance(), and AttachmentSettings hands out the ForumAttachmentSettings
 * singleton. ThreadPager and ForumPostSetQuery read PostsPerPage from here.
 */
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Forums.Configuration
{
    /// <summary>
    /// 论坛配置，取自 web.config 的 appSettings（键名以 Forum. 开头）
    /// </summary>
    public class ForumConfiguration
    {
        /// <summary>
        /// Created once when the class is initialized; Instance() always returns this object.
        /// </summary>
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
            // Falls back to 20 threads when the key is absent.
            get { return SBConfiguration.GetSetting("Forum.ThreadsPerPage", 20); }
        }

        /// <summary>
        /// 每个回复允许的最大字数（去掉标签后）
        /// </summary>
        public int MaxLengthPerReply
        {
            // Falls back to 10000 characters.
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
            // With the default of 10 per page, a thread with 25 replies has 26 posts, and
            // ThreadPager shows (26 + 9) / 10 = 3 pages.
            get { return SBConfiguration.GetSetting("Forum.PostsPerPage", 10); }
        }

        /// <summary>
        /// RSS 源的缓存秒数
        /// </summary>
        public int RssCacheWindowInSeconds
        {
            // Falls back to 60 seconds.
            get { return SBConfiguration.GetSetting("Forum.RssCacheWindowInSeconds", 60); }
        }

        /// <summary>
        /// RSS 源的主题数
        /// </summary>
        public int RssDefaultThreadsPerFeed
        {
            get { return SBConfiguration.GetSetting("Forum.RssDefaultThreadsPerFeed", 20); }
        }
    
        /// <summary>
        /// 发帖时是否可以上传附件
        /// </summary>
        public bool EnableAttachments
        {
            get { return SBConfiguration.GetSetting("Forum.EnableAttachments", true); }
        }

        /// <summary>
        /// 每个帖子最多的附件数
        /// </summary>
        public int MaxAttachmentsPerPost
        {
            // Falls back to 5 attachments per post.
            get { return SBConfiguration.GetSetting("Forum.MaxAttachmentsPerPost", 5); }
        }

        /// <summary>
        /// 插入帖子的图片的最大宽度、高度，-1 为不限
        /// </summary>
        public int InlinedImageWidth
        {
            get { return SBConfiguration.GetSetting("Forum.InlinedImageWidth", 600); }
        }

        public int InlinedImageHeight
        {
            // With the defaults, only the width of 600 limits inserted images.
            get { return SBConfiguration.GetSetting("Forum.InlinedImageHeight", -1); }
        }

        /// <summary>
        /// 附件的设置：大小、类型与保存的目录
        /// </summary>
        public ForumAttachmentSettings AttachmentSettings
        {
            // Returns the shared singleton, not a new object.
            get { return ForumAttachmentSettings.Instance; }
        }
    }
}
