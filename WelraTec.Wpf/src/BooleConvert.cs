/*
 * Value converters for WPF bindings. Each converter exposes a shared static Instance so that XAML
 * can reference one object instead of declaring a resource. Two converters map enum members or
 * booleans to radio-button or visibility states and back. One passes multi-binding values through
 * as an array. One turns a GridLength into a DataGridLength.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WelraTec.Wpf
{
    using System.Windows.Controls;

    /// <summary>
    /// 主要用于界面的枚举选择
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Enum))]
    public class EnumBoolConverter : IValueConverter
    {
        public static IValueConverter Instance = new EnumBoolConverter(); //  Instance

        /// <summary>
        /// Gives true only when value is a defined member of its enum and parameter names that same
        /// member; the name is matched without regard to case. Example: value Color.Red with
        /// parameter "red" gives true, and parameter "Blue" gives false. A value that is not a
        /// defined member, such as an unnamed numeric value, gives false without looking at
        /// parameter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object b = false;
            if (Enum.IsDefined(value.GetType(),
                value))
            {
                object e = Enum.Parse(value.GetType(), parameter.ToString(), true);
                b = e.Equals(value);
            }
            return b;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a checked button writes its member back; an unchecked one leaves the value to
            // the button that was checked.
            return true.Equals(value) ? Enum.Parse(targetType, parameter.ToString(), true) : Binding.DoNothing;
        }
    }

    /// <summary>
    /// 帮助界面更改一个bool值，转为它的相反值
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    public class BooleanOppositionConverter : IValueConverter
    {
        public static IValueConverter Instance = new BooleanOppositionConverter(); //  Instance

        /// <summary>
        /// A null input gives true. Any other input is cast to bool and negated.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return true;
            bool v = (bool)value;
            return (!v);
        }

        /// <summary>
        /// This is the same mapping as Convert, so a two-way binding round-trips. Null still gives
        /// true.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return true;

            bool v = (bool)value;
            return (!v);
        }
    }

    // 采用显示隐藏来逆反转bool值
    public class BooleanOppositionToVisibilityConverter : IValueConverter
    {
        BooleanToVisibilityConverter m_tempConvert; // 申明一个WPF自带的BooleanToVisibilityConverter
        public static IValueConverter Instance = new BooleanOppositionToVisibilityConverter(); //  Instance

        public BooleanOppositionToVisibilityConverter()
        {
            m_tempConvert = new BooleanToVisibilityConverter();
        }

        /// <summary>
        /// The input is negated before it goes to the built-in converter, so true becomes Collapsed
        /// and false becomes Visible. System.Convert.ToBoolean turns null into false, so a null
        /// input shows the element.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.m_tempConvert.Convert(!System.Convert.ToBoolean(value), targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The built-in ConvertBack maps Visible to true, and the result is then negated, so
            // Visible gives back false.
            return !System.Convert.ToBoolean(this.m_tempConvert.ConvertBack(value, targetType, parameter, culture));
        }
    }

    //实现Tag可接受多值绑定
    public class MultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// The values array is returned as is, so the target property gets all bound values
        /// together as one object[].
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // An array is handed back to the sources unchanged. Any other value throws.
            if (value.GetType().IsArray)
                return (object[])value;
            throw new Exception("转换失败");
        }
    }

    public class DoubleToDgLengthConvert : IValueConverter
    {
        /// <summary>
        /// Only the numeric Value of the GridLength is used, and its unit type is dropped. For
        /// example, a star length of 2 becomes a DataGridLength of 2 pixels.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(DataGridLength))
                throw new ArgumentException("目标类型必须是DataGridLength类型");
            if (value.GetType() != typeof(GridLength))
                throw new ArgumentException("转换参数必须是GridLength类型");
            return new DataGridLength(System.Convert.ToDouble(((GridLength)value).Value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always returns 10, whatever the input is.
            return (10d);
        }
    }
}
