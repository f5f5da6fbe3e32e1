/*
 * Offers five thread sort orders in a drop-down whose item values are each SortThreadsBy member's
 * integer as text, and replaces the base string SelectedValue with a typed property that converts
 * both ways.
 */
using System.Web.UI.WebControls;
using SpaceBuilder.Posts.Components;


namespace SpaceBuilder.Forums.Controls
{
    public class ThreadSortDropDownList : DropDownList
    {
        public ThreadSortDropDownList()
        {
            // Items are shown in the order added, and each value can be parsed back by the typed
            // SelectedValue.
            Items.Add(new ListItem("最后更新日期", ((int)SortThreadsBy.EditDate).ToString()));
            Items.Add(new ListItem("主题发布日期", ((int)SortThreadsBy.PostDate).ToString()));
            Items.Add(new ListItem("回复数", ((int)SortThreadsBy.ReplyCount).ToString()));
            Items.Add(new ListItem("人气值", ((int)SortThreadsBy.HitTimes).ToString()));
            Items.Add(new ListItem("投票数", ((int)SortThreadsBy.VoteCount).ToString())); 

            SkinID = "Common";
        }

        public SortThreadsBy SelectedValue
        {
            get { return (SortThreadsBy)int.Parse(base.SelectedValue); }
            set { base.SelectedValue = ((int)value).ToString(); }
        }
    }
}
