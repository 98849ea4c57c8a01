/*
 * Turns a string into an int, giving 0 when it cannot be parsed.
 */
namespace EvreTix.Common
{
    /// <summary>
    /// 数据类型转换
    /// </summary>
    public class DataConverter
    {
        /// <summary>
        /// 转换为整数，不是整数时返回0
        /// </summary>
        public static int CLng(string input)
        {
            int result;
            // TryParse leaves 0 in result on failure, so null, "", "12a" and out-of-range text
            // like "2147483648" all give 0.
            int.TryParse(input, out result);
            return result;
        }
    }
}
