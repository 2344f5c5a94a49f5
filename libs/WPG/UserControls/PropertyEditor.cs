using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Microsoft.Win32;
using WPG.Data;

namespace WPG.UserControls
{
    /// <summary>
    /// Base of the row editors; its DataContext is the row's Property. It shows the value either
    /// as link text or as a text box, with an optional "..." button at the right. The link runs
    /// the property's ItemClickAction, or its ExtendClickAction when it has none; the button runs
    /// ExtendClickAction. Both are called with (property, property.Instance). With pickFile the
    /// button first asks for an image file and puts its path into Value; cancelling runs nothing.
    /// </summary>
    public class PropertyEditor : UserControl
    {
        private readonly bool m_PickFile;

        internal PropertyEditor(bool link, bool button, bool pickFile = false)
        {
            m_PickFile = pickFile;
            var panel = new DockPanel { LastChildFill = true };

            if (button)
            {
                var btn = new Button { Content = "...", Width = 24, Margin = new Thickness(2, 0, 0, 0) };
                btn.Click += Button_Click;
                DockPanel.SetDock(btn, Dock.Right);
                panel.Children.Add(btn);
            }

            if (link)
            {
                var run = new Run();
                run.SetBinding(Run.TextProperty, new Binding(nameof(Property.Value)) { Mode = BindingMode.OneWay });
                var hyperlink = new Hyperlink(run);
                hyperlink.Click += Link_Click;
                panel.Children.Add(new TextBlock(hyperlink) { VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap });
            }
            else
            {
                var text = new TextBox();
                text.SetBinding(TextBox.TextProperty, new Binding(nameof(Property.Value)));
                text.SetBinding(TextBox.IsReadOnlyProperty, new Binding(nameof(Property.IsReadOnly)) { Mode = BindingMode.OneWay });
                panel.Children.Add(text);
            }

            Content = panel;
        }

        private void Link_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is Property p)
                (p.ItemClickAction ?? p.ExtendClickAction)?.Invoke(p, p.Instance);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is Property p))
                return;

            if (m_PickFile)
            {
                var dialog = new OpenFileDialog { Filter = "图片|*.jpg;*.jpeg;*.png;*.bmp|所有文件|*.*" };
                if (dialog.ShowDialog() != true)
                    return;
                p.Value = dialog.FileName;
            }

            p.ExtendClickAction?.Invoke(p, p.Instance);
        }
    }
}
