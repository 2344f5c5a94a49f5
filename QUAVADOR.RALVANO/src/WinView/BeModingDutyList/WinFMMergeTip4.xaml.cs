using System.Windows;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.WinView.BeModingDutyList
{
    /// <summary>
    /// Merge where both records have an asset: the user picks the one the merged record keeps,
    /// the first one unless changed.
    /// </summary>
    public partial class WinFMMergeTip4 : WinBase
    {
        private MEquipFM m_Fm0;
        private MEquipFM m_Fm1;

        public WinFMMergeTip4()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Modal; DialogResult is true when confirmed.
        /// </summary>
        public void Show(string id0, string id1)
        {
            // A record that cannot be read is kept by its id.
            m_Fm0 = MatchFMConvert.GetFMInfoByFMId(id0) ?? new MEquipFM { Id = id0 };
            m_Fm1 = MatchFMConvert.GetFMInfoByFMId(id1) ?? new MEquipFM { Id = id1 };
            radioFm0.Content = $"{m_Fm0}（{m_Fm0.Id}）";
            radioFm1.Content = $"{m_Fm1}（{m_Fm1.Id}）";
            ShowDialog();
        }

        /// <summary>
        /// The asset chosen; null unless confirmed.
        /// </summary>
        public MEquipFM GetSavedFm()
        {
            if (DialogResult != true) return null;
            return radioFm1.IsChecked == true ? m_Fm1 : m_Fm0;
        }

        private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
