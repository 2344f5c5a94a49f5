/*
 * Builds JSON request bodies for the beacon and point endpoints of the scan-building service,
 * sends each one by POST through RestClient, and returns the response text unparsed. Every method
 * reads the current project id and user id from the static RALVANOControl state, so ProjectCur and
 * ManageInfo must be set before any call. Every body also carries "Comming": "revit". Optional
 * arguments become keys only under the conditions noted on each method, so the server sees either
 * a missing key or an empty value.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.DataArrange;
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.Models;

namespace QUAVADOR.RALVANO.RequestData
{
    /// <summary>
    /// 信标操作接口
    /// </summary>
    public class BeaconRequest
    {
        /// <summary>
        /// 创建信标
        /// </summary>
        /// <param name="floorId">楼层ID</param>
        /// <param name="bimId">BIM_ID</param>
        /// <param name="pointId">Catch模型点</param>
        /// <returns></returns>
        public static string CreateBeacon(string floorId, string bimId, string pointId)
        {
            // The endpoint is the scan-building host with a fixed path appended. The project and
            // user ids are read on each call, so a project switch takes effect on the next
            // request.
            string serviceName = RALVANOConst.ScanBuildingLocalHost + "service/beacon/create";
            var projId = RALVANOControl.ProjectCur.Id;
            var userId = RALVANOControl.ManageInfo.Person_Id;

            var beaconData = new JObject();
            beaconData.Add("ProjId", projId);
            beaconData.Add("UserId", userId);
            // The outer object holds the caller context (project, user, origin). The beacon's own
            // fields go in the nested "Beacon" object added below.
            beaconData.Add("Comming", "revit");

            var beacon = new JObject();
            // The building id is not passed in. It is looked up from the floor, so floorId must be
            // known to DalProjectTree for BuildId to be filled in.
            beacon.Add("BuildId", DalProjectTree.GetBuildingIdByFloor(floorId));
            beacon.Add("FloorId", floorId);
            beacon.Add("BimId", bimId);
            beacon.Add("PointId", pointId);

            beaconData.Add("Beacon", beacon);

            var xmlFilterInfo = beaconData.ToString();

            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            // The raw response string is returned to the caller, who must parse it and check
            // whether it succeeded.
            var str = rest.PostRequest();

            return str;
        }

        /// <summary>
        /// 查询信标
        /// </summary>
        /// <param name="buildId">建筑物ID</param>
        /// <param name="bimId">BIM_ID</param>
        /// <param name="floorId">楼层ID</param>
        /// <param name="beaconId">Revit信标ID</param>
        /// <returns></returns>
        public static string QueryBeacon(string buildId, string bimId, string floorId = null, string beaconId = null)
        {
            string serviceName = RALVANOConst.ScanBuildingLocalHost + "service/beacon/query";
            var projId = RALVANOControl.ProjectCur.Id;
            var userId = RALVANOControl.ManageInfo.Person_Id;

            var queryRequest = new JObject();
            queryRequest.Add("Comming", "revit");
            queryRequest.Add("BuildId", buildId);
            queryRequest.Add("ProjId", projId);
            queryRequest.Add("UserId", userId);

            // BimId and FloorId are sent only when they hold text, so null and "" both leave the
            // key out.
            if (bimId.IsNotNullEmpty()) queryRequest.Add("BimId", bimId);
            if (floorId.IsNotNullEmpty()) queryRequest.Add("FloorId", floorId);
            // BeaconId is tested only against null. An empty string is still sent as "BeaconId":
            // "", unlike the two filters above.
            if (beaconId != null) queryRequest.Add("BeaconId", beaconId);

            var xmlFilterInfo = queryRequest.ToString();

            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();

            return str;
        }

        /// <summary>
        /// 查询点位
        /// </summary>
        /// <param name="buildId">建筑物ID</param>
        /// <param name="floorId">楼层Id</param>
        /// <param name="beaconId">信标Id</param>
        /// <param name="pointId">点位Id</param>
        /// <returns></returns>
        public static string QueryPoint(string buildId, string floorId = null, string beaconId = "", string pointId = "")
        {
            string serviceName = RALVANOConst.ScanBuildingLocalHost + "service/point/query";
            var projId = RALVANOControl.ProjectCur.Id;
            var userId = RALVANOControl.ManageInfo.Person_Id;

            var queryRequest = new JObject();
            queryRequest.Add("Comming", "revit");
            queryRequest.Add("ProjId", projId);
            queryRequest.Add("UserId", userId);
            // PointId defaults to "" and is sent only when it holds text.
            if (pointId.IsNotNullEmpty()) queryRequest.Add("PointId", pointId);
            queryRequest.Add("BuildId", buildId);
            if (floorId.IsNotNullEmpty()) queryRequest.Add("FloorId", floorId);
            // BeaconId is always added. With the default it goes out as an empty string rather
            // than being left out.
            queryRequest.Add("BeaconId", beaconId);

            var xmlFilterInfo = queryRequest.ToString();

            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();

            return str;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="pointId"></param>
        /// <param name="bimId"></param>
        /// <returns></returns>
        public static string UpdatePoint(string pointId, string bimId)
        {
            string serviceName = RALVANOConst.ScanBuildingLocalHost + "service/point/update";
            var projId = RALVANOControl.ProjectCur.Id;
            var userId = RALVANOControl.ManageInfo.Person_Id;

            var updateRequest = new JObject();
            updateRequest.Add("Comming", "revit");
            updateRequest.Add("ProjId", projId);
            updateRequest.Add("UserId", userId);

            var info = new JObject();
            info.Add("BimId", bimId);
            info.Add("PointId", pointId);
            // The endpoint takes a list, but this method always sends exactly one point/BIM pair
            // in it.
            updateRequest.Add("PointList", new JArray {
                info
            });
            var xmlFilterInfo = updateRequest.ToString();

            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();

            return str;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string Delete(string id)
        {
            // Deletion uses the same caller context as the other requests. The beacon is
            // identified only by the id placed in BeaconList.
            string serviceName = RALVANOConst.ScanBuildingLocalHost + "service/beacon/delete";
            var projId = RALVANOControl.ProjectCur.Id;
            var userId = RALVANOControl.ManageInfo.Person_Id;

            var updateRequest = new JObject();
            updateRequest.Add("Comming", "revit");
            updateRequest.Add("ProjId", projId);
            updateRequest.Add("UserId", userId);
            // The single id is wrapped in a one-element array, e.g. id "b1" gives "BeaconList":
            // ["b1"].
            updateRequest.Add("BeaconList", new JArray { id });

            var xmlFilterInfo = updateRequest.ToString();

            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();

            return str;
        }

    }
}
