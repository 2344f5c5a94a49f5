/*
 * Loads, creates and deletes equipment parts through the request layer and copies response fields
 * onto the MEquipmentPart model. Each method reports success as a bool.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.JsonConvert
{
    public class EquipmentPartConvert
    {
        /// <summary>
        /// Finds the part by floor ID and BIM ID, restricted to "Ec". From the first result it
        /// copies id, linkId (as FMID) and the serialized "infos". Returns false, leaving the model
        /// unchanged, when no item comes back.
        /// </summary>
        public static bool QueryEquipPartInfo(MEquipmentPart mode)
        {
            var sFloorId = mode.FloorId;
            var sEquipmentPartID = mode.BimID;
            string responseStr = CommonRequest.QueryObjectByBIMID(sFloorId, sEquipmentPartID,new[]{"Ec"});
            if (!responseStr.IsRequestHasItem()) return false;
            JObject jObject = JObject.Parse(responseStr);
            mode.Id = (string)jObject["Content"][0]["id"];
            string linkId = ((JObject)jObject["Content"][0]).GetValueEx("linkId");
            mode.FMID = linkId;
            mode.SetPropertyValue(jObject["Content"][0]["infos"].ToString());
            return true;
        }

        /// <summary>
        /// 新增单个构件
        /// </summary>
        /// <returns></returns>
        public static bool AddEquipmentPart(MEquipmentPart mode)
        {
            // Needs the cloud ID of the owning equipment. Without it no request is sent and false
            // is returned.
            var equipmentId = mode.MEquipment?.GetColudId();
            if (equipmentId.IsNullOrEmpty()) return false;
            string classify = mode.EquipClassCode;
            JObject infos = mode.GetInfosJObject();
            string responseStr = EquipmentPartRequest.AddEquipmentPart(mode.FloorId, equipmentId, classify, infos);
            if (!responseStr.IsSuccessRequest()) return false;
            JObject jObject = JObject.Parse(responseStr);
            // The new id and "CompName" are read from the top level of the response, not from
            // "Content" as in the query.
            mode.Id = (string)jObject["id"];
            mode.Name = (string)jObject["CompName"];
            return true;
        }

        public static bool DelEquipmentPart(string id)
        {
            // Deletes through EquipmentRequest.DelEquipment with the part's id.
            string sign = EquipmentRequest.DelEquipment(id);
            return sign.IsSuccessRequest();
        }
    }
}
