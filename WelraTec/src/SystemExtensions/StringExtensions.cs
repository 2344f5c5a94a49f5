using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace WelraTec.SystemExtensions
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 判断字符是否为空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsNullOrEmptyImpl(this string s)
        {
            return String.IsNullOrEmpty(s);
        }

        #region 字符转为布尔值

        /// <summary>
        /// 布尔值
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool ToBoolean(this string str)
        {
            if (String.IsNullOrEmpty(str)) return false;
            string temp = str.ToUpper();
            // Only the whole words TRUE or FALSE (any case, spaces around) convert.
            if (Regex.IsMatch(temp, @"^\s*(TRUE|FALSE)\s*$"))
            {
                return Convert.ToBoolean(str);
            }
            return false;
        }

        #endregion

        #region 字符串转为Double
        /// <summary>
        /// 字符串转双浮点数
        /// </summary>
        /// <param name="str">要转换的字符串</param>
        /// <returns>双浮点数值</returns>
        public static double ToDouble(this String str)
        {
            double res = 0.0;
            // TryParse uses the current culture and leaves 0 when parsing fails or the string is
            // null.
            Double.TryParse(str, out res);
            return res;
        }

        /// <summary>
        /// 字符串转双浮点，并保留小数位数
        /// </summary>
        /// <param name="str">要转换的字符串</param>
        /// <param name="round">保留小数位数</param>
        /// <returns>双浮点数值</returns>
        public static double ToDouble(this string str, int round)
        {
            // Math.Round defaults to banker's rounding: 2.5 rounded to 0 places gives 2.
            return Math.Round((double)str.ToDouble(), round);
        }
        #endregion

        #region 字符串转为整数
        /// <summary>
        /// 字符串转为整数
        /// </summary>
        /// <param name="str">要转换的字符串</param>
        /// <returns>整型值</returns>
        public static int ToInt(this String str)
        {
            int i = 0;
            // Text that does not parse, or overflows int, gives 0.
            int.TryParse(str, out i);
            return i;
        }
        #endregion

        #region 字符串转GUID
        /// <summary>
        /// 字符串转Guid
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Guid ToGuid(this String str)
        {
            // The same string always gives the same Guid, because the 16-byte MD5 hash is used
            // directly as the Guid bytes. A null str throws here.
            byte[] sourceBytes = Encoding.UTF8.GetBytes(str);
            MD5 calculator = MD5.Create();
            return new Guid(calculator.ComputeHash(sourceBytes));
        }
        #endregion
    }
}
