/*
 * RALVANOItemFactory turns a platform object's JSON into a RALVANOItem holding its Revit element
 * id and local name, plus the local code for objects whose id does not start with "Si".
 */
using Newtonsoft.Json.Linq;

namespace QUAVADOR.Models
{
    /// <summary>
    /// 平台对象在模型中的本地名称和本地编码
    /// </summary>
    public class RALVANOItem
    {
        /// <summary>
        /// 模型中的元素id，没有时为-1
        /// </summary>
        public int RevitId { get; set; }

        public string LocalName { get; set; }

        public string LocalId { get; set; }
    }

    public static class RALVANOItemFactory
    {
        /// <summary>
        /// 由平台对象{"id":..,"infos":{"BIMID":"floorId:revitId",...}}创建；空间取RoomLocalName，
        /// 其它取EquipLocalName和EquipLocalID
        /// </summary>
        public static RALVANOItem Create(JObject o)
        {
            // A missing or non-object infos becomes an empty object, so each later lookup yields
            // null instead of throwing.
            var infos = o["infos"] as JObject ?? new JObject();
            var item = new RALVANOItem { RevitId = -1 };
            var parts = ((string)infos["BIMID"])?.Split(':');
            int revitId;
            // For BIMID "F1:12345" the second part gives RevitId 12345; a missing BIMID, a value
            // with no colon or a non-numeric second part keeps -1.
            if (parts != null && parts.Length > 1 && int.TryParse(parts[1], out revitId))
                item.RevitId = revitId;
            if (((string)o["id"] ?? "").StartsWith("Si"))
            {
                item.LocalName = (string)infos[RALVANOBuiltInParameter.RoomLocalName];
            }
            else
            {
                item.LocalName = (string)infos[RALVANOBuiltInParameter.EquipLocalName];
                item.LocalId = (string)infos[RALVANOBuiltInParameter.EquipLocalID];
            }
            return item;
        }
    }
}
