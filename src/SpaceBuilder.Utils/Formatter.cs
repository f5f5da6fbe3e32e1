/*
 * Static helpers that turn user names, dates, numbers and IP addresses into display text. The name
 * and IP helpers HTML-encode their output. The date helpers use fixed patterns and show
 * DateTime.MinValue as an empty string.
 */
using System;
using System.Web;

namespace SpaceBuilder.Utils
{
    /// <summary>
    /// 显示用的格式化
    /// </summary>
    public static class Formatter
    {
        /// <summary>
        /// 用户名；没有用户时为"匿名用户"
        /// </summary>
        public static string FormatUsername(int userID, string userName)
        {
            // An ID of zero or below counts as no user, even when a name is given.
            if (userID <= 0 || string.IsNullOrEmpty(userName))
                return "匿名用户";
            return HttpUtility.HtmlEncode(userName);
        }

        public static string FormatDate(DateTime date)
        {
            return FormatDate(date, false);
        }

        /// <summary>
        /// 日期；showTime 为 true 时带时刻
        /// </summary>
        public static string FormatDate(DateTime date, bool showTime)
        {
            if (date == DateTime.MinValue)
                return string.Empty;
            // The patterns are fixed, but no time-zone conversion is done, so the date is shown as
            // stored.
            return date.ToString(showTime ? "yyyy-MM-dd HH:mm" : "yyyy-MM-dd");
        }

        public static string FormatNumber(int number)
        {
            // N0 adds culture-specific digit grouping and no decimals; under an English culture,
            // 1234567 gives 1,234,567.
            return number.ToString("N0");
        }

        /// <summary>
        /// 友好的日期：今天、昨天只显示时刻
        /// </summary>
        public static string FormatFriendlyDate(DateTime date)
        {
            if (date == DateTime.MinValue)
                return string.Empty;
            // Compared against the server's local date, so the value is assumed to be local time.
            if (date.Date == DateTime.Today)
                return "今天 " + date.ToString("HH:mm");
            // Anything older than yesterday, or later than today, gets the full date and time.
            if (date.Date == DateTime.Today.AddDays(-1))
                return "昨天 " + date.ToString("HH:mm");
            return date.ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// 用户名；隐身（匿名发帖）时为"匿名用户"
        /// </summary>
        public static string FormatUsername(int userID, string userName, bool cloaked)
        {
            // Cloaking overrides a valid user; when not cloaked, the ID and empty-name rules above
            // still apply.
            return cloaked ? "匿名用户" : FormatUsername(userID, userName);
        }

        /// <summary>
        /// 发帖 IP，末段隐去
        /// </summary>
        public static string PostIPAddress(string ip)
        {
            if (string.IsNullOrEmpty(ip))
                return string.Empty;
            // Only the text after the last dot is hidden, so w.x.y.z shows as w.x.y.*. An address
            // with no dot after the first character, such as an IPv6 one, is shown whole but
            // encoded.
            int dot = ip.LastIndexOf('.');
            return HttpUtility.HtmlEncode(dot > 0 ? ip.Substring(0, dot) + ".*" : ip);
        }
    }
}
