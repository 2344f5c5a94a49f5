/*
 * The first class holds the keys under which a platform object's infos keep their values
 * (RALVANOItemFactory reads three of them); the second holds the Revit parameter names of the two
 * equipment values.
 */
namespace QUAVADOR.Models
{
    /// <summary>
    /// 平台信息点编码
    /// </summary>
    public static class RALVANOBuiltInParameter
    {
        public const string EquipLocalID = "EquipLocalID";
        public const string EquipLocalName = "EquipLocalName";
        public const string RoomLocalName = "RoomLocalName";
        public const string FloorMap = "FloorMap";
    }

    /// <summary>
    /// 平台信息点在Revit中的参数名称
    /// </summary>
    public static class RALVANOBuiltInParameterName
    {
        public const string EquipLocalID = "设备本地编码";
        public const string EquipLocalName = "设备本地名称";
    }
}
