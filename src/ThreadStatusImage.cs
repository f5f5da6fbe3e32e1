/*
 * Shows the image and alt text for a thread's answer status kept in ViewState; statuses other than
 * the three handled render nothing.
 */
using System.Runtime;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using MiroVel.Utils;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Controls
{
    public class ThreadStatusImage : Image
    {
        protected override void Render(HtmlTextWriter writer)
        {
            // ImageUrl and AlternateText are set at render time, so the three known statuses
            // replace any values the page gave.
            string imgBaseUrl = WebUtils.ApplicationPath + "/Themes/Channels/Default/Images/Forum/";
            switch (ThreadStatus)
            {
                case ThreadStatus.NotAnswered:
                    ImageUrl = imgBaseUrl + "status_NotAnswered.gif";
                    // The alt text is a fixed prefix plus the localized status name, looked up by
                    // resource key.
                    AlternateText = "设置状态：" + ResourceManager.GetString("Status_NotAnswered");
                    break;

                case ThreadStatus.Answered:
                    ImageUrl = imgBaseUrl + "status_Answered.gif";
                    AlternateText = "设置状态：" + ResourceManager.GetString("Status_Answered");
                    break;

                case ThreadStatus.NotSet:
                    ImageUrl = imgBaseUrl + "status_NotSet.gif";
                    AlternateText = "设置状态：" + ResourceManager.GetString("Status_NotSet");
                    break;

                // Any other status returns before base.Render, so no img tag is written.
                default:
                    return;
            }

            base.Render(writer);
        }

        /// <summary>
        /// Stored in ViewState as an int and cast back; an unset value reads as NotSet.
        /// </summary>
        public ThreadStatus ThreadStatus
        {
            get
            {
                return (ViewState["ThreadStatus"] != null) ? ((ThreadStatus)((int)ViewState["ThreadStatus"])) : ThreadStatus.NotSet;
            }
            set
            {
                ViewState["ThreadStatus"] = (int)value;
            }
        }
    }
}
