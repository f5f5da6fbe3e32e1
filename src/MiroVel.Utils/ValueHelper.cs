namespace MiroVel.Utils
{
    /// <summary>
    /// 值的检查与转换
    /// </summary>
    public static class ValueHelper
    {
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value) || value.Trim().Length == 0;
        }
    }
}
