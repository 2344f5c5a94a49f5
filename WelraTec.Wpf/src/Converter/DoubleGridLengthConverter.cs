/*
 * Turns a numeric size into a pixel GridLength for binding, using Auto for null, non-double or
 * small values; conversion back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace WelraTec.Wpf.Converter
{
    /// <summary>
    /// Logic For DoubleGridLength Class
    /// </summary>
    public class DoubleGridLengthConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance for use from code or x:Static.
        /// </summary>
        public static DoubleGridLengthConverter Instance = new DoubleGridLengthConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return GridLength.Auto;

            double nValue = 0;
            if (value is double)
            {
                nValue = System.Convert.ToDouble(value);
            }

            // Values under 10 become Auto, e.g. 9.5 gives Auto and 10 a 10-pixel length; only
            // boxed doubles are read, so an int 50 counts as 0.
            if (nValue < 10)
                return GridLength.Auto;

            return new GridLength(nValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
