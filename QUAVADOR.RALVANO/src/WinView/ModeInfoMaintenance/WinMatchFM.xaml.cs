/*
 * Hosts the view for matching equipment with FM data. The equipment from the constructor is
 * wrapped in a VMMatchFM on load, which becomes the data context. UpdateWPG copies the selected FM
 * item's Id into a property grid entry.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.MVM.ModeInfoMaintenance;
using QUAVADOR.RevitUtils.Windows;
using QUAVADOR.DotNetUtils;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// WinMatchFM.xaml 的交互逻辑
    /// </summary>
    public partial class WinMatchFM : WinBase, INotifyPGUpdate
    {
        private VMMatchFM m_Vm;
        private MRevitEquipBase m_MEquipment;

        public WinMatchFM()
        {
            InitializeComponent();
            Loaded += WinMatchFM_Loaded;
        }

        private void WinMatchFM_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is built here rather than in a constructor because the equipment
            // constructor runs this() first and assigns m_MEquipment only afterwards.
            m_Vm = new VMMatchFM(m_MEquipment);
            DataContext = m_Vm;

            SwitchRadioState();
        }

        private void SwitchRadioState()
        {
            var curfmid = m_Vm.MEquipment.FMID;
            // Replacing is offered only when the equipment already carries an FMID, as
            // IsNotNullEmpty reports it.
            radioReplaceFM.IsEnabled = curfmid.IsNotNullEmpty();
        }

        public WinMatchFM(MRevitEquipBase equipment) : this()
        {
            m_MEquipment = equipment;
        }

        public void UpdateWPG(object obj)
        {
            if (obj is WPG.Data.Property p)
            {
                // When no FM item is selected, FmCur is null and the property value is cleared to
                // null.
                p.Value = m_Vm.FMData.FmCur?.Id;
            }

        }
    }
}
