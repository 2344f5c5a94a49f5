using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using QUAVADOR.DotNetUtils.WPF.Windows;
using QUAVADOR.RevitUtils.Extends;
using WelraTec.Wpf.Windows;

namespace QUAVADOR.RevitUtils.Windows
{
    /// <summary>
    /// Base of the add-in's windows: restores the values of its controls when loaded and saves them when closing
    /// (HWindow's history), unless IsLoadHistroyData is off. Inside Revit (once a command ran) Revit's main window
    /// owns it, so it stays in front of Revit.
    /// </summary>
    public class WinBase : HWindow
    {
        public WinBase()
        {
            var owner = WindowHelper.HWndRevit.Handle;
            if (ExternalDataWrapper.Current != null && owner != System.IntPtr.Zero)
            {
                new WindowInteropHelper(this).Owner = owner;
            }
            Closing += WinBase_Closing;
        }

        /// <summary>
        /// Whether the controls' values are restored on load and saved on closing; true by default.
        /// </summary>
        public bool IsLoadHistroyData { get; set; } = true;

        protected override void OnLoaded(RoutedEventArgs e)
        {
            base.OnLoaded(e);
            if (IsLoadHistroyData) LoadData();
        }

        private void WinBase_Closing(object sender, CancelEventArgs e)
        {
            if (IsLoadHistroyData) SaveData();
        }
    }
}
