/*
 * Converts between comma-separated text and List<T> for TypeConverter-based binding, with
 * ready-made subclasses for double and string lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WelraTec.SystemInterface
{
    /// <summary>
    /// 类型转换器，字符串转换为List<T>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ListConverter<T>:TypeConverter
    {
        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Only an actual string is converted; null, other types and blank text give null
            // rather than a list.
            if (value == null || value.GetType() != typeof(String)) return null;
            if (String.IsNullOrWhiteSpace(value.ToString()))
            {
                return null;
            }

            List<T> list = new List<T>();
            // Leading and trailing commas are removed first, then the text is split; the parts are
            // not trimmed.
            string[] strs = value.ToString().Trim(new char[]{','}).Split(new char[]{','});
            foreach (string str in strs)
            {
                try
                {
                    // Nullable<T> is converted through its underlying type, and the current
                    // culture is used rather than the culture argument. A part that fails to
                    // convert is skipped: for double, "1,,x,2.5" gives [1, 2.5], while for string,
                    // "a,,b" keeps the empty part as [a, "", b].
                    var v = (T) Convert.ChangeType(str, (Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T)));
                    if (v != null)
                    {
                        list.Add(v);
                    }
                    
                }
                catch (Exception)
                {
                    ;
                }
            }

            return list;
        }

        /// <summary>
        /// 反向
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string)) return "";
            // Anything but a List<T> gives "".
            if (!(value is List<T>)) return "";
            List<T> list = value as List<T>;
            if (list == null || list.Count == 0) return "";

            // Items are joined with commas using each item's ToString.
            return string.Join(",", list);
        }
    }

    /// <summary>
    ///  转换为Double的List
    /// </summary>
    public class DoulbeListConvert : ListConverter<double> { }

    /// <summary>
    /// 转换为字符串的List
    /// </summary>
    public class StringListConvert : ListConverter<string> { }
}
