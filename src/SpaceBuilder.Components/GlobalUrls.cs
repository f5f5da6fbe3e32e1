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
        /// 验证码图片：length 位字符，字号 fontSize
        /// </summary>
        public string VerifyCodeImage(int length, int fontSize, bool useNumbers, bool useLetters)
        {
            return string.Format("{0}/VerifyCode.ashx?Length={1}&FontSize={2}&Numbers={3}&Letters={4}", WebUtils.ApplicationPath, length, fontSize, useNumbers, useLetters);
        }
    }
}
