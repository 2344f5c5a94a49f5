/*
 * Groups a flat list of MEquipFM records by FloorName into one observable collection per floor and
 * chooses a current entry for binding, in two variants. The location variant sorts each floor's
 * records by PointId in descending order. The family variant puts a whole-list entry in front and
 * keeps each group in input order. Both hold back the group keyed by the fixed no-floor string and
 * add it after every other floor, then select the entry whose key equals floorName, falling back
 * to the first entry.
 */
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using System.Collections.Generic;
using System.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RevitUtils.MEP;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    public class EquipLocationFMData : BaseFMData
    {
        private Dictionary<string, System.Collections.ObjectModel.ObservableCollection<MEquipFM>> m_FMDicList;
        private KeyValuePair<string, System.Collections.ObjectModel.ObservableCollection<MEquipFM>> m_FMDicCur;
        private string m_BuildingName;

        /// <summary>
        /// The constructor does all the work, so FMDicList and FMDicCur are complete once it
        /// returns. FloorName must be non-null on every record, because Dictionary.Add rejects a
        /// null key even though GroupBy accepts one.
        /// </summary>
        public EquipLocationFMData(List<MEquipFM> list, string floorid, string floorName)
        {
            BuildingName = DalProjectTree.GetBuildingByFloor(floorid).ToString();

            FMDicList = new Dictionary<string, System.Collections.ObjectModel.ObservableCollection<MEquipFM>>();

            var l = list.GroupBy(t => t.FloorName);
            IGrouping<string, MEquipFM> noFloor = null;
            foreach (IGrouping<string, MEquipFM> mEquipFMs in l)
            {
                // The no-floor group is only remembered here so that it can be added after all
                // real floors.
                if (mEquipFMs.Key == "无法确定楼层")
                {
                    noFloor = mEquipFMs;
                    continue;
                }

                var listTemp = mEquipFMs.ToList();
                // The comparer compares b to a, which reverses the order: PointIds 1, 3, 2 come
                // out as 3, 2, 1.
                listTemp.Sort(new CommonComparer<MEquipFM>((a, b) =>
                {
                    return b.PointId.CompareTo(a.PointId);
                }));
                // GroupBy yields each key once, so Add cannot meet a duplicate here.
                FMDicList.Add(mEquipFMs.Key, new System.Collections.ObjectModel.ObservableCollection<MEquipFM>(listTemp));
            }
            if (noFloor != null)
                FMDicList.Add(noFloor.Key, new System.Collections.ObjectModel.ObservableCollection<MEquipFM>(noFloor.ToList()));

            // With no matching key, FirstOrDefault returns a default pair with a null Key, and the
            // IsNullOrEmpty check catches that. With an empty input list, the fallback is also a
            // default pair, so both Key and Value are null.
            FMDicCur = FMDicList.FirstOrDefault(t => t.Key == floorName);
            if (FMDicCur.Key.IsNullOrEmpty())
                FMDicCur = FMDicList.FirstOrDefault();
        }

        public Dictionary<string, System.Collections.ObjectModel.ObservableCollection<MEquipFM>> FMDicList
        {
            get { return m_FMDicList; }
            set
            {
                m_FMDicList = value;
                NotifyPropertyChanged(nameof(FMDicList));
            }
        }

        public KeyValuePair<string, System.Collections.ObjectModel.ObservableCollection<MEquipFM>> FMDicCur
        {
            get { return m_FMDicCur; }
            set
            {
                m_FMDicCur = value;
                NotifyPropertyChanged(nameof(FMDicCur));
            }
        }

        /// <summary>
        /// Unlike the other properties, this one raises no change notification, so bindings only
        /// see the value set in the constructor.
        /// </summary>
        public string BuildingName
        {
            get { return m_BuildingName; }
            set { m_BuildingName = value; }
        }
    }

    public class EquipFamilyFMData : BaseFMData
    {
        private Dictionary<string, System.Collections.ObjectModel.ObservableCollection<MEquipFM>> m_FMDicList;
        private KeyValuePair<string, System.Collections.ObjectModel.ObservableCollection<MEquipFM>> m_FMDicCur;
        private string m_BuildingName;

        public EquipFamilyFMData(List<MEquipFM> list, string floorid, string floorName)
        {
            BuildingName = DalProjectTree.GetBuildingByFloor(floorid).ToString();

            FMDicList = new Dictionary<string, System.Collections.ObjectModel.ObservableCollection<MEquipFM>>();
            // Because this whole-list entry is added first, the dictionary is never empty. A
            // record whose FloorName equals this key would make a later Add throw on the
            // duplicate.
            FMDicList.Add("全部楼层", new System.Collections.ObjectModel.ObservableCollection<MEquipFM>(list));

            var l = list.GroupBy(t => t.FloorName);
            IGrouping<string, MEquipFM> noFloor = null;
            foreach (IGrouping<string, MEquipFM> mEquipFMs in l)
            {
                if (mEquipFMs.Key == "无法确定楼层")
                {
                    noFloor = mEquipFMs;
                    continue;
                }

                // Groups are not sorted here, unlike in the location variant.
                FMDicList.Add(mEquipFMs.Key, new System.Collections.ObjectModel.ObservableCollection<MEquipFM>(mEquipFMs.ToList()));
            }
            if (noFloor != null)
                FMDicList.Add(noFloor.Key, new System.Collections.ObjectModel.ObservableCollection<MEquipFM>(noFloor.ToList()));

            FMDicCur = FMDicList.FirstOrDefault(t => t.Key == floorName);
            // When floorName matches no floor, the fallback lands on the whole-list entry added
            // first.
            if (FMDicCur.Key.IsNullOrEmpty())
                FMDicCur = FMDicList.FirstOrDefault();
        }

        public Dictionary<string, System.Collections.ObjectModel.ObservableCollection<MEquipFM>> FMDicList
        {
            get { return m_FMDicList; }
            set
            {
                m_FMDicList = value;
                NotifyPropertyChanged(nameof(FMDicList));
            }
        }

        public KeyValuePair<string, System.Collections.ObjectModel.ObservableCollection<MEquipFM>> FMDicCur
        {
            get { return m_FMDicCur; }
            set
            {
                m_FMDicCur = value;
                NotifyPropertyChanged(nameof(FMDicCur));
            }
        }

        public string BuildingName
        {
            get { return m_BuildingName; }
            set { m_BuildingName = value; }
        }
    }
}
