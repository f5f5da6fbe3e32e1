/*
 * Exposes site options as typed properties that read SBConfiguration.GetSetting on each access.
 * SiteSettingsManager hands every caller the same instance.
 */
namespace SpaceBuilder.Configuration
{
    /// <summary>
    /// 站点设置，取自 web.config 的 appSettings
    /// </summary>
    public class SiteSettings
    {
        /// <summary>
        /// 何时要求输入验证码
        /// </summary>
        public VerifyCodeOption VerifyCodeOption
        {
            // The option is stored as a number: 2 gives All and 0 gives None. A missing or
            // non-numeric value gives Anonymous.
            get { return (VerifyCodeOption)SBConfiguration.GetSetting("VerifyCodeOption", (int)VerifyCodeOption.Anonymous); }
        }

        public bool AllowUserSignatures
        {
            get { return SBConfiguration.GetSetting("AllowUserSignatures", true); }
        }

        public bool EnableRSS
        {
            get { return SBConfiguration.GetSetting("EnableRSS", true); }
        }

        /// <summary>
        /// 站点的标识，用于 RSS 条目的 guid
        /// </summary>
        public string SiteKey
        {
            get { return SBConfiguration.GetSetting("SiteKey", "SpaceBuilder"); }
        }
    }

    public static class SiteSettingsManager
    {
        /// <summary>
        /// The instance holds no values of its own, so sharing it still lets every read see the
        /// current configuration.
        /// </summary>
        static readonly SiteSettings siteSettings = new SiteSettings();

        public static SiteSettings GetSiteSettings()
        {
            return siteSettings;
        }
    }

    /// <summary>
    /// 验证码的使用范围
    /// </summary>
    public enum VerifyCodeOption
    {
        /// <summary>不使用</summary>
        None = 0,
        /// <summary>只对未登录的用户</summary>
        Anonymous = 1,
        /// <summary>所有用户</summary>
        All = 2
    }
}
