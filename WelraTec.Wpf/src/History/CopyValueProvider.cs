/*
 * Value provider that reads and writes the attached ElementCopyOptions.CopyValue property of
 * RefControl, and accepts any FrameworkElement.
 */
using System;
using System.Windows;
using WelraTec.Wpf.Controls;

namespace WelraTec.Wpf.History
{
    /// <summary>
    /// Reads and writes the element's ElementCopyOptions.CopyValue, for template elements marked UseCopy.
    /// </summary>
    public class CopyValueProvider : ElementValueProvider
    {
        public override object GetValue()
        {
            // With no RefControl, GetValue returns null and SetValue does nothing.
            return RefControl == null ? null : ElementCopyOptions.GetCopyValue(RefControl);
        }

        public override void SetValue(object value)
        {
            if (RefControl != null)
            {
                ElementCopyOptions.SetCopyValue(RefControl, value);
            }
        }

        protected override Type GetControlType()
        {
            return typeof(FrameworkElement);
        }
    }
}
