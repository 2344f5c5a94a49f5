using System.Windows;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.WinView.BeModingDutyList
{
    /// <summary>
    /// Merge where only the second record has an asset: confirms that the merged record keeps it.
    /// </summary>
    public partial class WinFMMergeTip2 : WinBase
    {
        private MEquipFM m_Fm;

        public WinFMMergeTip2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Modal; DialogResult is true when confirmed.
        /// </summary>
        public void Show(string id)
        {
            // A record that cannot be read is kept by its id.
            m_Fm = MatchFMConvert.GetFMInfoByFMId(id) ?? new MEquipFM { Id = id };
            txtTip.Text = $"被合并的模型已对应资产【{m_Fm}】（{m_Fm.Id}），合并后的设备将对应此资产。";
            ShowDialog();
        }

        /// <summary>
        /// The asset the merged record keeps; null unless confirmed.
        /// </summary>
        public MEquipFM GetSavedFm()
        {
            return DialogResult == true ? m_Fm : null;
        }

        private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
