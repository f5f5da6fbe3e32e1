using System.Web;
using System.Web.UI;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Configuration;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 主题列表一行中的分页链接：主题帖与回复超过一页时，给出各页的链接（页多时省略中间的页）
    /// </summary>
    public class ThreadPager : Control
    {
        public int ThreadID
        {
            get { object o = ViewState["ThreadID"]; return o == null ? 0 : (int)o; }
            set { ViewState["ThreadID"] = value; }
        }

        public int PostID
        {
            get { object o = ViewState["PostID"]; return o == null ? 0 : (int)o; }
            set { ViewState["PostID"] = value; }
        }

        public int ReplyCount
        {
            get { object o = ViewState["ReplyCount"]; return o == null ? 0 : (int)o; }
            set { ViewState["ReplyCount"] = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            int pageSize = ForumConfiguration.Instance().PostsPerPage;
            int pageCount = pageSize <= 0 ? 1 : (ReplyCount + 1 + pageSize - 1) / pageSize;
            if (pageCount <= 1)
                return;
            writer.Write("<span class=\"threadPager\">");
            for (int i = 1; i <= pageCount; i++)
            {
                if (pageCount > 5 && i > 3 && i < pageCount - 1)
                {
                    if (i == 4)
                        writer.Write("… ");
                    continue;
                }
                writer.Write("<a href=\"{0}\">{1}</a> ", HttpUtility.HtmlAttributeEncode(ForumUrls.Instance().ShowThreadPaged(ThreadID, i)), i);
            }
            writer.Write("</span>");
        }
    }
}
