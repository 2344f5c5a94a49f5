using System;

namespace WelraTec.SystemExtensions
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// 精度
        /// </summary>
        public static readonly double Precision = 0.000001;

        /// <summary>
        /// 将所有对象转换成double
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static double ToDouble(this object obj)
        {
            if (obj == null) return 0d;
            // A value whose string does not parse gives 0, the same result as null.
            return obj.ToString().ToDouble();
        }

        #region IsEEqual

        /// <summary>
        /// 判断两个浮点数是否相等
        /// </summary>
        /// <param name="d1">第一个数</param>
        /// <param name="d2">第二个数</param>
        /// <param name="precision">精度</param>
        /// <returns></returns>
        public static bool IsEqual(this double d1, double d2, double precision)
        {
            // The comparison is strict: a difference exactly equal to precision is not equal, and
            // a precision of 0 makes every pair unequal.
            return Math.Abs(d1 - d2) < Math.Abs(precision);
        }
        #endregion

        #region More

        /// <summary>
        /// 判断一个数是否大于另一个数
        /// </summary>
        /// <param name="d1">第一个数</param>
        /// <param name="d2">第二个数</param>
        /// <param name="precision">精度</param>
        /// <returns></returns>
        public static bool More(this double d1, double d2, double precision)
        {
            // More needs a gap of at least precision, so More and IsEqual never both hold;
            // 1.0000005 is not More than 1 with the default tolerance.
            return (d1 - d2) >= Math.Abs(precision);
        }
        #endregion

        #region IsMoreEqual

        /// <summary>
        /// 判断一个数是否不小于与另一个数
        /// </summary>
        /// <param name="d1">第一个数</param>
        /// <param name="d2">第二个数</param>
        /// <param name="precision">精度</param>
        /// <returns></returns>
        public static bool MoreEqual(this double d1, double d2, double precision)
        {
            // The two parts are disjoint and together cover every d1 with d1 - d2 > -precision.
            return More(d1,d2,precision) || IsEqual(d1,d2,precision);
        }
        #endregion

        #region Less

        /// <summary>
        /// 判断一个数是否小于另一个数
        /// </summary>
        /// <param name="d1">第一个数</param>
        /// <param name="d2">第二个数</param>
        /// <param name="precision">精度</param>
        /// <returns></returns>
        public static bool Less(this double d1,double d2,double precision)
        {
            // This mirrors More with the operands swapped, so Less(a, b) equals More(b, a).
            return (d2 - d1) >= Math.Abs(precision);
        }
        #endregion

        #region IsLessEqual
        /// <summary>
        /// 判断一个数是否不大于另一个数
        /// </summary>
        /// <param name="d1">第一个乘数</param>
        /// <param name="d2">第二个数</param>
        /// <param name="precision">精度</param>
        /// <returns></returns>
        public static bool LessEqual(this double d1, double d2, double precision)
        {
            return Less(d1, d2, precision) || IsEqual(d1, d2, precision);
        }
        #endregion

        #region IsZero

        /// <summary>
        /// 判断浮点数今否等于0
        /// </summary>
        /// <param name="d1">被判断的参与</param>
        /// <param name="precision">精度</param>
        /// <returns></returns>
        public static bool IsZero(this double d1,double precision)
        {
            return IsEqual(d1, 0, precision);
        }
        #endregion

        #region IsEqual 使用默认精度
        /// <summary>
        /// 判断两个浮点数是否相等，默认精度
        /// </summary>
        /// <param name="d1">第一个数</param>
        /// <param name="d2">第二个数</param>
        /// <returns></returns>
        public static bool IsEqual(this double d1, double d2)
        {
            return IsEqual(d1, d2, Precision);
        }
        #endregion

        #region More 使用默认精度

        /// <summary>
        /// 判断一个数是否大于另一个数
        /// </summary>
        /// <param name="d1">第一个数</param>
        /// <param name="d2">第二个数</param>
        /// <returns></returns>
        public static bool More(this double d1, double d2)
        {
            return More(d1, d2, Precision);
        }
        #endregion

        #region IsMoreEqual 使用默认精度

        /// <summary>
        /// 判断一个数是否不小于与另一个数
        /// </summary>
        /// <param name="d1">第一个数</param>
        /// <param name="d2">第二个数</param>
        /// <returns></returns>
        public static bool MoreEqual(this double d1, double d2)
        {
            return MoreEqual(d1, d2, Precision);
        }
        #endregion

        #region Less 使用默认精度
        /// <summary>
        /// 判断一个数是否小于另一个数
        /// </summary>
        /// <param name="d1">第一个数</param>
        /// <param name="d2">第二个数</param>
        /// <returns></returns>
        public static bool Less(this double d1, double d2)
        {
            return Less(d1, d2, Precision);
        }
        #endregion

        #region IsLessEqual 使用默认精度
        /// <summary>
        /// 判断一个数是否不大于另一个数
        /// </summary>
        /// <param name="d1">第一个乘数</param>
        /// <param name="d2">第二个数</param>
        /// <returns></returns>
        public static bool LessEqual(this double d1, double d2)
        {
            return LessEqual(d1, d2, Precision);
        }
        #endregion

        #region IsZero 使用默认精度

        /// <summary>
        /// 判断浮点数今否等于0
        /// </summary>
        /// <param name="d1">被判断的参与</param>
        /// <returns></returns>
        public static bool IsZero(this double d1)
        {
            return IsEqual(d1, 0, Precision);
        }
        #endregion
    }
}
