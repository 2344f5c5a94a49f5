/*
 * Backs three tree-shaped combo boxes for building attributes, each paired with a
 * current-selection property. Each option list is rebuilt from CmbDataSourceConvert.BuildingInfoDS
 * with its own key every time the getter is read, so a binding receives a fresh collection on each
 * read. The selection setters store the value, raise PropertyChanged and then call NotifyAction
 * with the same property name. This lets an owner react to a choice without subscribing to the
 * event.
 */
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView;
using QUAVADOR.RALVANO.JsonConvert;
using System;
using System.Collections.ObjectModel;

namespace QUAVADOR.RALVANO.CmbData
{
    public class BuildingCmbVm : BaseViewModelStub
    {
        /// <summary>
        /// Optional callback that receives the property name after each selection change; when it
        /// is null, only PropertyChanged is raised.
        /// </summary>
        public Action<string> NotifyAction { get; set; }
        /// <summary>
        /// 建筑功能
        /// </summary>
        public ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>> TreeFuncTypeInfos
        {
            // Keyed by "BuildFuncType". Every read builds a new collection, so two reads never
            // share the same collection instance.
            get { return new ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>>(CmbDataSourceConvert.BuildingInfoDS("BuildFuncType")); }
        }
        private CMBTreeNodeItem<ICMBTreeNodeItem> m_TreeFuncTypeInfoCur;        /// <summary>
                                                                                /// 建筑功能
                                                                                /// </summary>
        public CMBTreeNodeItem<ICMBTreeNodeItem> TreeFuncTypeInfoCur
        {
            get { return m_TreeFuncTypeInfoCur; }
            set
            {
                // There is no equality check, so assigning the same node again, or null, still
                // raises both notifications.
                m_TreeFuncTypeInfoCur = value;
                NotifyPropertyChanged("TreeFuncTypeInfoCur");
                NotifyAction?.Invoke("TreeFuncTypeInfoCur");
            }
        }
        /// <summary>
        /// 空调形式
        /// </summary>
        public ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>> TreeACTypeInfos
        {
            get { return new ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>>(CmbDataSourceConvert.BuildingInfoDS("ACType")); }
        }
        private CMBTreeNodeItem<ICMBTreeNodeItem> m_TreeACTypeInfoCur;        /// <summary>
                                                                              /// 空调形式
                                                                              /// </summary>
        public CMBTreeNodeItem<ICMBTreeNodeItem> TreeACTypeInfoCur
        {
            get { return m_TreeACTypeInfoCur; }
            set
            {
                // Follows the same store, then PropertyChanged, then NotifyAction order as
                // TreeFuncTypeInfoCur.
                m_TreeACTypeInfoCur = value;
                NotifyPropertyChanged("TreeACTypeInfoCur");
                NotifyAction?.Invoke("TreeACTypeInfoCur");
            }
        }
        /// <summary>
        /// 采暖形式
        /// </summary>
        public ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>> TreeHeatTypeInfos
        {
            get { return new ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>>(CmbDataSourceConvert.BuildingInfoDS("HeatType")); }
        }
        private CMBTreeNodeItem<ICMBTreeNodeItem> m_TreeHeatTypeInfoCur;        /// <summary>
                                                                                /// 采暖形式
                                                                                /// </summary>
        public CMBTreeNodeItem<ICMBTreeNodeItem> TreeHeatTypeInfoCur
        {
            get { return m_TreeHeatTypeInfoCur; }
            set
            {
                m_TreeHeatTypeInfoCur = value;
                NotifyPropertyChanged("TreeHeatTypeInfoCur");
                NotifyAction?.Invoke("TreeHeatTypeInfoCur");
            }
        }
    }
}
