/*
 * Small helpers for blank-string checks and for looking up display words by integer key, with a
 * fallback.
 */
namespace MiroVel.Utils
{
    /// <summary>
    /// 值的检查与转换
    /// </summary>
    public static class ValueHelper
    {
        public static bool IsNullOrEmpty(string value)
        {
            // A whitespace-only string such as "   " also counts as empty.
            return string.IsNullOrEmpty(value) || value.Trim().Length == 0;
        }

        /// <summary>
        /// 取词表中键的名称，没有时为 defaultValue
        /// </summary>
        public static string SafeWordValue(System.Collections.Generic.IDictionary<int, string> words, int key, string defaultValue)
        {
            string value;
            // A null dictionary or a missing key both give defaultValue.
            return words != null && words.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Lets enum values be used as keys: an int argument binds to the non-generic overload,
        /// while other value types are converted with Convert.ToInt32, which throws
        /// OverflowException for values beyond the int range.
        /// </summary>
        public static string SafeWordValue<TKey>(System.Collections.Generic.IDictionary<int, string> words, TKey key, string defaultValue) where TKey : struct
        {
            return SafeWordValue(words, System.Convert.ToInt32(key), defaultValue);
        }
    }
}
