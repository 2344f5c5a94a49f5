/*
 * Notice dialog about a changed encoded equipment name; its confirm button sets DialogResult to
 * true, which closes the modal window.
 */
using WelraTec.Wpf;


namespace QUAVADOR.RALVANO.WinView.Upload
{
    /// <summary>
    /// 编码设备名发生变化的提示界面
    /// WinMatchFMTip_FamilyChanged.xaml 的交互逻辑
    /// </summary>
    public partial class WinMatchFMTip_FamilyChanged : System.Windows.Window
    {
        public WinMatchFMTip_FamilyChanged()
        {
            InitializeComponent();
        }


        private void BtnConfirm_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
