/*
 * Integer helpers: reading an enum or boxed value as an int, and counting decimal digits.
 */
using System;
using System.Linq;

namespace WelraTec.SystemExtensions
{
    /// <summary>
    /// 整型数扩展方法
    /// </summary>
    public static class IntegerExtensions
    {
        #region 将一个枚举类型变为数值

        /// <summary>
        /// 将一个枚举类型变为数值
        /// </summary>
        /// <param name="enumField"></param>
        /// <returns></returns>
        public static int ToInteger(this ValueType enumField)
        {
            try
            {
                // Unboxing succeeds only for an int or an enum whose underlying type is int; other
                // value types, and null, land in the catch and give 0.
                return (int)enumField;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// 获取整数的位数
        /// </summary>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        public static int GetDigit(this int inputValue)
        {
            inputValue = Math.Abs(inputValue);
            int bitCount = 0;
            while (inputValue > 0)
            {
                inputValue /= 10;
                bitCount++;
            }
            // Zero counts as one digit; 12345 gives 5 and -40 gives 2. Math.Abs throws
            // OverflowException for int.MinValue.
            return Math.Max(bitCount,1);
        }
    }
}
