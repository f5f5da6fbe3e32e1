/*
 * Fills a drop-down with forum groups as club name and ID pairs behind a placeholder item valued
 * -1, and preselects SelectedItemValue when one was set.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Forums.Controls {
	public class ForumGroupsDropDownList : DropDownList {
		string selectedItemValue = string.Empty;
		public ForumGroupsDropDownList()	{
			
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad (e);

			// Items are built only on the first request; on postback the list comes back from view
			// state.
			if(!Page.IsPostBack) {
				Items.Clear();
                IList <Club> groups = SpaceBuilder.Clubs.Components.Clubs.GetForumGroups(true,true);
				ListItem item = new ListItem();
				item.Value = Convert.ToString(-1);
				item.Text = "　　--请 选 择--";
				Items.Add(item);

				if(groups != null && groups.Count > 0) {
					for(int i = 0; i < groups.Count; i++)	{
						ListItem groupItem = new ListItem();
						groupItem.Text = groups[i].ClubName;
						groupItem.Value = Convert.ToString(groups[i].ClubID);
						Items.Add(groupItem);
					}
				}
				// SelectedItemValue must be assigned before OnLoad to take effect; a value
				// matching no item makes the DropDownList setter throw.
				if(selectedItemValue!=string.Empty){			
					this.SelectedValue = selectedItemValue;
				}
			}
		}

		public string SelectedItemValue {
			get { return selectedItemValue; }
			set { selectedItemValue = value; }
		}	
	}
}
