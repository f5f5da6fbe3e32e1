/*
 * Holds a post's fields, filled by column name from a data record or set directly. User is loaded
 * on first access through Users.GetUser with request caching, falls back to the anonymous user,
 * and is then kept in the private field. Section returns null here, and subclasses can override
 * it.
 */
using System;
using System.Data;
using SpaceBuilder.Components;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子
    /// </summary>
    public class Post
    {
        User user;

        public Post() { }

        public Post(IDataRecord record)
        {
            // Every column is read by name, so the record must contain all eleven columns.
            PostID = record.GetInt("post_id");
            ThreadID = record.GetInt("thread_id");
            ParentID = record.GetInt("parent_id");
            SectionID = record.GetInt("section_id");
            UserID = record.GetInt("user_id");
            Author = record.GetString("author");
            Subject = record.GetString("subject");
            Body = record.GetString("body");
            PostDate = record.GetDate("post_date");
            IsApproved = record.GetBool("is_approved");
            UserHostAddress = record.GetString("user_host_address");
        }

        public int PostID { get; set; }

        public int ThreadID { get; set; }

        /// <summary>
        /// 被回复的帖子，主题帖为 0
        /// </summary>
        public int ParentID { get; set; }

        public int SectionID { get; set; }

        public int UserID { get; set; }

        public string Author { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public DateTime PostDate { get; set; }

        /// <summary>
        /// The defaults of true and an empty address apply only to the parameterless constructor;
        /// the record constructor overwrites them.
        /// </summary>
        public bool IsApproved { get; set; } = true;

        public string UserHostAddress { get; set; } = string.Empty;

        /// <summary>
        /// 作者；作者不存在时为匿名用户
        /// </summary>
        public User User
        {
            get
            {
                // The fallback is never null, so the load runs at most once per Post object.
                // Changing UserID after the first access does not reload the user.
                if (user == null)
                    user = SpaceBuilder.Forums.Users.GetUser(UserID, true) ?? SpaceBuilder.Forums.Users.GetAnonymousUser();
                return user;
            }
        }

        /// <summary>
        /// 帖子所在的版块
        /// </summary>
        public virtual Section Section
        {
            get { return null; }
        }
    }
}
