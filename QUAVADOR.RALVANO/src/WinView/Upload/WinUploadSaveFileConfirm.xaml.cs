/*
 * Modal window whose confirm button sets DialogResult true, closing the dialog so ShowDialog
 * returns true. Closing it any other way leaves the result false.
 */
using System.Net.WebSockets;
using System.Windows;
using System.Windows.Controls;

namespace QUAVADOR.RALVANO.WinView.Upload
{
    /// <summary>
    /// WinUploadSaveFileConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class WinUploadSaveFileConfirm : Window
    {
        public WinUploadSaveFileConfirm()
        {
            InitializeComponent();
        }

        private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
