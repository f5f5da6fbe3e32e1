using MiroVel.Utils;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点公用的地址
    /// </summary>
    public partial class GlobalUrls
    {
        static readonly GlobalUrls instance = new GlobalUrls();

        public static GlobalUrls Instance()
        {
            return instance;
        }

        /// <summary>
        /// 计数用的 1×1 图片（统计程序的地址，这里只生成链接）
        /// </summary>
        public string AggView(ViewObject viewObject, int objectID)
        {
            return string.Format("{0}/AggView.ashx?ViewObject={1}&ObjectID={2}", WebUtils.ApplicationPath, (int)viewObject, objectID);
        }
    }
}
