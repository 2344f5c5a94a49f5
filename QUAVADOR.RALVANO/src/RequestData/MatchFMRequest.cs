/*
 * Builds JSON request bodies for FM records tied to Revit equipment, posts them and returns each
 * raw response string to the caller unparsed. Five of the six methods target the scan-building
 * host. Each of those five stamps the body with the current project's Id, the signed-in person's
 * id from RALVANOControl and a Comming value of revit. UpdateEquipFm instead targets the data
 * platform and carries the project Password and Id in its query string. Every method reads
 * RALVANOControl.ProjectCur, so a current project has to be set before any call, and none of them
 * checks the response.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.RequestData
{
    /// <summary>
    /// 构件和功能模块配置Rest请求类
    /// </summary>
    public class MatchFMRequest
    {
        /// <summary>
        /// 创建构件功能配置
        /// </summary>
        /// <param name="equipment"></param>
        /// <returns></returns>
        public static string CreateFMById(MRevitEquipBase equipment)
        {
            // Registers a new FM record for one piece of equipment: the outer object holds
            // project, user and origin, and the nested Fm object describes the equipment and the
            // id being created.
            var url = RALVANOConst.ScanBuildingLocalHost + "service/fm/create";
            var projId = RALVANOControl.ProjectCur.Id;
            var userId = RALVANOControl.ManageInfo.Person_Id;

            var jsonObj = new JObject();

            jsonObj.Add("ProjId", projId);
            jsonObj.Add("UserId", userId);
            jsonObj.Add("Comming", "revit");

            var jsonFm = new JObject();
            jsonFm.Add("BimId", equipment.BimID);
            // BuildId is not read from the equipment; it is looked up from its FloorId through the
            // project tree, and FloorName is looked up the same way a few lines below.
            jsonFm.Add("BuildId", DalProjectTree.GetBuildingIdByFloor(equipment.FloorId));
            jsonFm.Add("CodeType", 1);
            jsonFm.Add("EquipmentId", equipment.Id);
            jsonFm.Add("Family", equipment.Family.Code);
            jsonFm.Add("FamilyName", equipment.Family.Name);
            jsonFm.Add("FloorId", equipment.FloorId);
            jsonFm.Add("FloorName", DalProjectTree.GetFloorNameByFloorId(equipment.FloorId));
            // The FM id is generated locally by CommonTool rather than taken from the response, so
            // the same value goes into the body and back onto the equipment.
            var newFmId = CommonTool.CreateNewFmId();
            jsonFm.Add("FmId", newFmId);
            jsonFm.Add("FmName", equipment.ToString());

            jsonObj.Add("Fm", jsonFm);

            // equipment.FMID is overwritten here, before the POST is sent, so it holds the new id
            // whatever the response turns out to be.
            equipment.FMID = newFmId;

            var json = jsonObj.ToString();

            var client = new RestClient(url, HttpVerb.POST, json);
            var endpointresponse = client.PostRequest();
            return endpointresponse;
        }

        /// <summary>
        /// 获取构件配置列表
        /// </summary>
        /// <param name="buildId"></param>
        /// <returns></returns>
        public static string GetAllEquipFmFromScanBuilding(string buildId)
        {
            // Shares the query endpoint with GetFMInfoFromScanBuilding; the two bodies differ only
            // in filtering by BuildId here versus FmId there.
            var url = RALVANOConst.ScanBuildingLocalHost + "service/fm/query";
            var projId = RALVANOControl.ProjectCur.Id;
            var userId = RALVANOControl.ManageInfo.Person_Id;

            var jsonObj = new JObject();

            jsonObj.Add("ProjId", projId);
            jsonObj.Add("UserId", userId);
            jsonObj.Add("BuildId", buildId);
            jsonObj.Add("Comming", "revit");
            jsonObj.Add("PageSize", 0);

            var json = jsonObj.ToString();

            var client = new RestClient(url, HttpVerb.POST, json);
            var endpointresponse = client.PostRequest();
            return endpointresponse;
        }

        /// <summary>
        /// 获取构件配置
        /// </summary>
        /// <param name="fmId"></param>
        /// <returns></returns>
        public static string GetFMInfoFromScanBuilding(string fmId)
        {
            var url = RALVANOConst.ScanBuildingLocalHost + "service/fm/query";
            var projId = RALVANOControl.ProjectCur.Id;
            var userId = RALVANOControl.ManageInfo.Person_Id;

            var jsonObj = new JObject();

            jsonObj.Add("ProjId", projId);
            jsonObj.Add("UserId", userId);
            jsonObj.Add("FmId", fmId);
            jsonObj.Add("Comming", "revit");
            jsonObj.Add("PageSize", 0);

            var json = jsonObj.ToString();

            var client = new RestClient(url, HttpVerb.POST, json);
            var endpointresponse = client.PostRequest();
            return endpointresponse;
        }

        /// <summary>
        /// 建立关系
        /// </summary>
        /// <param name="equip"></param>
        /// <param name="equipFm"></param>
        public static string CreateRelationFMWithId(MRevitEquipBase equip, MEquipFM equipFm)
        {
            // Links an existing FM record to a piece of equipment. FmId and FmName come from
            // equipFm, the location fields come from equip, and BuildId and FloorName are again
            // derived from FloorId.
            var url = RALVANOConst.ScanBuildingLocalHost + "service/fm/update";
            var projId = RALVANOControl.ProjectCur.Id;
            var userId = RALVANOControl.ManageInfo.Person_Id;

            var jsonObj = new JObject();

            jsonObj.Add("ProjId", projId);
            jsonObj.Add("UserId", userId);
            jsonObj.Add("Comming", "revit");

            var jsonFmList = new JObject();
            jsonFmList.Add("BimId", equip.BimID);
            jsonFmList.Add("BuildId", DalProjectTree.GetBuildingIdByFloor(equip.FloorId));
            jsonFmList.Add("EquipmentId", equip.Id);
            jsonFmList.Add("Family", equip.Family.Code);
            jsonFmList.Add("FloorId", equip.FloorId);
            jsonFmList.Add("FloorName", DalProjectTree.GetFloorNameByFloorId(equip.FloorId));
            jsonFmList.Add("FmId", equipFm.Id);
            jsonFmList.Add("FmName", equipFm.Name);

            // FmList is sent as an array even though this call puts only one entry in it.
            jsonObj.Add("FmList", new JArray(jsonFmList));

            var jInfoList = new JObject();
            jInfoList.Add("BIMLocation", "");

            jsonObj.Add("Infos", jInfoList);

            var json = jsonObj.ToString();

            var client = new RestClient(url, HttpVerb.POST, json);
            var endpointresponse = client.PostRequest();
            return endpointresponse;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="fmId"></param>
        /// <returns></returns>
        public static string DeleteEquipFM(string fmId)
        {
            // Deletion sends FmList as an array of bare id strings, whereas the relation update
            // sends an array of objects under the same key.
            var url = RALVANOConst.ScanBuildingLocalHost + "service/fm/delete";
            var projId = RALVANOControl.ProjectCur.Id;
            var userId = RALVANOControl.ManageInfo.Person_Id;

            var jsonObj = new JObject();
            jsonObj.Add("ProjId", projId);
            jsonObj.Add("UserId", userId);
            jsonObj.Add("Comming", "revit");
            var arr = new JArray();
            arr.Add(fmId);
            jsonObj.Add("FmList", arr);

            var json = jsonObj.ToString();

            var client = new RestClient(url, HttpVerb.POST, json);
            var endpointresponse = client.PostRequest();
            return endpointresponse;
        }


        /// <summary>
        /// 数据平台修改参数
        /// </summary>
        /// <param name="fmId"></param>
        /// <returns></returns>
        public static string UpdateEquipFm(string fmId)
        {
            // Unlike the rest of this class, this goes to the data platform and sends one criteria
            // entry for fmId whose infos object is empty.
            var url = RALVANOConst.DataPlatformLocalHost + string.Format(
                    "data-platform-3/property/update?secret={0}&projectId={1}", RALVANOControl.ProjectCur.Password,
                    RALVANOControl.ProjectCur.Id);
            var jsonLink = new JObject();
            // Adding a null JToken stores a JSON null, so the body carries link with a null value
            // rather than leaving the key out.
            jsonLink.Add("link", null);
            var jsonFm = new JObject();
            jsonFm.Add("id", fmId);
            jsonFm.Add("relation", jsonLink);
            jsonFm.Add("infos", new JObject());
            var jsonObj = new JObject();
            jsonObj.Add("criterias", new JArray(jsonFm));

            var json = jsonObj.ToString();
            var client = new RestClient(url, HttpVerb.POST, json);
            var endpointresponse = client.PostRequest();
            return endpointresponse;
        }
    }
}
