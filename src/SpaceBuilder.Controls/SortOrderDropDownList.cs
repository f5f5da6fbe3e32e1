/*
 * Lists the two SortOrder values with their numbers as item values. Its SelectedValue converts
 * between the enum and those strings.
 */
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 排序方向：降序、升序
    /// </summary>
    public class SortOrderDropDownList : DropDownList
    {
        public SortOrderDropDownList()
        {
            Items.Add(new ListItem("降序", ((int)SortOrder.Descending).ToString()));
            Items.Add(new ListItem("升序", ((int)SortOrder.Ascending).ToString()));
        }

        public new SortOrder SelectedValue
        {
            // The selected item's number is parsed back and cast to SortOrder.
            get { return (SortOrder)int.Parse(base.SelectedValue); }
            set { base.SelectedValue = ((int)value).ToString(); }
        }
    }
}
