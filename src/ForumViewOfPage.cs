/*
 * A base class for forum view controls that load their skin from a view name and an optional
 * folder. ExternalSkinFileName yields Views/View-{View}.ascx, or Views/{Path}/View-{View}.ascx
 * when Path is set. For example, View "List" with Path "Custom" gives Views/Custom/View-List.ascx.
 */
using SpaceBuilder.Components;
using MiroVel.Utils;

namespace SpaceBuilder.Forums.Controls
{
	/// <summary>
    /// 论坛用户控件的基类
	/// </summary>
    public class ForumViewOfPage : ForumThemedControl
	{
        private string _view;
        /// <summary>
        /// 视图名
        /// </summary>
        public string View
        {
            get { return _view; }
            set { _view = value; }
        }
        private string path = null;
        /// <summary>
        /// 路径(用于自定义控件，完全自定义和视图一样，控件放入一个文件夹下)
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

            // Builds the child controls during Load, so the skin is in place before rendering.
            this.EnsureChildControls();
		}
        protected override string ExternalSkinFileName
        {
            get {
                if (ValueHelper.IsNullOrEmpty(Path))
                    return string.Format("Views/View-{0}.ascx", View);
                else
                    return string.Format("Views/{0}/View-{1}.ascx", Path, View); }
        }

        protected override void AttachChildControls()
        {
            
        }
		
		protected override bool EnableSourceMark
		{
			get{return false;}
		}
	}
}
