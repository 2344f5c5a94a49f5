/*
 * Defines an Icon attached property holding an ImageSource, listed for buttons by its browsable
 * attribute, with a change callback registered for it; the getter and setter read and write it on
 * any DependencyObject.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace WelraTec.Wpf.Controls
{
    public class ButtonOptions
    {
        public static readonly DependencyProperty IconProperty;

        #region Static
        static ButtonOptions()
        {

            IconProperty = DependencyProperty.RegisterAttached("Icon", typeof(ImageSource), typeof(ButtonOptions), new PropertyMetadata(null, new PropertyChangedCallback(OnShowChanged)));
        }
        [AttachedPropertyBrowsableForType(typeof(Button))]
        public static ImageSource GetIcon(DependencyObject dp)
        {
            return dp.GetValue(IconProperty) as ImageSource;
        }
        [AttachedPropertyBrowsableForType(typeof(Button))]
        public static void SetIcon(DependencyObject dp, object value)
        {
            // The value is typed object here, so the property system, not the compiler, checks
            // that it is an ImageSource.
            dp.SetValue(IconProperty, value);
        }



        #endregion


        public static void OnShowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox tc = d as TextBox;
            if (tc == null)
            {
            }
        }
    }
}
