/*
 * Drives the location and climate pickers. TreeProvinceInfos and TreeClimaticRegions rebuild their
 * node lists from CmbDataSourceConvert on each read. Choosing a location node sets
 * TreeProvinceInfoCur, which raises its own notifications and then derives the matching climate
 * node through GeographyReferenceClimaticSwitch, so the climate selection follows the location.
 * The list-based members further down (ProvinceInfos, ClimaticRegions and their current-value
 * properties) are separate from this tree pair and raise no change notifications.
 */
using QUAVADOR.DotNetUtils.WPF;
using QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView;
using QUAVADOR.RALVANO.JsonConvert;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace QUAVADOR.RALVANO.CmbData
{
    public class ProvinceCityVm : BaseViewModelStub
    {
        #region 地点-气候区
        public Action<string> NotifyAction { get; set; }
        /// <summary>
        /// 省市气候区
        /// </summary>
        public ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>> TreeProvinceInfos
        {
            get { return new ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>>(CmbDataSourceConvert.GeographyTree()); }
        }
        private CMBTreeNodeItem<ICMBTreeNodeItem> m_TreeProvinceInfoCur;        /// <summary>
        /// 省市
        /// </summary>
        public CMBTreeNodeItem<ICMBTreeNodeItem> TreeProvinceInfoCur
        {
            get { return m_TreeProvinceInfoCur; }
            set
            {
                // Order matters here. The location notifications go out first; then
                // GeographyReferenceClimaticSwitch assigns TreeClimaticRegionCur, which fires its
                // own PropertyChanged and NotifyAction. Listeners therefore see the location
                // change before the climate change.
                m_TreeProvinceInfoCur = value;
                NotifyPropertyChanged("TreeProvinceInfoCur");
                NotifyAction?.Invoke("TreeProvinceInfoCur");
                GeographyReferenceClimaticSwitch(value);    //气候精准对应
            }
        }
        /// <summary>
        /// 气候区
        /// </summary>
        public ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>> TreeClimaticRegions
        {
            get { return new ObservableCollection<CMBTreeNodeItem<ICMBTreeNodeItem>>(CmbDataSourceConvert.ClimateTree()); }
        }
        private CMBTreeNodeItem<ICMBTreeNodeItem> m_TreeClimaticRegionCur;        /// <summary>
        /// 气候区
        /// </summary>
        public CMBTreeNodeItem<ICMBTreeNodeItem> TreeClimaticRegionCur
        {
            get { return m_TreeClimaticRegionCur; }
            set
            {
                m_TreeClimaticRegionCur = value;
                NotifyPropertyChanged("TreeClimaticRegionCur");
                NotifyAction?.Invoke("TreeClimaticRegionCur");
            }
        }
        /// <summary>
        /// 当地址变动时，可推出气候区--比如上海市，上海市，浦东
        /// </summary>
        /// <param name="treeItem"></param>
        private void GeographyReferenceClimaticSwitch(CMBTreeNodeItem<ICMBTreeNodeItem> treeItem)
        {
            // A null node, or a node without an item, leaves the current climate selection
            // unchanged.
            if (treeItem == null) return;
            ICMBTreeNodeItem item = treeItem.Item;
            if (item == null) return;
            if (item is ProvinceInfo)
            {
                TreeClimaticRegionCur = null;       //气候与省无关                
            }
            else
            {
                CityInfo cityItem = null;
                if (item is CityInfo) cityItem = (CityInfo)item;
                if (item is DistrictInfo)
                {
                    // A district takes its climate from its parent city node. This reads
                    // TreeProvinceInfoCur, which the setter has already set to this same node, and
                    // it needs the district node to have a parent.
                    cityItem = TreeProvinceInfoCur.Parent.Item as CityInfo;
                }
                // When the item is any other type, cityItem stays null and a null code is passed
                // to the lookup.
                string climaticCode = cityItem?.Climate;      //当前气候区
                // Searches a freshly built climate tree for the node whose code matches the city's
                // Climate. So a district and its parent city both resolve to the same climate
                // node.
                TreeClimaticRegionCur = QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView.DalCMBTreeView.GetItemByCode(TreeClimaticRegions, climaticCode);
            }
        }
        /// <summary>
        /// 城市列表
        /// </summary>
        public List<ProvinceInfo> ProvinceInfos
        {
            // Rebuilt by CmbDataSourceConvert.GeographyDic on every read.
            get { return CmbDataSourceConvert.GeographyDic(); }
        }
        private ProvinceInfo m_ProvinceInfoCur;        /// <summary>
                                                       /// 省市
                                                       /// </summary>
        public ProvinceInfo ProvinceInfoCur
        {
            get { return m_ProvinceInfoCur; }
            set
            {
                // Plain store with no change notification, the same as CityInfoCur and DistrictCur
                // below.
                m_ProvinceInfoCur = value;
            }
        }
        private CityInfo m_CityInfoCur;
        /// <summary>
        /// 当前城市
        /// </summary>
        public CityInfo CityInfoCur
        {
            get { return m_CityInfoCur; }
            set
            {
                m_CityInfoCur = value;
            }
        }
        private DistrictInfo m_DistrictCur;
        /// <summary>
        /// 当前区县
        /// </summary>
        public DistrictInfo DistrictCur
        {
            get { return m_DistrictCur; }
            set { m_DistrictCur = value; }
        }
        /// <summary>
        /// 气候区列表
        /// </summary>
        public List<ClimaticRegion> ClimaticRegions
        {
            get { return CmbDataSourceConvert.ClimateDic(); }
        }
        private string m_ClimaticRegionStrCur;
        public string ClimaticRegionStrCur
        {
            get { return m_ClimaticRegionStrCur; }
            set { m_ClimaticRegionStrCur = value; }
        }
        /// <summary>
        ///气候
        /// </summary>
        private object m_ClimaticRegionCur;
        public object ClimaticRegionCur
        {
            get { return m_ClimaticRegionCur; }
            set
            {
                // Only a ClimaticRegionSub updates ClimaticRegionStrCur, by copying its Name; any
                // other value leaves the string as it was.
                if (value is ClimaticRegionSub csr) ClimaticRegionStrCur = csr.Name;
            }
        }
        private ClimaticRegionSub m_ClimaticRegionSubCur;
        public ClimaticRegionSub ClimaticRegionSubCur
        {
            get { return m_ClimaticRegionSubCur; }
            set
            {
                // Keeps ClimaticRegionStrCur in step with the chosen sub-region; assigning null
                // sets the string to null.
                m_ClimaticRegionSubCur = value;
                ClimaticRegionStrCur = value?.Name;
            }
        }
        #endregion
    }
}
