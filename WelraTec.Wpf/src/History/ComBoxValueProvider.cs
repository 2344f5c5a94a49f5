/*
 * Reads and restores a ComboBox's Text for the history save and load path. If the bound element is
 * not a ComboBox, GetValue returns an empty string and SetValue does nothing.
 */
using System;
using System.Windows.Controls;

namespace WelraTec.Wpf.History
{
    public class ComBoxValueProvider : ElementValueProvider
    {
        public override object GetValue()
        {
            ComboBox comboBox = RefControl as ComboBox;
            string value = string.Empty;
            if (comboBox != null)
            {
                value = comboBox.Text;
            }
            return value;
        }

        public override void SetValue(object value)
        {
            ComboBox comboBox = RefControl as ComboBox;
            object content = value ?? string.Empty;
            if (comboBox != null)
            {
                comboBox.Text = content.ToString();
                // If the restored text matched no item, SelectedIndex stays -1. A non-editable box
                // that has items then falls back to its first item. For example, a saved "Red"
                // that is no longer in the list selects item 0.
                if (comboBox.SelectedIndex == -1 && comboBox.Items.Count > 0 && !comboBox.IsEditable)
                {
                    comboBox.SelectedIndex = 0;
                }
            }
        }

        protected override Type GetControlType()
        {
            return typeof(ComboBox);
        }
    }
}
