/*
 * Converter that returns the 1-based index of a DataGridRow value (GetIndex + 1), or 0 for any
 * other value. ConvertBack hands the value back unchanged.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace WelraTec.Wpf
{
    public class RowIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var row = value as DataGridRow;
            if (row != null)
            {
                return row.GetIndex() + 1;
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
