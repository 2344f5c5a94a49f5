/*
 * Two-way converter between an enum value and the TComboxItem in the parameter list whose Value
 * matches it. ConvertBack converts the selected item's Value to the target type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 枚举转换TComboxItem
    /// </summary>
    public class EnumToTComboxItemConvert:IValueConverter
    {
        public static EnumToTComboxItemConvert Instance = new EnumToTComboxItemConvert();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var sourceType = value.GetType();
            if (!sourceType.IsEnum)
                return value;
            var items = parameter as IEnumerable<object>;
            if (items == null)
                return value;
            // Entries that aren't TComboxItem are ignored; if no item matches, the result is null.
            var titems = items.OfType<TComboxItem>();
            // Both sides are converted to the value's enum type before Equals, so the comparison
            // is between values of that type.
            return titems.FirstOrDefault(i => System.Convert.ChangeType(i.Value, sourceType)
                .Equals(System.Convert.ChangeType(value, sourceType)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var titem = value as TComboxItem;
            if (titem == null)
                return value;
            return System.Convert.ChangeType(titem.Value, targetType);
        }
    }
}
