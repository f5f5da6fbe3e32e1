/*
 * Works out, once at construction, what a user may do in one forum. Posting and replying are
 * decided by the forum permission rules, while editing and deleting only require a signed-in user.
 */
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// 用户在一个论坛中的权限；删除与编辑指自己的帖子
    /// </summary>
    public class ForumPermission : PermissionBase
    {
        public ForumPermission(Forum forum, User user)
        {
            Post = Permissions.ValidatePermissions(forum, Permission.Post, user);
            Reply = Permissions.ValidatePermissions(forum, Permission.Reply, user);
            Delete = !user.IsAnonymous;
            Edit = !user.IsAnonymous;
        }

        public bool Post { get; private set; }

        public bool Reply { get; private set; }

        public bool Delete { get; private set; }

        public bool Edit { get; private set; }
    }
}
