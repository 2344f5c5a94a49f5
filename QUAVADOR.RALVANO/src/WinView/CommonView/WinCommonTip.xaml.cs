using System.Windows;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.WinView.CommonView
{
    /// <summary>
    /// A message box with a tip in the given font size, a smaller detail line below it and a
    /// named confirm button.
    /// </summary>
    public partial class WinCommonTip : WinBase
    {
        public WinCommonTip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Modal; true when the confirm button is clicked. The cancel button is shown for every
        /// choice of buttons but OK; an empty detail line is hidden.
        /// </summary>
        public bool? Show(string tip, string msg, string caption, string button, MessageBoxButton buttons, int fontSize)
        {
            Title = caption;
            txtTip.Text = tip;
            txtTip.FontSize = fontSize;
            txtMsg.Text = msg;
            txtMsg.Visibility = string.IsNullOrEmpty(msg) ? Visibility.Collapsed : Visibility.Visible;
            btnConfirm.Content = button;
            btnCancel.Visibility = buttons == MessageBoxButton.OK ? Visibility.Collapsed : Visibility.Visible;
            return ShowDialog();
        }

        private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
