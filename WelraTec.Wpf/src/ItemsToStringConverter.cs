/*
 * One-way converter that joins the elements of any IEnumerable into comma-separated text. Values
 * that aren't enumerable become an empty string, and ConvertBack is not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 集合转为String
    /// </summary>
    [ValueConversion(typeof(IEnumerable), typeof(String))]
    public class ItemsToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var its=value as IEnumerable;
            if (its == null)
                return string.Empty;
            // Elements are copied into a list so string.Join formats each one; [1,2,3] gives
            // "1,2,3", and a string value, being enumerable, gives "a,b,c" for "abc".
            var list = new List<object>();
            foreach (var obj in its)
            {
                list.Add(obj);
            }
            return string.Join(",", list);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
