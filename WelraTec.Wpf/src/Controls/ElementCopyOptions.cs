/*
 * Declares four attached properties that any element can carry: a UseCopy flag, a CopyValue
 * object, a CanEdit flag and a CopyHandle of type ICopy. The class only stores and returns these
 * values; acting on them is left to code that reads them.
 */
using System.Windows;

namespace WelraTec.Wpf.Controls
{
    /// <summary>
    /// 元素附加属性
    /// </summary>
    public class ElementCopyOptions
    {
        public static readonly DependencyProperty UseCopyProperty =
            DependencyProperty.RegisterAttached("UseCopy", typeof(bool), typeof(ElementCopyOptions));

        public static bool GetUseCopy(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseCopyProperty);
        }

        /// <summary>
        /// The value is typed object, but the dependency property system rejects anything that is
        /// not a bool with an exception at SetValue.
        /// </summary>
        public static void SetUseCopy(DependencyObject obj, object value)
        {
            obj.SetValue(UseCopyProperty, value);
        }

        public static readonly DependencyProperty CopyValueProperty =
            DependencyProperty.RegisterAttached("CopyValue", typeof(object), typeof(ElementCopyOptions));

        public static object GetCopyValue(DependencyObject obj)
        {
            return obj.GetValue(CopyValueProperty);
        }

        public static void SetCopyValue(DependencyObject obj, object value)
        {
            obj.SetValue(CopyValueProperty, value);
        }

        public static readonly DependencyProperty CanEditProperty =
            DependencyProperty.RegisterAttached("CanEdit", typeof(bool), typeof(ElementCopyOptions), new PropertyMetadata(true));

        public static bool GetCanEdit(DependencyObject obj)
        {
            return (bool)obj.GetValue(CanEditProperty);
        }

        public static void SetCanEdit(DependencyObject obj, object value)
        {
            obj.SetValue(CanEditProperty, value);
        }

        public static readonly DependencyProperty CopyHandleProperty =
            DependencyProperty.RegisterAttached("CopyHandle", typeof(ICopy), typeof(ElementCopyOptions));

        public static ICopy GetCopyHandle(DependencyObject obj)
        {
            return (ICopy)obj.GetValue(CopyHandleProperty);
        }

        public static void SetCopyHandle(DependencyObject obj, ICopy value)
        {
            obj.SetValue(CopyHandleProperty, value);
        }
    }
}
