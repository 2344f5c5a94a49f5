/*
 * Reads and restores a RadioButton's checked state as text for the history save and load path. If
 * the bound element is not a RadioButton, it reads an empty string and writes nothing.
 */
using WelraTec.SystemExtensions;
using System;
using System.Windows.Controls;

namespace WelraTec.Wpf.History
{
    public class RadioValueProvider : ElementValueProvider
    {
        public override object GetValue()
        {
            RadioButton radio = RefControl as RadioButton;
            string value = string.Empty;
            if (radio != null)
            {
                // A null IsChecked gives an empty string; otherwise the result is "True" or
                // "False".
                value = radio.IsChecked.ToString();
            }
            return value;
        }

        public override void SetValue(object value)
        {
            RadioButton radio = RefControl as RadioButton;
            object content = value ?? string.Empty;
            if (radio != null)
            {
                bool isChecked = StringExtensions.ToBoolean(content.ToString());
                // Only a true value is applied, so a saved false never unchecks a button. Within a
                // group, checking the restored button lets WPF clear the others.
                if (isChecked) radio.IsChecked = isChecked;
            }
        }

        protected override Type GetControlType()
        {
            return typeof(RadioButton);
        }
    }
}
