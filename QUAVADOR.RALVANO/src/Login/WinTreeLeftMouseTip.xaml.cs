/*
 * A yes/no confirmation dialog in which Yes sets DialogResult to true and Cancel sets it to false,
 * and either one closes the window when it is shown modally.
 */
using System.Windows;
using Window = System.Windows.Window;

namespace QUAVADOR.RALVANO.Login
{
    /// <summary>
    /// WinTreeLeftMouseTip.xaml 的交互逻辑
    /// </summary>
    public partial class WinTreeLeftMouseTip : Window
    {
        public WinTreeLeftMouseTip()
        {
            InitializeComponent();
            
        }



        private void BtnYes_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
