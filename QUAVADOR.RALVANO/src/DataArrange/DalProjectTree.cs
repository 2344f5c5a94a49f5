/*
 * Read-only lookups over RALVANOControl.ProjectTree, laid out as project → building → floor nodes.
 * Id lookups go through DalModeFileManange's cache, while the name, selection and floor-list
 * helpers walk the tree's children directly. Missing ids give null, or fall back to the id or
 * placeholder text.
 */
using QUAVADOR.DotNetUtils.Extend;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Common;

#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释

namespace QUAVADOR.RALVANO.DataArrange
{
	public class DalProjectTree
	{
		#region 获取楼栋或楼层
		/// <summary>
		/// 获取树中指定id的节点的父节点的id
		/// </summary>
		/// <param name="id"></param>
		public static string GetBuildingIdByFloor(string id)
		{
			// Returns null when the floor id is not in the tree or its parent is not a building.
			return GetBuildingByFloor(id)?.Id ;
		}

		/// <summary>
		/// 获取楼栋
		/// </summary>
		/// <param name="floorId"></param>
		/// <returns></returns>
		public static MBuilding GetBuildingByFloor(String floorId)
		{
			// Resolves the building through the cached floor node's Parent, not by searching
			// buildings.
			TreeNodeItem buildingItem = DalModeFileManange.GetBuildingItemByFloorId(floorId);
			MBuilding building = buildingItem?.Item as MBuilding;
			return building;
		}

		public static MFloor GetFloorByFloorId(string id)
		{
			TreeNodeItem floorItem = DalModeFileManange.GetFloorTreeById(id);
			MFloor floor = floorItem?.Item as MFloor;
			return floor;
		}
		/// <summary>
		/// 获取"楼栋名（A）.楼层名（3F）"
		/// </summary>
		/// <param name="floorId"></param>
		/// <returns></returns>
		public static string GetBuildingFloorName(String floorId)
		{
			var floorName = GetFloorByFloorId(floorId)?.ToString();
			var buildingName =GetBuildingByFloor(floorId)?.ToString();
			// string.Format treats null as empty, so an unknown id gives "." and a floor with no
			// building gives ".3F".
			return string.Format("{0}.{1}", buildingName, floorName);
		}
		/// <summary>
		/// 获取树中指定id的节点的楼层名称
		/// </summary>
		/// <param name="id">楼层ID</param>
		/// <returns></returns>
		public static string GetFloorNameByFloorId(string id)
		{
			// A null or empty id yields the placeholder text. An unknown non-empty id is returned
			// unchanged; a known one is replaced by the floor's ToString.
			var str = id.IsNullOrEmpty() ? "无法确定楼层" :  id;

			var parent = GetFloorByFloorId(id);
			if (parent != null)
				str = string.Format("{0}", parent);
			return str;
		}


		/// <summary>
		/// 取树中楼层的Name与Id
		/// </summary>
		public static Dictionary<string, string> GetFloorNameAndId()
		{
			Dictionary<string, string> floorNameIdDic = new Dictionary<string, string>();
			// Reads two levels below the project root. Dictionary.Add throws if a floor id appears
			// twice.
			foreach (var barchild in RALVANOControl.ProjectTree.Children)
			{
				foreach (var building in barchild.Children)
				{
					MFloor floor;
					if ((floor = building.Item as MFloor) != null)
					{
						floorNameIdDic.Add(floor.Id, floor.ToString());
					}
				}
			}
			return floorNameIdDic;
		}

		/// <summary>
		/// 获取指定Id楼层的向上一层的楼层
		/// 比如我输入2楼的ID，它会返回3楼
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static MFloor GetUpperFloor(string id)
		{
			MFloor upperFloor = null;
			// Takes the previous sibling of the floor within its building. The first floor, or an
			// unknown id, gives null.
			var parent = DalModeFileManange.GetUpperFloorTreeById(id);
			if (parent != null)
			{
				var fb = parent.Item;
				upperFloor = fb as MFloor;
			}
			return upperFloor;
		}
		public static string GetFloorFullName(string id)
		{
			string floorFullName = id;

			var floor = DalModeFileManange.GetFloorTreeById(id);
			if (floor != null)
			{
				var fb = floor.Item;
				// Relies on a cached node having a Parent. The result is "building→floor", or just
				// the id when the floor is not found.
				var build = floor.Parent.Item;
				floorFullName = string.Format("{0}→{1}", build, fb);
			}
			return floorFullName;
		}


        public static List<MFloor> GetAllFloors(bool isContainMissFile = true)
        {
            var fls = DalModeFileManange.GetAllFloors(RALVANOControl.ProjectTree);
            // With isContainMissFile false, floors whose IsMissFile is set are filtered out.
            return isContainMissFile ? fls : fls.Where(t => !t.IsMissFile).ToList();
        }
        public static List<MFloor> GetSelectedFloors(bool allchild = false)
        {
            List<MFloor> floors = new List<MFloor>();
            foreach (var item in RALVANOControl.ProjectTree.Children)
            {
                // Floors are considered only under selected buildings. With allchild true, every
                // floor of a selected building is taken regardless of its own selection.
                if (item.IsSelected == false)
                    continue;
                MBuilding building;
                if ((building = item.Item as MBuilding) != null)
                {
                    foreach (TreeNodeItem floorItem in item.Children)
                    {
                        if (allchild == false)
                            if (floorItem.IsSelected == false)
                                continue;
                        MFloor floor;
                        if ((floor = floorItem.Item as MFloor) != null)
                        {
                            floors.Add(floor);
                        }
                    }
                }

            }
            return floors;
        }

        public static MBuilding GetSelectedBuilding()
        {
            MBuilding building = null;
            // The loop does not stop at the first match, so with several selected buildings the
            // last one in tree order is returned.
            foreach (var item in RALVANOControl.ProjectTree.Children)
            {
                if (item.IsSelected == false)
                    continue;
                if (item.Item is MBuilding)
                {
                    building = item.Item as MBuilding;
                }
            }
            return building;
        }


        #endregion
    }
}
