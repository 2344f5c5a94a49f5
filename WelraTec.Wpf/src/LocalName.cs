/*
 * Defines the attached property BaseName with value inheritance. A string set on an ancestor
 * element therefore flows down to its descendants, where LocalNameExtension reads it.
 */
using System.Windows;
using System.Windows.Markup;


namespace WelraTec.Wpf
{
    /// <summary>
    /// 名称空间支持
    /// </summary>
    public class LocalName:DependencyObject
    {

        public static readonly DependencyProperty BaseNameProperty;
        static LocalName()
        {
            // Inherits = true makes every descendant without its own value see the nearest
            // ancestor's BaseName.
            BaseNameProperty = DependencyProperty.RegisterAttached("BaseName", typeof(string), typeof(LocalName),
                new FrameworkPropertyMetadata() { Inherits = true });
        }

        /// <summary>
        /// The accessors take FrameworkElement, so in markup the property can be set only on such
        /// elements.
        /// </summary>
        public static string GetBaseName(FrameworkElement obj)
        {
            return (string)obj.GetValue(BaseNameProperty);
        }

        public static void SetBaseName(FrameworkElement obj, string value)
        {
            obj.SetValue(BaseNameProperty, value);
        }
    }
}
