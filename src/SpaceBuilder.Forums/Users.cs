/*
 * Loads users by name or by ID, and builds an anonymous user with ID 0. The ID lookup can keep its
 * result in HttpContext.Items, so repeated reads in one request reach the database once.
 */
using System.Web;
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums
{
    /// <summary>
    /// 用户的读取
    /// </summary>
    public static class Users
    {
        public static User GetAnonymousUser()
        {
            // Each call returns a new object, so changes to it do not affect other callers.
            User user = new User();
            user.UserID = 0;
            user.UserName = "Anonymous";
            user.NickName = "匿名用户";
            user.IsAnonymous = true;
            return user;
        }

        public static User GetUser(string userName)
        {
            return SqlHelper.QueryOne("SELECT * FROM users WHERE user_name = @p0", r => new PersonUser(r), userName);
        }

        /// <summary>
        /// 按 ID 取用户，不存在时为 null；useCache 为 true 时同一请求内只读一次数据库
        /// </summary>
        public static User GetUser(int userID, bool useCache)
        {
            string key = "User:" + userID;
            HttpContext context = HttpContext.Current;
            // The check uses Contains, so a cached null (a missing user) is also returned without
            // a second query.
            if (useCache && context != null && context.Items.Contains(key))
                return context.Items[key] as User;

            User user = SqlHelper.QueryOne("SELECT * FROM users WHERE user_id = @p0", r => new PersonUser(r), userID);
            // The result is stored even when useCache is false, so later cached calls in the same
            // request reuse it.
            if (context != null)
                context.Items[key] = user;
            return user;
        }
    }
}
