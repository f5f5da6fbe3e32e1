/*
 * Holds the filters, paging and sort settings that GetThreads turns into SQL. By default it shows
 * only public threads, newest first, using the configured page size.
 */
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 主题的查询条件；未设置的条件不限
    /// </summary>
    public class ForumThreadQuery
    {
        /// <summary>
        /// 页码，从 0 起
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Read from configuration each time a query object is created; GetThreads falls back to 20
        /// when this is not positive.
        /// </summary>
        public int PageSize { get; set; } = ForumConfiguration.Instance().ThreadsPerPage;

        /// <summary>
        /// 只取第一页，不统计总数
        /// </summary>
        public bool IgnorePaging { get; set; }

        /// <summary>
        /// 按排序最多取的主题数，0 为不限
        /// </summary>
        public int MaxRecords { get; set; }

        /// <summary>
        /// A positive forum id also puts threads that are still sticky first.
        /// </summary>
        public int ForumID { get; set; }

        public int ClubID { get; set; }

        public ForumType ForumType { get; set; }

        public ForumDisplayLocation DisplayLocation { get; set; }

        public bool IsEssential { get; set; }

        public ThreadStatus Status { get; set; }

        public int UserID { get; set; }

        public ThreadUsersFilter UserFilter { get; set; }

        /// <summary>
        /// 只取公开显示的主题：已审核、论坛启用
        /// </summary>
        public bool PublicShow { get; set; } = true;

        public SortThreadsBy SortBy { get; set; }

        public SortOrder SortOrder { get; set; } = SortOrder.Descending;
    }
}
