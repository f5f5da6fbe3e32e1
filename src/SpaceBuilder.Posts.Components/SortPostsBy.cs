namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 主题中帖子的排序
    /// </summary>
    public enum SortPostsBy
    {
        /// <summary>发布时间</summary>
        PostDate = 0
    }
}
