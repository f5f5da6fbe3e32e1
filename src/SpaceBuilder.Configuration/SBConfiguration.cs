/*
 * Reads site settings from web.config on every property access and keeps no state of its own. The
 * typed GetSetting overloads fall back to the caller's default when a key is missing. For numbers
 * and booleans they also fall back when the value cannot be parsed.
 */
using System;
using System.Configuration;

namespace SpaceBuilder.Configuration
{
    /// <summary>
    /// 站点配置，取自 web.config 的 appSettings 与 connectionStrings
    /// </summary>
    public class SBConfiguration
    {
        static readonly SBConfiguration instance = new SBConfiguration();

        public static SBConfiguration Instance()
        {
            return instance;
        }

        /// <summary>
        /// 数据库连接串；环境变量 FORUM_CONNECTION 可指向另一个数据库
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // A non-empty FORUM_CONNECTION variable wins over the SiteSqlServer entry, and it
                // is checked again on each read.
                string fromEnvironment = Environment.GetEnvironmentVariable("FORUM_CONNECTION");
                if (!string.IsNullOrEmpty(fromEnvironment))
                    return fromEnvironment;
                return ConfigurationManager.ConnectionStrings["SiteSqlServer"].ConnectionString;
            }
        }

        /// <summary>
        /// 是否启用俱乐部、论坛
        /// </summary>
        public bool EnableClub
        {
            get { return GetSetting("EnableClub", true); }
        }

        public bool EnableForum
        {
            get { return GetSetting("EnableForum", true); }
        }

        /// <summary>
        /// 程序的版本说明（RSS 的 generator）
        /// </summary>
        public string SpaceBuilderVersionInfo
        {
            get { return GetSetting("VersionInfo", "Forum 1.0"); }
        }

        public static string GetSetting(string key, string defaultValue)
        {
            // Only a missing key gives the default; a key set to an empty string returns that
            // empty string.
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }

        public static int GetSetting(string key, int defaultValue)
        {
            int value;
            return int.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }

        public static bool GetSetting(string key, bool defaultValue)
        {
            bool value;
            // bool.TryParse ignores case, so "TRUE" gives true, but "1" or "yes" fall back to the
            // default.
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }
    }
}
