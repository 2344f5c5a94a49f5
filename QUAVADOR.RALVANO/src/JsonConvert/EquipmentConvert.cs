/*
 * Translates between equipment objects and the server's JSON replies for query, add and delete.
 */
using WPG.Data;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using Newtonsoft.Json.Linq;
using Revit_api = Autodesk.Revit.DB;
using Autodesk.Revit.DB;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.DotNetUtils.Extend;
using System.Windows;
using Autodesk.Revit.UI;

namespace QUAVADOR.RALVANO.JsonConvert
{
    public class EquipmentConvert
    {
        /// <summary>
        /// 查询设备信息
        /// </summary>
        /// <returns></returns>
        public static bool QueryEquipInfo(MEquipment mode)
        {

            string floorID = mode.FloorId;
            string bimID = mode.BimID;
            string response = CommonRequest.QueryObjectByBIMID(floorID, bimID, new[] { "Eq" });
            if (!response.IsRequestHasItem()) return false;
            var result = JObject.Parse(response);
            mode.Id = (string)result["Content"][0]["id"];
            var objects = result["Content"][0];
            mode.FMID = (objects as JObject).GetValueEx("linkId");
            mode.SetPropertyValue(result["Content"][0]["infos"].ToString());
            return true;
        }
        /// <summary>
        /// On success, copies id and EquipName from the top level of the reply into mode. On
        /// failure, mode is left unchanged and false is returned.
        /// </summary>
        public static bool AddEquipment(MEquipment mode)
        {
            string equipClassCode = mode.EquipClassCode;
            var infos = mode.GetInfosJObject();
            string response = EquipmentRequest.AddEquipment(mode.FloorId, equipClassCode, infos);
            if (response.IsSuccessRequest())
            {
                var result = JObject.Parse(response);
                mode.Id = (string)result["id"];
                mode.Name = (string)result["EquipName"];
                return true;
            }
            return false;
        }

        public static bool DelEquipment(string id)
        {
            string response = EquipmentRequest.DelEquipment(id);
            return response.IsSuccessRequest();
        }

    }
}
