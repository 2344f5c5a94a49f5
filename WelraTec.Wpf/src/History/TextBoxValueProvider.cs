/*
 * Reads and restores a TextBox's Text for the history save and load path. If the bound element is
 * not a TextBox, GetValue returns an empty string and SetValue does nothing.
 */
using System;
using System.Windows.Controls;

namespace WelraTec.Wpf.History
{
    public class TextBoxValueProvider : ElementValueProvider
    {
        public override object GetValue()
        {
            TextBox textBox = RefControl as TextBox;
            string value = string.Empty;
            if (textBox != null)
            {
                value = textBox.Text;
            }
            return value;
        }

        public override void SetValue(object value)
        {
            TextBox textBox = RefControl as TextBox;
            object content = value ?? string.Empty;
            if (textBox != null)
            {
                // A null input is written as an empty string, which clears the box.
                textBox.Text = content.ToString();
            }
        }

        protected override Type GetControlType()
        {
            return typeof(TextBox);
        }
    }
}
