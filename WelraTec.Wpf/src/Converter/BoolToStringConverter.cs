/*
 * Converts between bool and display text using a caller-supplied map from true and false to
 * strings, falling back to the bool's own ToString when a key is missing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace WelraTec.Wpf.Converter
{
    public class BoolToStringConverter : IValueConverter
    {
        private Dictionary<bool, string> m_DicItems;

        public BoolToStringConverter(Dictionary<bool, string> dicItems)
        {
            m_DicItems = dicItems ?? new Dictionary<bool, string>();
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only boxed bools are mapped; any other type converts to an empty string.
            if (value.GetType() != typeof(bool))
                return string.Empty;

            string retStr = string.Empty;
            if (m_DicItems.TryGetValue((bool)value,out retStr))
            {
                return retStr;
            }
            else
            {
                return value.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(bool))
                return false;

            // Returns the first key whose text equals value.ToString() exactly and
            // case-sensitively, else false; e.g. an unmapped true shown as "True" converts back to
            // false.
            foreach (var kv in m_DicItems)
            {
                if (kv.Value == value.ToString())
                    return  kv.Key;
            }
            return false;
        }
    }
}
