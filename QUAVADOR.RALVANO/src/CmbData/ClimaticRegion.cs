/*
 * Two-level climate data. Each ClimaticRegion holds its sub-regions in an observable list that
 * starts empty, and can remember one of them as ClimaticRegionSubCur, which is null until set.
 * ClimaticRegionSub adds only a free-text Info field to what it inherits from BaseCodeName.
 */
using QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView;
using System.Collections.ObjectModel;

namespace QUAVADOR.RALVANO.CmbData
{
    public class ClimaticRegion : BaseCodeName
    {
        private ObservableCollection<ClimaticRegionSub> m_ClimaticRegionSubs;      //主气候区记录了子气候区
        private ClimaticRegionSub m_ClimaticRegionSubCur;
        public ClimaticRegion() : base()
        {
            ClimaticRegionSubs = new ObservableCollection<ClimaticRegionSub>();
        }
        public ObservableCollection<ClimaticRegionSub> ClimaticRegionSubs
        {
            get { return m_ClimaticRegionSubs; }
            set { m_ClimaticRegionSubs = value; }
        }
        public ClimaticRegionSub ClimaticRegionSubCur
        {
            get { return m_ClimaticRegionSubCur; }
            set { m_ClimaticRegionSubCur = value; }
        }
    }
    public class ClimaticRegionSub : BaseCodeName
    {
        private string m_Info;
        public string Info { get { return m_Info; } set { m_Info = value; } }
    }
}
