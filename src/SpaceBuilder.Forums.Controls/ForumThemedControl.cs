/*
 * Works out a forum control's skin path: an external skin file keeps the base path, and otherwise
 * SkinName is looked up under the Forums/ folder of SkinsPath.
 */
using SpaceBuilder.Controls.BaseClasses;

namespace SpaceBuilder.Forums.Controls
{
    /// <summary>
    /// 论坛控件的基类：SkinName 不带目录，皮肤在论坛的皮肤目录 Forums/ 下
    /// </summary>
    public abstract class ForumThemedControl : TemplatedWebControl
    {
        protected override string SkinPath
        {
            get { return ExternalSkinFileName != null ? base.SkinPath : SkinsPath + "Forums/" + SkinName; }
        }
    }
}
