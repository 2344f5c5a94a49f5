/*
 * Loads the project, building and floor hierarchy from ModeFileRequest replies and deletes floors.
 * Each list reply keeps its records in a Content array whose elements carry an id and an infos
 * object. GetBuildingInfo and GetFloorInfo copy the id and hand infos to SetJsonProperty, and the
 * list methods call them once per element. DelFloor clears the floor's cloud data through
 * DalCommon before asking the server to delete the floor.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using System.Collections.Generic;
using System.IO;

namespace QUAVADOR.RALVANO.JsonConvert
{
    public class ModeFileConvert
    {
        /// <summary>
        /// 获取项目信息
        /// </summary>
        public static MProject GetProjectInfo(string id)
        {
            var project = new MProject();
            project.Id = id;
            var responseJson = ModeFileRequest.GetProjectInfo(id);
            // A reply without items returns null instead of the partly filled project.
            if (!responseJson.IsRequestHasItem())
                return null;
            var jsonConvert = JObject.Parse(responseJson);
            // Only the first Content element is read for the password and infos.
            project.Password = (string)jsonConvert["Content"][0]["password"];
            project.SetJsonProperty(jsonConvert["Content"][0]["infos"].ToString());
            project.RelativePath = Path.Combine(id);
            return project;
        }
        /// <summary>
        /// 获取项目建筑信息
        /// </summary>
        public static List<MBuilding> GetProjectBuildings(string id)
        {
            var listReturn = new List<MBuilding>();
            var responseJson = ModeFileRequest.GetProjectBuildings(id);
            // A failed request yields an empty list, not null.
            if (!responseJson.IsSuccessRequest())
                return listReturn;
            var jsonConvert = JObject.Parse(responseJson);
            foreach (var item in jsonConvert["Content"])
            {
                var building = GetBuildingInfo(item.ToString());
                listReturn.Add(building);
            }
            return listReturn;
        }
        /// <summary>
        /// 获取建筑信息
        /// </summary>
        public static MBuilding GetBuildingInfo(string json)
        {
            var mBuilding = new MBuilding();
            var jsonConvert = JObject.Parse(json);
            mBuilding.Id = jsonConvert["id"].ToString();
            mBuilding.SetJsonProperty(jsonConvert["infos"].ToString());
            return mBuilding;
        }
        /// <summary>
        /// 获取建筑楼层信息
        /// </summary>
        public static List<MFloor> GetBuildingFloors(string id)
        {
            var listReturn = new List<MFloor>();
            var responseJson = ModeFileRequest.GetFloorInfos(id);
            if (!responseJson.IsSuccessRequest())
                return listReturn;
            var jsonConvert = JObject.Parse(responseJson);
            foreach (var floor in jsonConvert["Content"])
            {
                var floorStr = GetFloorInfo(floor.ToString());
                // Each floor is stamped with the building id it was queried by, which GetFloorInfo
                // does not set.
                floorStr.BuildingId = id;
                listReturn.Add(floorStr);
            }
            return listReturn;
        }
        /// <summary>
        /// 获取楼层信息
        /// </summary>
        public static MFloor GetFloorInfo(string json)
        {
            var mFloor = new MFloor();
            var jsonConvert = JObject.Parse(json);
            mFloor.Id = jsonConvert["id"].ToString();
            mFloor.SetJsonProperty(jsonConvert["infos"].ToString());
            return mFloor;
        }


        /// <summary>
        /// 删除楼层
        /// </summary>
        public static bool DelFloor(string floorId)
        {
            var bcheck = DalCommon.DelFloorCloudData(floorId);
            // If clearing the cloud data fails, the floor itself is not deleted and false is
            // returned.
            if (!bcheck)
                return bcheck;
            var responseJson = ModeFileRequest.DelFloor(floorId);
            return responseJson.IsSuccessRequest();
        }
    }
}
