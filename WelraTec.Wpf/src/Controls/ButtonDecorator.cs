/*
 * Extends the description decorator with three dependency properties, a button style, a command
 * and its parameter, for a control template to bind to; the class adds no behaviour of its own
 * beyond registering them and its own default style key.
 */
using System.Windows;
using System.Windows.Input;

namespace WelraTec.Wpf.Controls
{
    public class ButtonDecorator : DescriptionDecorator
    {
        public static readonly DependencyProperty ButtonStyleProperty;
        public static readonly DependencyProperty CommandProperty;
        public static readonly DependencyProperty CommandParameterProperty;
        /// <summary>
        /// All three properties default to null, and the metadata override makes WPF look up a
        /// default style keyed by ButtonDecorator instead of the inherited DescriptionDecorator
        /// style.
        /// </summary>
        static ButtonDecorator()
        {
            ButtonStyleProperty = DependencyProperty.Register(
                  "ButtonStyle", typeof(Style),
                  typeof(ButtonDecorator),
                  new FrameworkPropertyMetadata(null));

            CommandProperty = DependencyProperty.Register(
                 "Command", typeof(ICommand),
                 typeof(ButtonDecorator),
                 new FrameworkPropertyMetadata(null));

            CommandParameterProperty = DependencyProperty.Register(
                "CommandParameter", typeof(object),
                 typeof(ButtonDecorator),
                 new FrameworkPropertyMetadata(null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonDecorator),
              new FrameworkPropertyMetadata(typeof(ButtonDecorator)));
        }

        /// <summary>
        /// 命令
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// 命令参数
        /// </summary>
        public object CommandParameter
        {
            // CommandParameter is typed object, so any value, including null, is stored and
            // returned unchanged.
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// 按钮样式
        /// </summary>
        public Style ButtonStyle
        {
            get { return GetValue(ButtonStyleProperty) as Style; }
            set { SetValue(ButtonStyleProperty, value); }
        }
    }
}
