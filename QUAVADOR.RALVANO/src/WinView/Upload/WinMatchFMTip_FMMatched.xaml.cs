/*
 * Confirmation dialog shown when a selected asset is already linked elsewhere. The constructor
 * looks the id up and chooses between a general warning and one that names the linked object,
 * showing txtLocal only when the lookup finds something. Confirming sets DialogResult to true,
 * while the hyperlink only shows an information message.
 */
using System.Windows;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.RequestData;
using WelraTec.Wpf;


namespace QUAVADOR.RALVANO.WinView.Upload
{
    /// <summary>
    /// 选中的岗位和功能已经发生匹配变化的界面
    /// WinMatchFMTip_FMMatched.xaml 的交互逻辑
    /// </summary>
    public partial class WinMatchFMTip_FMMatched : System.Windows.Window
    {
        private WinMatchFMTip_FMMatched()
        {
            InitializeComponent();
        }

        public WinMatchFMTip_FMMatched(string id) : this()
        {
            var relative = CommonConvert.QueryObjectById(id);
            // This general text stays only when the lookup returns null.
            this.txtTip.Text = "选择的资产已经与其它岗位/模型关联，是否清空之前的关联，将选中的资产关联到当前模型之上？";
            if (relative != null)
            {
                // The found object is inserted through its string form.
                this.txtTip.Text = $"您选择的资产已和 {relative} 关联，您是否确认没有选错？";
                this.txtLocal.Visibility = Visibility.Visible;
            }
            else
            {
                this.txtLocal.Visibility = Visibility.Collapsed;
            }
        }

        private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }


        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            MessageShowBase.Infomation("此功能很难，尚未实现，如果您需求强烈可以要求我们尽快实现");
        }
    }
}
