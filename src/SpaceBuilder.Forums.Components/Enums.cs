namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 论坛的类型；俱乐部里创建的论坛都是普通论坛
    /// </summary>
    public enum ForumType
    {
        /// <summary>不限</summary>
        All = 0,
        NormalForum = 1
    }

    /// <summary>
    /// 论坛显示的位置
    /// </summary>
    public enum ForumDisplayLocation
    {
        /// <summary>不限</summary>
        All = 0,
        /// <summary>俱乐部频道里的论坛</summary>
        ClubDomain = 1,
        /// <summary>站点论坛</summary>
        Forum = 2
    }

    /// <summary>
    /// 发帖页的模式
    /// </summary>
    public enum CreateEditPostMode
    {
        /// <summary>发布主题</summary>
        New = 0,
        /// <summary>回复</summary>
        Reply = 1,
        /// <summary>编辑</summary>
        Edit = 2
    }

    /// <summary>
    /// 主题与用户的关系
    /// </summary>
    public enum ThreadUsersFilter
    {
        None = 0,
        /// <summary>用户发起的主题</summary>
        Author = 1,
        /// <summary>用户回复过的主题</summary>
        Participants = 2
    }
}
