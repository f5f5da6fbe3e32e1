// 搜索站点的替身：站点的全文搜索是另一个程序，这里列出标题或内容含关键字的论坛主题。
using System.Collections.Generic;
using System.Text;
using System.Web;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Stubs
{
    public class SearchResultsHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string keyword = context.Request.QueryString["Keyword"] ?? string.Empty;
            List<ForumThread> threads = SqlHelper.Query(
                "SELECT * FROM v_forum_threads t WHERE is_approved AND @p0 <> '' AND (strpos(subject, @p0) > 0 OR EXISTS "
                + "(SELECT 1 FROM forum_posts p WHERE p.thread_id = t.thread_id AND p.is_approved AND strpos(p.body, @p0) > 0)) ORDER BY last_replied_date DESC",
                r => new ForumThread(r), keyword);

            StringBuilder html = new StringBuilder();
            html.Append("<html><head><meta charset=\"utf-8\" /><title>搜索结果</title></head><body>");
            html.AppendFormat("<h2>“{0}”的搜索结果：{1} 个主题</h2><ul class=\"searchResults\">", HttpUtility.HtmlEncode(keyword), threads.Count);
            foreach (ForumThread thread in threads)
                html.AppendFormat("<li><a href=\"{0}\">{1}</a></li>", ForumUrls.Instance().ShowThread(thread.ThreadID), HttpUtility.HtmlEncode(thread.Subject));
            html.Append("</ul></body></html>");

            context.Response.ContentType = "text/html";
            context.Response.Write(html.ToString());
        }
    }
}
