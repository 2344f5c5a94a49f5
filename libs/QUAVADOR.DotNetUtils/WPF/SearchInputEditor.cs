/*
 * A text box and a search button, with the box kept in step with the Text dependency property.
 * Text binds two-way by default, so a view's binding gets the typed text back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QUAVADOR.DotNetUtils.WPF
{
    /// <summary>
    /// A search box: the text to look for and a search button whose Click (ButtonBase.Click) bubbles
    /// to the handler set on the editor.
    /// </summary>
    public class SearchInputEditor : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string),
            typeof(SearchInputEditor), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public SearchInputEditor()
        {
            var textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            // UpdateSourceTrigger.PropertyChanged copies each keystroke into Text at once instead
            // of waiting for the box to lose focus.
            textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(Text)) { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var button = new Button { Content = "搜索", MinWidth = 60, Margin = new Thickness(5, 0, 0, 0) };
            DockPanel.SetDock(button, Dock.Right);
            var panel = new DockPanel();
            // The button is added first and docked right so that the text box, as the DockPanel's
            // last child, fills the remaining width.
            panel.Children.Add(button);
            panel.Children.Add(textBox);
            Content = panel;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
