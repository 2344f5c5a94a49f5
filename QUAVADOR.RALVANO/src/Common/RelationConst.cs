/*
 * Pairs graph identifiers with relation types for four relations: equipment in space, control,
 * beacon in space, and equipment in floor.
 */
namespace QUAVADOR.RALVANO.Common
{
	public class RelationConst
	{
		/// <summary>
		/// 设备、空间关联定义数据库标识
		/// </summary>
		public static string EquipInSpaceGraphId = "EquipinElementSp";
		/// <summary>
		/// Each relation type is the string "1" and is meant to be read together with the graph id
		/// just above it.
		/// </summary>
		public static string EquipInSpaceGraphRelationType = "1";

		/// <summary>
		/// 控制设备与被控制设备关联定义数据库标识
		/// </summary>
		public static string ControlRelationGraphId = "ControlRelation";
		public static string ControlRelationGraphRelationType = "1";

		/// <summary>
		/// 信标定位点、空间关联定义数据库标识
		/// </summary>
		public static string BeaconinElementSpGraphId = "BeaconinElementSp";
		public static string BeaconinElementSpRelationType = "1";

		/// <summary>
		/// 设备、楼层关联定义数据库标识
		/// </summary>
		public static string EquipinFloorGraphId = "EquipinFloor";
		public static string EquipinFloorRelationType = "1";

	}
}
