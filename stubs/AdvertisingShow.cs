// 广告服务的替身：站点的广告由另一个服务投放，这里的 AdvertisingShow 只输出一个空的广告位，
// 标出所属者的类型与 ID。
using System.Web.UI;

namespace SpaceBuilder.Advertisings.Controls
{
    /// <summary>
    /// 广告所属者的类型
    /// </summary>
    public enum AdvertisingOwnerType
    {
        User = 1,
        ForumPostSeparator = 2
    }

    public class AdvertisingShow : Control
    {
        public bool IsAllowAutoCalcCurrentOwner { get; set; } = true;

        public int OwnerID { get; set; }

        public AdvertisingOwnerType OwnerType { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"adPlaceholder\" data-owner-type=\"{0}\" data-owner-id=\"{1}\"></div>", OwnerType, OwnerID);
        }
    }
}
