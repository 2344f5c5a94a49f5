/*
 * Backs one tree-shaped combo box for the floor type. TreeFloorTypeInfos builds a new collection
 * from CmbDataSourceConvert.FloorInfoDS("FloorType") on every read. TreeFloorTypeInfoCur stores
 * the chosen node, raises PropertyChanged, and then passes its own name to NotifyAction if a
 * callback is set.
 */
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView;
using QUAVADOR.RALVANO.JsonConvert;
using System;
using System.Collections.ObjectModel;

namespace QUAVADOR.RALVANO.CmbData
{
    public class FloorCmbVm : BaseViewModelStub
    {
        public Action<string> NotifyAction { get; set; }
        /// <summary>
        /// 楼层类型
        /// </summary>
        public ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>> TreeFloorTypeInfos
        {
            get { return new ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>>(CmbDataSourceConvert.FloorInfoDS("FloorType")); }
        }
        private CMBTreeNodeItem<ICMBTreeNodeItem> m_TreeFloorTypeInfoCur;        /// <summary>
                                                                                 /// 楼层类型
                                                                                 /// </summary>
        public CMBTreeNodeItem<ICMBTreeNodeItem> TreeFloorTypeInfoCur
        {
            get { return m_TreeFloorTypeInfoCur; }
            set
            {
                // Runs on every assignment, including null or an unchanged node.
                m_TreeFloorTypeInfoCur = value;
                NotifyPropertyChanged("TreeFloorTypeInfoCur");
                NotifyAction?.Invoke("TreeFloorTypeInfoCur");
            }
        }
    }
}
