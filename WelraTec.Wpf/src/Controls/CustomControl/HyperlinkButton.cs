/*
 * Defines a templated WPF control that exposes a command and a text string as dependency
 * properties, so XAML bindings and its template can supply both; the class itself holds no click
 * or execution logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelraTec.Wpf.Controls.CustomControl
{
    public class HyperlinkButton : Control
    {
        public static readonly DependencyProperty CommandProperty;
        public static readonly DependencyProperty TextProperty;

        static HyperlinkButton()
        {
            CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(HyperlinkButton), new PropertyMetadata(null, null));

            // The default is an empty string, so an unset Text reads as "" rather than null.
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(HyperlinkButton), new PropertyMetadata(string.Empty, null));

            // Makes WPF look up this control's default style and template by its own type rather
            // than by the Control base type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperlinkButton),
                new FrameworkPropertyMetadata(typeof(HyperlinkButton)));
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
