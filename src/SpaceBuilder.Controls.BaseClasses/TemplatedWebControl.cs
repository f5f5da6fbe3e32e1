/*
 * Loads an .ascx skin as this control's only child and lets subclasses wire up controls inside it.
 * CreateChildControls clears the children, loads the file at SkinPath, adds it and then calls
 * AttachChildControls. FindControl searches within the skin and loads it on first use.
 */
using System.Web.UI;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;

namespace SpaceBuilder.Controls.BaseClasses
{
    /// <summary>
    /// 带皮肤的控件：从主题目录载入皮肤（.ascx），再由 AttachChildControls 在皮肤中找到所需的控件
    /// </summary>
    public abstract class TemplatedWebControl : Control, INamingContainer
    {
        /// <summary>
        /// 皮肤所在的目录
        /// </summary>
        public const string SkinsPath = "~/Themes/Channels/Default/Skins/";

        Control skin;

        /// <summary>
        /// This is set while a FindControl lookup is running, so a call that arrives during it
        /// returns null instead of searching again.
        /// </summary>
        bool finding;

        /// <summary>
        /// 皮肤文件名（相对于皮肤目录）
        /// </summary>
        public string SkinName { get; set; }

        /// <summary>
        /// 皮肤文件（相对于皮肤目录）；设置后优先于 SkinName
        /// </summary>
        protected virtual string ExternalSkinFileName { get; set; }

        /// <summary>
        /// 是否在输出中以注释标出皮肤文件
        /// </summary>
        protected virtual bool EnableSourceMark
        {
            get { return true; }
        }

        protected virtual string SkinPath
        {
            // For example, SkinName "A.ascx" with no ExternalSkinFileName gives
            // "~/Themes/Channels/Default/Skins/A.ascx".
            get { return SkinsPath + (ExternalSkinFileName ?? SkinName); }
        }

        protected abstract void AttachChildControls();

        protected override void CreateChildControls()
        {
            Controls.Clear();
            skin = Page.LoadControl(SkinPath);
            // The skin must be added before AttachChildControls runs, because its lookups go
            // through the skin.
            Controls.Add(skin);
            AttachChildControls();
        }

        /// <summary>
        /// 在皮肤中找控件
        /// </summary>
        public override Control FindControl(string id)
        {
            if (finding)
                return null;
            EnsureChildControls();
            finding = true;
            try
            {
                return skin.FindControl(id);
            }
            finally
            {
                // The flag is cleared in finally, so a lookup that throws does not leave later
                // lookups returning null.
                finding = false;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (EnableSourceMark)
                writer.Write("<!-- " + SkinPath + " -->");
            base.Render(writer);
        }

        protected void SetPageTitle(string title)
        {
            Header.AddTitle(title + Globals.BrowserTitleSeparator + Globals.SiteName, Context);
        }
    }
}
