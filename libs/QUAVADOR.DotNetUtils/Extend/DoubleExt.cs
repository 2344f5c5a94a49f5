using System;

namespace QUAVADOR.DotNetUtils.Extend
{
    /// <summary>
    /// Comparisons of doubles within a tolerance.
    /// </summary>
    public static class DoubleExt
    {
        public static bool IsEqual(this double a, double b, double tolerance = 1e-6)
        {
            return Math.Abs(a - b) <= tolerance;
        }

        /// <summary>
        /// The whole part below the value: 5.9 gives 5.
        /// </summary>
        public static int RoundDown(double value)
        {
            return (int)Math.Floor(value);
        }

        /// <summary>
        /// min &lt;= value &lt;= max.
        /// </summary>
        public static bool IsBetween(this double value, double min, double max)
        {
            return value >= min && value <= max;
        }

        /// <summary>
        /// a is greater than b by more than the tolerance.
        /// </summary>
        public static bool IsThan(this double a, double b, double tolerance)
        {
            return a - b > tolerance;
        }

        /// <summary>
        /// a is greater than b, or equal within the tolerance.
        /// </summary>
        public static bool IsThanEq(this double a, double b, double tolerance)
        {
            return a >= b - tolerance;
        }

        /// <summary>
        /// a is less than b by more than the tolerance.
        /// </summary>
        public static bool IsLess(this double a, double b, double tolerance)
        {
            return a < b - tolerance;
        }

        public static double Round(this double value, int digits)
        {
            return Math.Round(value, digits);
        }

        /// <summary>
        /// Millimetres to metres.
        /// </summary>
        public static double MmToM(this double mm)
        {
            return mm / 1000d;
        }
    }
}
