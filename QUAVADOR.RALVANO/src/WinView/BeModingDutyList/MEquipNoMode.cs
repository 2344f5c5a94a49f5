using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.WinView.BeModingDutyList
{
    /// <summary>
    /// A row of the list of equipment to be modelled: the cloud record and the id of the model
    /// element placed or linked for it, null while there is none.
    /// </summary>
    public class MEquipNoMode : BaseViewModelStub
    {
        private string m_BimId;

        public MEquipNoMode(MRevitEquipBase duty, string bimId)
        {
            MEquipBase = duty;
            m_BimId = bimId;
        }

        public MRevitEquipBase MEquipBase { get; private set; }

        public string BimId
        {
            get { return m_BimId; }
            set
            {
                m_BimId = value;
                NotifyPropertyChanged(nameof(BimId));
            }
        }
    }
}
