/*
 * Modal confirmation window whose confirm button sets DialogResult true, which closes a window
 * shown with ShowDialog and makes ShowDialog return true.
 */
using System.Windows;
using System.Windows.Controls;

namespace QUAVADOR.RALVANO.WinView.Upload
{
    /// <summary>
    /// WinUploadConfirmModify.xaml 的交互逻辑
    /// </summary>
    public partial class WinUploadConfirmModify : Window
    {
        public WinUploadConfirmModify()
        {
            InitializeComponent();
        }

        private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
