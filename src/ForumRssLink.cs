/*
 * Renders a small RSS image link to the current forum's feed, built in CreateChildControls.
 * Nothing is added when RSS is turned off in the site settings, or when Mode is All and the
 * context has no forum ID. Mode lives in ViewState and defaults to All.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace SpaceBuilder.Forums.Controls
{
    public class ForumRssLink : HtmlAnchor
    {
        #region Fields

        /// <summary>
        /// Captured once when the control is constructed; CreateChildControls reads its ForumID for
        /// both the guard and the feed URL.
        /// </summary>
        private SpaceBuilder.Components.SBContext sbContext = SpaceBuilder.Components.SBContext.Current;

        #endregion

        #region Protected Overridden Functions

        protected override void CreateChildControls()
        {
            if (!SpaceBuilder.Configuration.SiteSettingsManager.GetSiteSettings().EnableRSS)
                return;

            // A positive forum ID is required only in All mode; any other Mode builds the link
            // even when ForumID is 0 or negative.
            if (this.Mode == SpaceBuilder.Posts.Components.ThreadViewMode.All && sbContext.ForumID < 1)
                return;

            // 创建图片
            HtmlImage rssImg = new HtmlImage();
            rssImg.Alt = "可以使用RSS工具订阅该板块。";
            rssImg.Src = MiroVel.Utils.WebUtils.ApplicationPath + "/Utility/Images/SmallRss.gif";
            rssImg.Align = "absmiddle";
            rssImg.Border = 0;

            // 设置可见性 和 属性
            this.HRef = SpaceBuilder.Forums.Components.ForumUrls.Instance().ForumRss(sbContext.ForumID, this.Mode);
            this.Target = "_blank";

            // 添加控件
            Controls.Add(rssImg);
        }

        #endregion

        #region Properties

        #region Mode

        /// <summary>
        /// 显示模式
        /// </summary>
        public virtual SpaceBuilder.Posts.Components.ThreadViewMode Mode
        {
            get
            {
                // Kept in ViewState so a Mode set on the first request survives postbacks; when it
                // was never set, the getter falls back to All.
                object modeObj = ViewState["Mode"];
                if (modeObj != null)
                    return (SpaceBuilder.Posts.Components.ThreadViewMode)modeObj;

                return SpaceBuilder.Posts.Components.ThreadViewMode.All;
            }
            set
            {
                ViewState["Mode"] = value;
            }
        }

        #endregion

        #endregion
    }
}
