using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// What every way of offering asset records shares: the floor the equipment is on and the
    /// record currently chosen for it.
    /// </summary>
    public class BaseFMData : BaseViewModelStub
    {
        private string m_FloorName;
        private MEquipFM m_FmCur;

        public string FloorName
        {
            get { return m_FloorName; }
            set
            {
                m_FloorName = value;
                NotifyPropertyChanged(nameof(FloorName));
            }
        }

        /// <summary>
        /// The chosen asset record; null while none is chosen.
        /// </summary>
        public MEquipFM FmCur
        {
            get { return m_FmCur; }
            set
            {
                m_FmCur = value;
                NotifyPropertyChanged(nameof(FmCur));
            }
        }
    }
}
