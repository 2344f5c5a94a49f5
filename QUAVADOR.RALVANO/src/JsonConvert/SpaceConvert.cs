/*
 * Creates, deletes and reads spaces on the server and lists a floor's spaces. AddSpace and
 * QuerySpaceInfo write their results back into the MISpace passed in. After creation that is the
 * server id and room name; after a query it is the id and properties found by floor id and BIM id.
 * GetFloorSpaceInfos maps each returned item with CommonConvert.JsonToEquipBase and skips those it
 * cannot map.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.JsonConvert
{
    public class SpaceConvert
    {
        /// <summary>
        /// 添加空间
        /// </summary>
        public static bool AddSpace(MISpace mode)
        {
            var floorId = mode.FloorId;

            var sendInfo = mode.GetInfosJObject();
            var responseJson = SpaceRequest.AddSpace(floorId, sendInfo);

            if (responseJson.IsSuccessRequest())
            {
                var jsonConvert = JObject.Parse(responseJson);
                // The caller's object is updated only on success; on failure, Id and Name keep
                // their previous values.
                mode.Id = (string)jsonConvert["id"];
                mode.Name = (string)jsonConvert["RoomName"];
                return true;
            }
            else return false;
        }
        /// <summary>
        /// 删除空间
        /// </summary>
        public static bool DelSpace(string spaceId)
        {
            var responseJson = SpaceRequest.DelSpace(spaceId);
            return responseJson.IsSuccessRequest();
        }

        /// <summary>
        /// 查询空间属性
        /// </summary>
        public static bool QuerySpaceInfo(MISpace mode)
        {
            var floorId = mode.FloorId;
            var BimID = mode.BimID;

            // Searches only objects of type "Si" on the floor with the given BIM id, and uses the
            // first match.
            var responseJson = CommonRequest.QueryObjectByBIMID(floorId, BimID, new[] { "Si" });
            if (!responseJson.IsRequestHasItem())
                return false;
            var jsonConvert = JObject.Parse(responseJson);
            mode.Id = (string)jsonConvert["Content"][0]["id"];

            // The infos of that first match fill the space's properties.
            mode.SetPropertyValue(jsonConvert["Content"][0]["infos"].ToString());
            return true;
        }
        /// <summary>
        /// 通过楼层Id获取楼层所有空间名称及坐标
        /// </summary>
        public static List<MRevitEquipBase> GetFloorSpaceInfos(string floorId)
        {
            var returnList = new List<MRevitEquipBase>();
            var responseJson = SpaceRequest.GetFloorSpaceInfos(floorId);
            if (!responseJson.IsRequestHasItem())
                return returnList;
            var jsonConvert = JObject.Parse(responseJson);
            foreach (JObject item in jsonConvert["Content"])
            {
                MRevitEquipBase equipBase = RequestData.CommonConvert.JsonToEquipBase(floorId, item);
                if (equipBase == null)
                {
                    continue;
                }
                returnList.Add(equipBase);
            }
            return returnList;
        }
    }
}
