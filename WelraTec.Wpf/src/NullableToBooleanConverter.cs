/*
 * One-way converter that maps bool? to bool, with null becoming false. Its methods are explicit
 * interface implementations, so they are reachable only through IValueConverter, and ConvertBack
 * is not supported.
 */
using System;
using System.Windows.Data;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 将null转为false
    /// </summary>
    public class NullableToBooleanConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // A null value unboxes to a null bool?, which maps to false.
            var val = (Nullable<bool>)value;
            if (val == null)
                return false;
            return val.Value ? true : false;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
