/*
 * Renders numbered page links for one thread in a thread list. When there is only one page, it
 * writes nothing.
 */
using System.Web;
using System.Web.UI;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 主题列表中一个主题的分页链接；只有一页时不输出
    /// </summary>
    public class ThreadPager : Control
    {
        public int PostID { get; set; }

        public int ReplyCount { get; set; }

        public int ThreadID { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            int perPage = ForumConfiguration.Instance().PostsPerPage;
            // The post count is the replies plus the opening post, rounded up to whole pages. For
            // example, 25 replies at 10 per page gives (26 + 9) / 10 = 3 pages.
            int pages = (ReplyCount + 1 + perPage - 1) / perPage;
            if (pages <= 1)
                return;
            string clubDomainName = SBContext.Current.ClubDomainName;
            writer.Write("<span class=\"threadPager\">");
            for (int i = 1; i <= pages; i++)
            {
                // Inside a club domain, links use the club channel form; otherwise they use the
                // plain thread address. Pages are numbered from 1.
                string url = string.IsNullOrEmpty(clubDomainName) ? ForumUrls.Instance().ShowThreadPaged(ThreadID, i) : ForumUrls.Instance().ClubChannelShowThreadPaged(clubDomainName, ThreadID, i);
                // The URL is attribute-encoded before it goes into href.
                writer.Write("<a href=\"{0}\">{1}</a> ", HttpUtility.HtmlAttributeEncode(url), i);
            }
            writer.Write("</span>");
        }
    }
}
