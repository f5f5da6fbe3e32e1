using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Components.Security
{
    /// <summary>
    /// 主题与帖子的权限，值与 Permission 相同
    /// </summary>
    public enum TopicAndPostPermission
    {
        /// <summary>删除主题（删除任何帖子）</summary>
        DeleteTopic = (int)Permission.ManageAllPosts
    }
}
