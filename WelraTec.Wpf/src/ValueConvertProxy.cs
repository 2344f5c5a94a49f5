/*
 * Converter that forwards both directions to another IValueConverter held in RealConvert.
 * RealConvert and Parameter are dependency properties, so both can be set by binding. Being a
 * Freezable, the proxy is a DependencyObject that can be declared as a resource and cloned.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace WelraTec.Wpf
{
    /// <summary>
    ///  ValueConvert代理，自身也是一个转换器，什么也没有做，纯粹是代理为资源化的转换器
    /// </summary>
    public class ValueConvertProxy : Freezable, IValueConverter
    {
        public static readonly DependencyProperty RealConvertProperty = DependencyProperty.Register(
     "RealConvert",
     typeof(IValueConverter),
     typeof(ValueConvertProxy),
     new UIPropertyMetadata(null));

        public IValueConverter RealConvert
        {
            get
            {
                return (IValueConverter)GetValue(RealConvertProperty);
            }
            set
            {
                SetValue(RealConvertProperty, value);
            }
        }


        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register(
     "Parameter",
     typeof(object),
     typeof(ValueConvertProxy),
     new UIPropertyMetadata(null));

        public object Parameter
        {
            get
            {
                return this.GetValue(ParameterProperty);
            }
            set
            {
                this.SetValue(ParameterProperty, value);
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no real converter, values pass through unchanged in both directions.
            if (this.RealConvert == null)
            {
                return value;
            }
            // A non-null Parameter overrides the binding's ConverterParameter; Parameter "x" with
            // ConverterParameter "y" sends "x".
            return RealConvert.Convert(value, targetType, Parameter ?? parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (this.RealConvert == null)
            {
                return value;
            }
            return RealConvert.ConvertBack(value, targetType, Parameter ?? parameter, culture);
        }

        /// <summary>
        /// Freezable requires this factory; it returns a new proxy preset with the current
        /// RealConvert and Parameter.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new ValueConvertProxy()
           {
               RealConvert = this.RealConvert,
               Parameter = this.Parameter
           };
        }
    }
}
