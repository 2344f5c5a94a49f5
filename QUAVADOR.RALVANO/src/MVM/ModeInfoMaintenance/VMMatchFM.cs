using System.Linq;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;

namespace QUAVADOR.RALVANO.MVM.ModeInfoMaintenance
{
    /// <summary>
    /// The asset records of the equipment's building offered for binding to it: the recommended
    /// ones (MatchFmWay.Recommend), or, when nothing is recommended, all records grouped by floor
    /// (MatchFmWay.EquipLocation). The record bound now is current at the start.
    /// </summary>
    public class VMMatchFM : BaseViewModelStub
    {
        private BaseFMData m_FMData;

        public VMMatchFM(MRevitEquipBase equipment)
        {
            MEquipment = equipment;
            var floorName = DalProjectTree.GetFloorNameByFloorId(equipment.FloorId);
            var list = MatchFMConvert.GetAllEquipFmFromScanBuilding(DalProjectTree.GetBuildingIdByFloor(equipment.FloorId));

            var recommend = new RecommendFMData(list, equipment, floorName);
            if (recommend.FMList.Any())
                FMData = recommend;
            else
                FMData = new EquipLocationFMData(list, equipment.FloorId, floorName) { FloorName = floorName };

            FMData.FmCur = equipment.FMID == null ? null : list.FirstOrDefault(t => t.Id == equipment.FMID);
        }

        public MRevitEquipBase MEquipment { get; private set; }

        public BaseFMData FMData
        {
            get { return m_FMData; }
            set
            {
                m_FMData = value;
                NotifyPropertyChanged(nameof(FMData));
            }
        }
    }
}
