/*
 * Two-way converter between an enum value and the matching wrapper item taken from a list passed
 * as the converter parameter. Convert checks four things before searching: the target type is
 * built from SystemExtensions.EnumItem<>, the list's first item is generic, its first type
 * argument is the value's enum type, and it exposes a public Item property. It then returns the
 * first item whose Item equals the value. ConvertBack reads Item back out of the wrapper. Whenever
 * a check fails, the input is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 枚举转EnumItem
    /// </summary>
    public class EnumToEnumItemConverter : IValueConverter
    {

        /// <summary>
        /// Shared instance, so markup can reference the converter without declaring a resource.
        /// </summary>
        public static EnumToEnumItemConverter Instance = new EnumToEnumItemConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumType = value.GetType();
            if (!enumType.IsEnum)
                return value;
            var items = parameter as IEnumerable<object>;
            if (items == null)
                return value;
            // Compares generic type definitions by FullName, so any closed EnumItem<T> target type
            // passes.
            if (!targetType.IsGenericType || targetType.GetGenericTypeDefinition().FullName != typeof(SystemExtensions.EnumItem<>).FullName)
            {
                return value;
            }
            var oitem = items.FirstOrDefault();
            if (oitem == null)
            {
                return value;
            }
            var itemType = oitem.GetType();
            if (!itemType.IsGenericType)
            {
                return value;
            }
            // Only the first item's type is inspected; its Item property is then read from every
            // item.
            if (itemType.GetGenericArguments()[0] != enumType)
            {
                return value;
            }

            var prop = itemType.GetProperty("Item", BindingFlags.Instance | BindingFlags.Public);
            if (prop == null)
            {
                return value;
            }
            foreach (var item in items)
            {
                // Both sides are converted to the enum type before Equals, so the comparison is
                // between values of that enum type.
                if (System.Convert.ChangeType(prop.GetValue(item), enumType).Equals(System.Convert.ChangeType(value, enumType)))
                {
                    return item;
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valType = value?.GetType();
            if (valType == null || !valType.IsGenericType)
            {
                return value;
            }
            // The wrapper's generic argument must equal the target enum type exactly; otherwise
            // the wrapper is returned as is.
            if (valType.GetGenericArguments()[0] != targetType)
            {
                return value;
            }

            var prop = valType.GetProperty("Item", BindingFlags.Instance | BindingFlags.Public);
            if (prop == null)
            {
                return value;
            }
            return System.Convert.ChangeType(prop.GetValue(value), targetType);
        }
    }


}
