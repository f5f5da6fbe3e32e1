/*
 * Shows page links that post back with the chosen zero-based index. RaisePostBackEvent checks the
 * index against PageCount, stores it in PageIndex and then raises PageIndexChanged. PageIndex,
 * PageSize and TotalRecords live in ViewState, so the check uses the TotalRecords set on the
 * previous request.
 */
using System;
using System.Web.UI;

namespace SpaceBuilder.Controls.Utils
{
    public delegate void PagerEventHandler(object sender, PagerEventArgs e);

    public class PagerEventArgs : EventArgs
    {
        public PagerEventArgs(int pageIndex)
        {
            PageIndex = pageIndex;
        }

        public int PageIndex { get; private set; }
    }

    /// <summary>
    /// 以回发翻页的分页控件；PageIndex 从 0 起
    /// </summary>
    public class PostBackPager : Control, IPostBackEventHandler
    {
        public event PagerEventHandler PageIndexChanged;

        public int PageIndex
        {
            get { object o = ViewState["PageIndex"]; return o == null ? 0 : (int)o; }
            set { ViewState["PageIndex"] = value; }
        }

        public int PageSize
        {
            get { object o = ViewState["PageSize"]; return o == null ? 20 : (int)o; }
            set { ViewState["PageSize"] = value; }
        }

        public int TotalRecords
        {
            get { object o = ViewState["TotalRecords"]; return o == null ? 0 : (int)o; }
            set { ViewState["TotalRecords"] = value; }
        }

        public int PageCount
        {
            // This is ceiling division with a minimum of one. 45 records at 20 per page give (45 +
            // 19) / 20 = 3, and 0 records give 1.
            get { return PageSize <= 0 ? 1 : Math.Max(1, (TotalRecords + PageSize - 1) / PageSize); }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int pageIndex;
            // Non-numeric or out-of-range arguments are ignored without raising the event.
            if (!int.TryParse(eventArgument, out pageIndex) || pageIndex < 0 || pageIndex >= PageCount)
                return;
            // The index is stored before the event, so handlers already read the new value.
            PageIndex = pageIndex;
            if (PageIndexChanged != null)
                PageIndexChanged(this, new PagerEventArgs(pageIndex));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // A single page of results draws nothing. 20 records at size 20 show no pager, while
            // 21 show pages 1 and 2.
            if (TotalRecords <= PageSize)
                return;
            writer.Write("<div class=\"pager\">共 {0} 条 第 {1}/{2} 页 ", TotalRecords, PageIndex + 1, PageCount);
            for (int i = 0; i < PageCount; i++)
            {
                if (i == PageIndex)
                    writer.Write("<span class=\"currentPage\">{0}</span> ", i + 1);
                else
                    writer.Write("<a href=\"javascript:{0}\">{1}</a> ", Page.ClientScript.GetPostBackEventReference(this, i.ToString()), i + 1);
            }
            writer.Write("</div>");
        }
    }
}
