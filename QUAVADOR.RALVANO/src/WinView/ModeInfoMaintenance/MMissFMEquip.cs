/*
 * Wraps one equipment that has no matching FM record as a checkable row and exposes three
 * commands. One highlights its model element, one matches it to an FM record through the
 * WinMatchFM dialog, and one creates an FM record automatically. A successful match or creation
 * removes the row from the collection passed as the command parameter. Each Can method returns
 * true, so the commands are always enabled.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.Windows;
using System.Collections.ObjectModel;
using System.Windows.Data;
using QUAVADOR.DotNetUtils.Others;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    public class MMissFMEquip : BaseViewModelStub
    {
        private MRevitEquipBase m_Equipment;
        private bool m_IsChecked;

        public MMissFMEquip(MRevitEquipBase mEquipment)
        {
            m_Equipment = mEquipment;
        }

        public MRevitEquipBase Equipment
        {
            get { return m_Equipment; }
            set { m_Equipment = value; }
        }

        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                m_IsChecked = value;
                NotifyPropertyChanged(nameof(IsChecked));
            }
        }

        [CommandAttribute]
        public void HeightLightMode(object param)
        {
            // Resolves the element from the equipment's BimID and shows it. If the element is no
            // longer in the document, it returns Failed and nothing is shown.
            ExecuteCmd.ExecuteCommandOnce(() =>
            {
                var bimID = Equipment.BimID.GetBIMID();
                var element = ExternalDataWrapper.Current.Doc.GetElement(bimID);
                if (element == null)
                    return Autodesk.Revit.UI.Result.Failed;

                ExternalDataWrapper.Current.UiApp.SetShowElements(element, true);
                return Autodesk.Revit.UI.Result.Succeeded;
            }, () => Autodesk.Revit.UI.Result.Succeeded);
        }

        public bool CanHeightLightMode(object param)
        {
            return true;
        }

        [CommandAttribute]
        public void SelectFM(object param)
        {
            var win = new WinMatchFM(m_Equipment);
            var b = win.ShowDialog();
            if (b ?? false)
            {
                // This command expects the ObservableCollection itself as its parameter, while
                // AutoCreate expects a ListCollectionView over it. With any other parameter, the
                // as-cast yields null and the row stays.
                var list = param as ObservableCollection<MMissFMEquip>;
                list?.Remove(this);
            }
        }

        public bool CanSelectFM(object param)
        {
            return true;
        }

        [CommandAttribute]
        public void AutoCreate(object param)
        {
            // An equipment that already has an FMID is left alone, so a second call does not
            // create another record.
            if (Equipment.FMID.IsNotNullEmpty()) return;
            var fmid = MatchFMConvert.CreateFMById(Equipment);
            // FMID is assigned even when creation returns nothing, which overwrites the empty
            // value with the result.
            Equipment.FMID = fmid;
            // The message and the row removal need both a created id and a parameter, so a null
            // parameter only updates FMID.
            if (fmid.IsNotNullEmpty() && param != null)
            {
                MessageShowBase.Infomation("资产创建成功");
                var view = param as ListCollectionView;
                var list = view?.SourceCollection as ObservableCollection<MMissFMEquip>;
                list?.Remove(this);
            }
        }

        public bool CanAutoCreate(object param)
        {
            return true;
        }
    }
}
