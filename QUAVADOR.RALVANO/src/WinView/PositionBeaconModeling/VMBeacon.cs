/*
 * Loads the beacon data for one floor lazily, whenever BeaconType is set. NoCreate fills
 * PointLabelList and groups it by floor name into BeaConDicList. HasCreate fills BeaConList with
 * the floor's beacons. The floorId constructor sets FloorLocation and then BeaconType to NoCreate,
 * so the NoCreate query runs during construction. Each branch loads only while its collection is
 * still empty, so switching back and forth reuses the first result.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace QUAVADOR.RALVANO.WinView.PositionBeaconModeling
{
    public class VMBeacon : DotNetUtils.WPF.BaseViewModelStub
    {
        private string m_FloorId;
        private string m_FloorLocation;
        private BeaconType m_BeaconType;
        private Dictionary<string, ObservableCollection<PointLabel>> m_BeaConDicList;
        private KeyValuePair<string, ObservableCollection<PointLabel>> m_BeaConDicCur;
        private ObservableCollection<MBeacon> m_BeaConList;

        public VMBeacon()
        {
            // Both lists start empty, so the Count checks in SwitchBeaconData treat nothing as
            // loaded yet and query on first use.
            PointLabelList = new List<PointLabel>();
            BeaConList = new ObservableCollection<MBeacon>();
        }

        /// <summary>
        /// Resolved from m_FloorId on every read; SwitchBeaconData compares it with the group keys
        /// to choose BeaConDicCur.
        /// </summary>
        public string floorName => DalProjectTree.GetFloorNameByFloorId(m_FloorId);

        /// <summary>
        /// Chains to the parameterless constructor first, so PointLabelList and BeaConList exist
        /// before the BeaconType setter below triggers a load.
        /// </summary>
        public VMBeacon(string floorId) : this()
        {
            m_FloorId = floorId;
            FloorLocation = DalProjectTree.GetFloorFullName(floorId);
            // Setting the property rather than the field runs SwitchBeaconData, which loads the
            // NoCreate points straight away.
            BeaconType = BeaconType.NoCreate;
        }

        public string FloorLocation
        {
            get
            {
                return m_FloorLocation;
            }

            set
            {
                m_FloorLocation = value;
                NotifyPropertyChanged("FloorLocation");
            }
        }

        public BeaconType BeaconType
        {
            get
            {
                return m_BeaconType;
            }

            set
            {
                m_BeaconType = value;
                // No change notification is raised for BeaconType itself; only the collections
                // replaced inside SwitchBeaconData notify.
                SwitchBeaconData();
            }
        }

        //保存修改过程中的点集合
        public List<PointLabel> PointLabelList { get; set; }

        /// <summary>
        /// 修改前待定位创建的集合，集合中的每一个字典表示一个楼层序列对应的集合，非选中楼层的点优先级较低
        /// 从服务器获取到的点数据集合，筛选moduleState==NOCREATE
        /// </summary>
        public Dictionary<string, ObservableCollection<PointLabel>> BeaConDicList
        {
            get
            {
                return m_BeaConDicList;
            }
            set
            {
                m_BeaConDicList = value;
                NotifyPropertyChanged("BeaConDicList");
            }
        }

        //加载的点进入Item中
        public KeyValuePair<string, ObservableCollection<PointLabel>> BeaConDicCur
        {
            get
            {
                return m_BeaConDicCur;
            }
            set
            {
                m_BeaConDicCur = value;
                NotifyPropertyChanged("BeaConDicCur");
            }
        }


        /// <summary>
        /// 所有修改过程中的id集合，所有已经完成建模并定位的设备，IModuleState=="HASCREATE" && PointState=="1"
        /// 当前楼层下所有点，此列表一般为只读
        /// </summary>
        public ObservableCollection<MBeacon> BeaConList
        {
            get
            {
                return m_BeaConList;
            }
            set
            {
                m_BeaConList = value;
                NotifyPropertyChanged("BeaConList");
            }
        }


        //切换当前数据
        private void SwitchBeaconData()
        {
            switch (BeaconType)
            {
                case BeaconType.NoCreate:
                    {
                        // The query is skipped once any point is loaded. A floor whose query
                        // returns nothing is queried again on every switch to NoCreate.
                        if (PointLabelList.Count > 0) return;
                        BeaConDicList = new Dictionary<string, ObservableCollection<PointLabel>>();

                        PointLabelList = BeaconConvert.QueryAllPointNull(m_FloorId);

                        var floorNameGroups = PointLabelList.GroupBy(t => t.FloorName);
                        // The unknown-floor group is held back here and inserted after every named
                        // floor, so it follows them in BeaConDicList.
                        IGrouping<string, PointLabel> unKnown = null;
                        foreach (var group in floorNameGroups)
                        {
                            if (group.Key == "无法确定楼层")
                            {
                                unKnown = group;
                            }
                            else
                                BeaConDicList.Add(group.Key, new ObservableCollection<PointLabel>(group.ToList()));
                        }
                        if (unKnown != null)
                            BeaConDicList.Add(unKnown.Key,
                                new ObservableCollection<PointLabel>(unKnown.ToList()));
                        // When no group key equals the floor's name, FirstOrDefault yields a
                        // default pair with a null key and a null collection. For example, this
                        // happens when every point falls under the unknown-floor group.
                        BeaConDicCur = BeaConDicList.FirstOrDefault(t => t.Key == floorName);
                        break;
                    }
                case BeaconType.HasCreate:
                    {
                        // This follows the same load-once rule as NoCreate: beacons are fetched
                        // only while BeaConList is empty.
                        if (BeaConList.Count > 0) return;
                        var beas = BeaconConvert.QueryCurFloorBeacons(m_FloorId);
                        // The collection is replaced through the setter, so the BeaConList change
                        // notification fires.
                        BeaConList = new ObservableCollection<MBeacon>(beas);
                        break;
                    }
            }
        }


    }

}
