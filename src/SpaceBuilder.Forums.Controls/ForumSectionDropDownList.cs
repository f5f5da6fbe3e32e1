/*
 * A drop-down of one club's forums, indented by depth. Setting ForumGroupID stores the ID in
 * ViewState, reloads the items and reapplies any value given earlier through SelectedItemValue.
 * That value is kept in pendingValue, so it does not matter whether the group or the selection is
 * set first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 一个论坛组（俱乐部）的论坛，按树排列，值为 SectionID
    /// </summary>
    public class ForumSectionDropDownList : DropDownList
    {
        /// <summary>
        /// A plain field, not ViewState, so it lasts only for the current request.
        /// </summary>
        string pendingValue;

        /// <summary>
        /// 论坛组的 ClubID；设置后即列出其论坛
        /// </summary>
        public int ForumGroupID
        {
            // Gives -1 when no group has been set.
            get { object o = ViewState["ForumGroupID"]; return o == null ? -1 : (int)o; }
            set
            {
                ViewState["ForumGroupID"] = value;
                Items.Clear();
                IList<Forum> forums = SpaceBuilder.Forums.Components.Forums.GetForumsByClubID(new ForumQuery { ClubID = value });
                AddChildren(forums, 0, 0);
                if (pendingValue != null)
                    SelectedItemValue = pendingValue;
            }
        }

        /// <summary>
        /// 选中值为它的项；还没有列出论坛时，列出后再选中
        /// </summary>
        public string SelectedItemValue
        {
            set
            {
                pendingValue = value;
                if (Items.FindByValue(value) != null)
                    SelectedValue = value;
            }
        }

        void AddChildren(IList<Forum> forums, int parentID, int depth)
        {
            // At depth 0 a forum also counts as top level when its parent is not in the list, so
            // forums with missing parents are still shown.
            foreach (Forum forum in forums.Where(f => f.ParentID == parentID || (depth == 0 && !forums.Any(p => p.SectionID == f.ParentID))))
            {
                // Each level adds two full-width spaces: depth 2 gives four.
                Items.Add(new ListItem(new string('　', depth * 2) + forum.SectionName, forum.SectionID.ToString()));
                // Recursion stops once depth reaches 10, so levels 0 to 10 are listed and the
                // recursion stays bounded.
                if (depth < 10)
                    AddChildren(forums, forum.SectionID, depth + 1);
            }
        }
    }
}
