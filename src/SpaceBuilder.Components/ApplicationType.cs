namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点的应用
    /// </summary>
    public enum ApplicationType
    {
        /// <summary>论坛（附件）</summary>
        Forums = 1,
        /// <summary>论坛主题（评分）</summary>
        Threads = 2
    }
}
