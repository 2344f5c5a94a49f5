/*
 * Hidden border that stretches across its slot and copies its own ActualWidth onto SupportElement
 * at each render size change. Another element can thus follow the width of that slot. Hidden
 * rather than Collapsed keeps it in layout, so it still gets a width.
 */
using System.Windows.Controls;
using System.Windows;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// 宽度支撑框
    /// </summary>
    public class WidthSupport : Border
    {

        /// <summary>
        /// The registered name is SupportElement, which is the name bindings and XAML must use, not
        /// the field name.
        /// </summary>
        public static readonly DependencyProperty MarkerProperty = DependencyProperty.Register
            ("SupportElement", typeof(FrameworkElement), typeof(WidthSupport));

        public WidthSupport()
        {
            Visibility = Visibility.Hidden;
            HorizontalAlignment = HorizontalAlignment.Stretch;
        }
        public FrameworkElement SupportElement
        {
            get { return (FrameworkElement)GetValue(MarkerProperty); }
            set { SetValue(MarkerProperty, value); }
        }
        /// <summary>
        /// UpdateLayout forces a synchronous layout pass, so SupportElement takes its new width at
        /// once.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (SupportElement != null)
            {
                SupportElement.Width = ActualWidth;
                SupportElement.UpdateLayout();
            }
        }
    }
}
