/*
 * A drop-down list of thread statuses. On every init it rebuilds its three items, each valued with
 * the status's integer value. SelectedValue converts between that string and ThreadStatus, and
 * ThreadID is kept in view state and gives -1 when unset.
 */
using System;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;

using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Controls
{
	public class StatusDropDownList : DropDownList
	{

		public StatusDropDownList()
		{
		}

		protected override void OnInit(EventArgs e)
		{
            this.Items.Clear();
            this.Items.Add(new ListItem(ResourceManager.GetString("Status_NotSet"), ((int)ThreadStatus.NotSet).ToString()));
            this.Items.Add(new ListItem(ResourceManager.GetString("Status_Answered"), ((int)ThreadStatus.Answered).ToString()));
            this.Items.Add(new ListItem(ResourceManager.GetString("Status_NotAnswered"), ((int)ThreadStatus.NotAnswered).ToString()));
			
			base.OnInit (e);
		}

		public ThreadStatus SelectedValue
		{
			// Hides the base string SelectedValue. For example, ThreadStatus.Answered is stored as
			// its integer value written as a string and read back with Convert.ToInt32.
			get{return (ThreadStatus)Convert.ToInt32(base.SelectedValue);}
			set{base.SelectedValue = ((int)value).ToString();}
		}

		public int ThreadID
		{
			get
			{
				object obj = ViewState["ThreadID"];
				if (obj != null)
					return (int)obj;
				return -1;
			}
			set{ViewState["ThreadID"] = value;}
		}
	}
}
