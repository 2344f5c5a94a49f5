/*
 * Declares two attached properties for controls, IsSave, a flag defaulting to false, and
 * ValueAdapter, an ElementValueProvider defaulting to null, with typed getters and setters; both
 * register the same change callback.
 */
using System.Windows;
using System.Windows.Controls;
using WelraTec.Wpf.History;

namespace WelraTec.Wpf.Controls
{
    public class HistoryControl
    {
        #region 历史记录值传递
        /// <summary>
        /// Because IsSave defaults to false, the unboxing cast in GetIsSave succeeds on an element
        /// that never set it.
        /// </summary>
        public static readonly DependencyProperty IsSaveProperty = DependencyProperty.RegisterAttached("IsSave", typeof(bool), typeof(HistoryControl), new PropertyMetadata(false, OnPropertyChanged));
        public static readonly DependencyProperty ValueAdapterProperty = DependencyProperty.RegisterAttached("ValueAdapter", typeof(ElementValueProvider), typeof(HistoryControl), new PropertyMetadata(null, OnPropertyChanged));
        public static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }


        /// <summary>
        /// The browsable attribute only limits designer listing to Control; the accessors accept
        /// any DependencyObject.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static ElementValueProvider GetValueAdapter(DependencyObject obj)
        {
            // Returns null when no adapter was set, since the registered default is null.
            return obj.GetValue(ValueAdapterProperty) as ElementValueProvider;
        }

        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static void SetValueAdapter(DependencyObject obj, ElementValueProvider value)
        {
            // The value is passed as ElementValueProvider, the type the property is registered with.
            obj.SetValue(ValueAdapterProperty, value);
        }
        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static bool GetIsSave(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSaveProperty);
        }
        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static void SetIsSave(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSaveProperty, value);
        }
        #endregion
    }
}
