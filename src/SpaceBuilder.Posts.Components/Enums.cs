namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 主题列表的查看方式
    /// </summary>
    public enum ThreadViewMode
    {
        /// <summary>全部主题</summary>
        All = 0,
        /// <summary>活跃的主题：按最后回复排序</summary>
        Active = 1,
        /// <summary>最新主题：按发布时间排序</summary>
        Recent = 2,
        /// <summary>精华主题</summary>
        Essential = 3,
        /// <summary>热门主题</summary>
        Hot = 4,
        /// <summary>未解决的主题</summary>
        Unresolved = 5,
        /// <summary>我参与的主题</summary>
        Participated = 6,
        /// <summary>未读的主题</summary>
        Unread = 7,
        /// <summary>未回复的主题</summary>
        New = 8,
        /// <summary>匿名主题</summary>
        Anonymous = 9
    }

    /// <summary>
    /// 主题状态；作为查询条件时 None 表示不限
    /// </summary>
    public enum ThreadStatus
    {
        None = 0,
        /// <summary>未设置</summary>
        NotSet = 1,
        /// <summary>已解决</summary>
        Answered = 2,
        /// <summary>未解决</summary>
        NotAnswered = 3,
        /// <summary>已锁定</summary>
        Lock = 4,
        /// <summary>没有回复</summary>
        NotReply = 5
    }

    /// <summary>
    /// 主题的排序字段
    /// </summary>
    public enum SortThreadsBy
    {
        None = 0,
        /// <summary>最后回复时间</summary>
        LastReplyDate = 1,
        /// <summary>发布时间</summary>
        PostDate = 2,
        /// <summary>点击数</summary>
        HitTimes = 3,
        ReplyCount = 4,
        VoteCount = 5,
        ThreadID = 6,
        Subject = 7,
        EditDate = 8
    }

    /// <summary>
    /// 版块的启用状态
    /// </summary>
    public enum ActiveStatus
    {
        All = 0,
        /// <summary>只取启用的版块</summary>
        Active = 1
    }

    /// <summary>
    /// 版块的排序
    /// </summary>
    public enum SortSectionsBy
    {
        /// <summary>按排序号</summary>
        DisplayOrder = 0
    }

    /// <summary>
    /// 全文搜索的范围
    /// </summary>
    public enum FullTextSearchType
    {
        Forum = 1
    }
}
