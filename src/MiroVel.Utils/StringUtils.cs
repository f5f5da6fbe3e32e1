namespace MiroVel.Utils
{
    /// <summary>
    /// 字符串工具方法
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// 截取字符串，超出 maxLength 的部分以 "..." 代替
        /// </summary>
        public static string Trim(this string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text) || maxLength <= 0 || text.Length <= maxLength)
                return text ?? string.Empty;
            return text.Substring(0, maxLength) + "...";
        }
    }
}
