/*
 * One-way converter that turns an enum value into the text of the DescriptionAttribute on its
 * field, falling back to the member name. Non-enum values pass through unchanged, and ConvertBack
 * is not supported.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 枚举到中文的转换
    /// </summary>
    public class EnumToStringConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumType = value.GetType();
            if (!enumType.IsEnum)
                return value;
            var str=value.ToString();
            // Flag combinations or undefined numbers produce strings like "A, B" or "5" that name
            // no field, so that plain string is returned.
            var declareField = enumType.GetField(str);
            if (declareField == null)
                return str;
            // Only the first DescriptionAttribute declared directly on the field is used, since
            // inherit is false.
            var atts = declareField.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (atts.Length > 0)
            {
                var descAtt = atts[0] as DescriptionAttribute;
                if (descAtt != null)
                {
                    str = descAtt.Description;
                }
            }
            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
