/*
 * A horizontal radio list for choosing a forum type. On the first request it is filled with a
 * single normal-forum option labelled from the ForumTypes wordbook, and it exposes its selection
 * as a ForumType value.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Forums.Controls
{
	public class ForumTypeRadioButtonList : System.Web.UI.WebControls.RadioButtonList
	{
		private bool _showAll = false;

		public ForumTypeRadioButtonList()
		{

		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Items are only built on the first request; on postback the list keeps its posted
			// state.
			if (!this.Page.IsPostBack)
			{
				Items.Clear();

				this.Items.Add(new ListItem(MiroVel.Utils.ValueHelper.SafeWordValue(Wordbook.Instance().ForumTypes, ForumType.NormalForum, string.Empty), ((int)ForumType.NormalForum).ToString()));
				this.RepeatDirection = RepeatDirection.Horizontal;
				this.DataBind();
			}
		}

		public ForumType SelectedValue
		{
			get
			{
				// An empty selection maps to ForumType.All; otherwise the stored integer string is
				// parsed back to the enum.
				return string.IsNullOrEmpty(base.SelectedValue) ? ForumType.All : (ForumType)int.Parse(base.SelectedValue);
			}
			set
			{
				base.SelectedValue = ((int)value).ToString();
			}
		}

		public bool ShowAll
		{
			get
			{
				return _showAll;
			}
			set
			{
				_showAll = value;
			}
		}
	}
}
