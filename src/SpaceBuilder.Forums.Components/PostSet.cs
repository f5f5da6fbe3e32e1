/*
 * Carries one page of a thread's posts together with the thread and the total count, and describes
 * which page to fetch. The query's PageSize defaults to ForumConfiguration's PostsPerPage, and
 * SortOrder defaults to ascending.
 */
using System.Collections.Generic;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Configuration;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 主题的一页帖子
    /// </summary>
    public class PostSet
    {
        /// <summary>
        /// All three properties have private setters, so a PostSet cannot change after it is built.
        /// </summary>
        public PostSet(ForumThread thread, IList<ForumPost> posts, int totalRecords)
        {
            Thread = thread;
            Posts = posts;
            TotalRecords = totalRecords;
        }

        public ForumThread Thread { get; private set; }

        public IList<ForumPost> Posts { get; private set; }

        /// <summary>
        /// 主题的帖子总数（含主题帖）
        /// </summary>
        public int TotalRecords { get; private set; }
    }

    /// <summary>
    /// 主题中帖子的查询条件
    /// </summary>
    public class ForumPostSetQuery
    {
        public int ThreadID { get; set; }

        /// <summary>
        /// 页码，从 0 起
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// The configured value is read once, when each query object is constructed. Setting
        /// PageSize afterwards overrides it.
        /// </summary>
        public int PageSize { get; set; } = ForumConfiguration.Instance().PostsPerPage;

        public SortPostsBy SortBy { get; set; }

        public SortOrder SortOrder { get; set; } = SortOrder.Ascending;
    }
}
