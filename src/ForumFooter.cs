/*
 * Forum page footer whose only logic is choosing a default skin; AttachChildControls binds
 * nothing.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Configuration;

namespace SpaceBuilder.Forums.Controls
{
  /// <summary>
  /// 论坛页脚
  /// </summary>
    public class ForumFooter : ForumThemedControl
    {
        /// <summary>
        /// The default skin is set before base.OnInit runs.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Skin-ForumFooter.ascx";

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
        }

    }
}
