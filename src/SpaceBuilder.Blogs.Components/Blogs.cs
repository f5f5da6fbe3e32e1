/*
 * Reads users' blogs and blog posts from the database and builds post links. A blog is not stored
 * separately: GetWeblog looks up the user's id and uses it as the blog's SectionID. CreateThread
 * inserts a post and writes the id generated by the database back into the same object, GetPost
 * maps a row back into a BlogThread, and BlogUrls turns a post's id into a link under the
 * configured blog site root.
 */
using System;
using System.Data;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Blogs.Components
{
    /// <summary>
    /// 用户的博客；每个注册用户都有一个，SectionID 即用户 ID
    /// </summary>
    public class Weblog
    {
        public int SectionID { get; set; }

        public string UserName { get; set; }
    }

    public static class Weblogs
    {
        /// <summary>
        /// 用户的博客，用户不存在时为 null
        /// </summary>
        public static Weblog GetWeblog(string userName)
        {
            // Scalar returns null both when no user row matches and when the value is NULL, so
            // either case yields no blog. A null name is queried as an empty string.
            object userID = SqlHelper.Scalar("SELECT user_id FROM users WHERE user_name = @p0", userName ?? string.Empty);
            return userID == null ? null : new Weblog { SectionID = Convert.ToInt32(userID), UserName = userName };
        }
    }

    public enum BlogPostType
    {
        RegularBlog = 0
    }

    /// <summary>
    /// 博客文章
    /// </summary>
    public class BlogThread
    {
        public BlogThread() { }

        /// <summary>
        /// NULL columns become 0, "" or DateTime.MinValue through the SqlHelper readers. ParentID
        /// is not read and stays 0.
        /// </summary>
        public BlogThread(IDataRecord r)
        {
            PostID = r.GetInt("post_id");
            SectionID = r.GetInt("section_id");
            UserID = r.GetInt("user_id");
            Author = r.GetString("author");
            Subject = r.GetString("subject");
            Body = r.GetString("body");
            PostDate = r.GetDate("post_date");
            BlogPostType = (BlogPostType)r.GetInt("blog_post_type");
        }

        public int PostID { get; set; }
        public int ParentID { get; set; }
        public int SectionID { get; set; }
        public int UserID { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime PostDate { get; set; }
        public BlogPostType BlogPostType { get; set; }
    }

    public static class BlogPosts
    {
        /// <summary>
        /// 发表博客文章，返回带 PostID 的文章
        /// </summary>
        public static BlogThread CreateThread(BlogThread thread)
        {
            // RETURNING hands back the generated post_id in the same statement. Null text fields
            // are stored as empty strings, and the enum is stored as its integer value.
            thread.PostID = Convert.ToInt32(SqlHelper.Scalar(
                "INSERT INTO blog_posts (section_id, user_id, author, subject, body, post_date, blog_post_type) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6) RETURNING post_id",
                thread.SectionID, thread.UserID, thread.Author ?? string.Empty, thread.Subject ?? string.Empty, thread.Body ?? string.Empty, thread.PostDate, (int)thread.BlogPostType));
            // The caller's own object is returned, now carrying its PostID.
            return thread;
        }

        public static BlogThread GetPost(int postID)
        {
            // Returns null when no post has that id.
            return SqlHelper.QueryOne("SELECT * FROM blog_posts WHERE post_id = @p0", r => new BlogThread(r), postID);
        }
    }

    /// <summary>
    /// 博客站点的地址；博客站点的根由设置 BlogSiteUrl 给出，默认为本站
    /// </summary>
    public class BlogUrls
    {
        /// <summary>
        /// One shared instance holds no state, so every caller can reuse it.
        /// </summary>
        static readonly BlogUrls instance = new BlogUrls();

        public static BlogUrls Instance()
        {
            return instance;
        }

        public string ShowPost(BlogThread thread)
        {
            // With no BlogSiteUrl setting and a site at the root, PostID 42 gives
            // "/BlogPost.ashx?PostID=42".
            return SBConfiguration.GetSetting("BlogSiteUrl", MiroVel.Utils.WebUtils.ApplicationPath) + "/BlogPost.ashx?PostID=" + thread.PostID;
        }
    }
}
