/*
 * A text box and a browse button share the Path dependency property. Typing in the box or picking
 * in the folder dialog both set Path, and a two-way binding on Path carries it to the view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QUAVADOR.DotNetUtils.WPF.UserControl
{
    /// <summary>
    /// A folder path box with a button that picks the folder in a dialog.
    /// </summary>
    public class SelectPath : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty PathProperty = DependencyProperty.Register(nameof(Path), typeof(string),
            typeof(SelectPath), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public SelectPath()
        {
            var textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            // No UpdateSourceTrigger is given, so the TextBox default applies and typed text
            // reaches Path only when the box loses focus.
            textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(Path)) { Source = this, Mode = BindingMode.TwoWay });
            var button = new Button { Content = "...", MinWidth = 30, Margin = new Thickness(5, 0, 0, 0) };
            button.Click += (s, e) =>
            {
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = Path })
                {
                    // The dialog opens at the current Path; on cancel Path is left unchanged.
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) Path = dialog.SelectedPath;
                }
            };
            DockPanel.SetDock(button, Dock.Right);
            var panel = new DockPanel();
            panel.Children.Add(button);
            panel.Children.Add(textBox);
            Content = panel;
        }

        public string Path
        {
            get { return (string)GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }
    }
}
