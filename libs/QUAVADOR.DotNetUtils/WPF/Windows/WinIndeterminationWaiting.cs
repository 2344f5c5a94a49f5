using System.Windows;
using System.Windows.Controls;

namespace QUAVADOR.DotNetUtils.WPF.Windows
{
    /// <summary>
    /// A view that shows that work is going on: started, given news, closed.
    /// </summary>
    public interface IWaitingView
    {
        void Start();
        void Update(object args);
        void Close();
    }

    /// <summary>
    /// A small borderless window on top with a running progress bar and a line of text.
    /// </summary>
    public class WinIndeterminationWaiting : Window
    {
        readonly TextBlock m_Text = new TextBlock { Margin = new Thickness(0, 8, 0, 0), TextWrapping = TextWrapping.Wrap };

        public WinIndeterminationWaiting()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            Topmost = true;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SizeToContent = SizeToContent.Height;
            Width = 320;
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 16 });
            panel.Children.Add(m_Text);
            Content = panel;
        }

        public string Message
        {
            get { return m_Text.Text; }
            set { m_Text.Text = value; }
        }
    }
}
