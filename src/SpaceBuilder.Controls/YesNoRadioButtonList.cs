/*
 * A horizontal, flow-layout yes/no choice whose SelectedValue maps the items "True" and "False" to
 * a bool.
 */
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 是/否单选
    /// </summary>
    public class YesNoRadioButtonList : RadioButtonList
    {
        public YesNoRadioButtonList()
        {
            Items.Add(new ListItem("是", "True"));
            Items.Add(new ListItem("否", "False"));
            RepeatDirection = RepeatDirection.Horizontal;
            RepeatLayout = RepeatLayout.Flow;
        }

        public new bool SelectedValue
        {
            // Only the "True" item gives true; no selection gives false.
            get { return base.SelectedValue == "True"; }
            set { base.SelectedValue = value ? "True" : "False"; }
        }
    }
}
