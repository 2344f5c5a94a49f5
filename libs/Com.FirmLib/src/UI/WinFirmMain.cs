using System.Windows;

namespace Com.FirmLib.UI
{
    /// <summary>
    /// The vendor library's window around one management page.
    /// </summary>
    public class WinFirmMain : Window
    {
        public WinFirmMain(object content)
        {
            Title = "厂商库";
            Content = content;
            Width = 900;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
