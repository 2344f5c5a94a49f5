/*
 * Converter for option groups such as tabs or radio buttons. Convert gives true when the
 * parameter's text equals the bound value's text. ConvertBack returns the parameter as an int, so
 * choosing an option writes that option's number back.
 */
using System;
using System.Windows.Data;

namespace WelraTec.Wpf
{
    /// <summary>
    /// 用于Tab选项卡，Radio集合
    /// </summary>
    public class IntToBooleanConvert : IValueConverter
    {
        public static IntToBooleanConvert Instance = new IntToBooleanConvert();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no parameter, the result is always false.
            object b = false;
            if (parameter != null)
            {
                string c= parameter.ToString();
                b = c.Equals(value.ToString());
            }

            return b;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The incoming value is ignored; parameter "2" yields 2.
            return System.Convert.ToInt32(parameter);
        }
    }    
}
