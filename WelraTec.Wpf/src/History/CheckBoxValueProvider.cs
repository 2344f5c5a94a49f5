/*
 * Reads and restores a CheckBox's checked state as text for the history save and load path. A
 * manager binds it to a control with SetAdapterControl first; if the bound element is not a
 * CheckBox, it reads an empty string and writes nothing.
 */
using WelraTec.SystemExtensions;
using System;
using System.Windows.Controls;

namespace WelraTec.Wpf.History
{
    public class CheckBoxValueProvider : ElementValueProvider
    {
        public override object GetValue()
        {
            CheckBox checkBox = RefControl as CheckBox;
            string value = string.Empty;
            if (checkBox != null)
            {
                // A null (indeterminate) IsChecked gives an empty string; otherwise the result is
                // "True" or "False".
                value = checkBox.IsChecked.ToString();
            }
            return value;
        }

        public override void SetValue(object value)
        {
            CheckBox checkBox = RefControl as CheckBox;
            // A null input becomes an empty string, so the ToString call below has a value to work
            // on.
            object content = value ?? string.Empty;
            if (checkBox != null)
            {
                checkBox.IsChecked = StringExtensions.ToBoolean(content.ToString());
            }
        }

        protected override Type GetControlType()
        {
            return typeof(CheckBox);
        }
    }
}
