// 博客站点的替身：博客是另一个程序，这里只按 BlogUrls.ShowPost 的地址（BlogPost.ashx?PostID=）显示一篇保存的博客文章。
using System.Web;
using SpaceBuilder.Blogs.Components;

namespace SpaceBuilder.Stubs
{
    public class BlogPostHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            int postID;
            int.TryParse(context.Request.QueryString["PostID"], out postID);
            BlogThread post = BlogPosts.GetPost(postID);
            if (post == null)
                throw new HttpException(404, "博客文章不存在");
            context.Response.ContentType = "text/html";
            context.Response.Write("<html><head><meta charset=\"utf-8\" /><title>" + HttpUtility.HtmlEncode(post.Subject) + "</title></head><body><h2 class=\"blogSubject\">"
                + HttpUtility.HtmlEncode(post.Subject) + "</h2><p class=\"blogAuthor\">" + HttpUtility.HtmlEncode(post.Author) + " " + post.PostDate.ToString("yyyy-MM-dd HH:mm")
                + "</p><div class=\"blogBody\">" + post.Body + "</div></body></html>");
        }
    }
}
