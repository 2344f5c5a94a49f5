/*
 * Builds criteria JSON for data-platform object queries, subset queries, outside-link queries and
 * batch updates, plus one floor query on the GoodHand host. Each method puts the current project's
 * password and id from RALVANOControl.ProjectCur into the query string, posts the body through
 * RestClient and returns the raw response text. Several entry points funnel into shared builders.
 * QueryObjectByLocalId and QueryObjectByBIMID go through QueryObjectByInfos, which uses
 * ConvertInfoJObjectToJArray. CacheEqEc, CacheAllData and GetDistribution go through SubsetQuery.
 * Most query bodies set customInfo and venderInfo to true beside the criteria.
 */
using System;
using System.Linq;
using System.Windows;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Http;
using QUAVADOR.RALVANO.DataArrange;
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Common;
using System.Text.RegularExpressions;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.Models;

namespace QUAVADOR.RALVANO.RequestData
{
    /// <summary>
    /// 加载通用数据操作接口
    /// </summary>
    public class CommonRequest
    {
        /// <summary>
        /// 根据LocalID查询对象
        /// </summary>
        /// <param name="floorId">楼层ID</param>
        /// <param name="localId">LocalID</param>
        /// <returns></returns>
        public static string QueryObjectByLocalId(string floorId, string localId)
        {
            var infoJObject = new JObject();
            // A single string becomes a one-element array, e.g. {"EquipLocalID": ["L1"]}. The type
            // filter is fixed to "Eq".
            infoJObject.Add("EquipLocalID", new JArray(localId));
            return CommonRequest.QueryObjectByInfos(floorId, infoJObject, new string[] { "Eq" });
        }

        /// <summary>
        /// 根据BIM_ID查询对象
        /// </summary>
        /// <param name="floorId">楼层ID</param>
        /// <param name="bimId">BIM_ID</param>
        /// <returns></returns>
        public static string QueryObjectByBIMID(string floorId, string bimId, string[] type = null)
        {
            var infoJObject = new JObject();
            infoJObject.Add("BIMID", new JArray(bimId));
            // With type left null, QueryObjectByInfos sends no "type" key at all, so the search is
            // not limited by type.
            return CommonRequest.QueryObjectByInfos(floorId, infoJObject, type);
        }
        /// <summary>
        /// Uses the fast in_query endpoint. Unlike QueryObjectByInfos, it sends the info object as
        /// given, not as an array, and it changes the caller's JObject by adding "type" and
        /// possibly "id" to it.
        /// </summary>
        public static string QueryObjectByInfos2(string floorId, JObject infoJObject, string[] type = null)
        {
            string serviceName = RALVANOConst.DataPlatformLocalHost +
                string.Format("data-platform-3/fast/object/in_query?secret={0}&projectId={1}",
                RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

            // A null type becomes four default types, the last of which also matches the "VO" test
            // below.
            if (type == null)
            {
                type = new string[] { "Eq", "Ec", "Si", "VOBc" };
            }


            // JObject.Add throws if the key already exists, so the caller's infoJObject must not
            // already hold "type" or, where it is added below, "id".
            infoJObject.Add("type", new JArray(type));

            // Regex.IsMatch is not anchored, so any type containing "VO" (such as "VOBc") takes
            // this branch. That includes the default list, and in that case no id is added.
            if (type.FirstOrDefault(t => System.Text.RegularExpressions.Regex.IsMatch(t, "VO.*")) != null)
            {

            }
            else if (type.FirstOrDefault(t => new string[] { "Eq", "Ec" }.Contains(t)) != null)  //添加Building, 以方便查询运营工具修改后的设备系统数据
            {
                // Eq and Ec queries are scoped by building, with the building resolved from the
                // floor. Other types fall to the floor id.
                string buildingId = DalProjectTree.GetBuildingIdByFloor(floorId);
                infoJObject.Add("id", buildingId);
            }
            else
            {
                // Here the scope is the floor itself, e.g. type ["Si"] sends "id": floorId.
                infoJObject.Add("id", floorId);
            }

            // The criteria go under "criteria". The two flags beside them ask for custom and
            // vendor info in the result.
            var criteriaJobject = new JObject();
            criteriaJobject.Add("criteria", infoJObject);
            criteriaJobject.Add("customInfo", true);
            criteriaJobject.Add("venderInfo", true);

            var xmlFilterInfo = criteriaJobject.ToString();
            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();
            return str;
        }

        /// <summary>
        ///  通过楼层ID和其它信息JOject 获取指定类型构件
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="infosJObject"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string QueryObjectByInfos(string floorId, JObject infosJObject, string[] type = null)
        {
            // An empty info object gets no request and returns "", so callers must treat "" as no
            // result.
            if (infosJObject.Count == 0) return "";

            string serviceName = RALVANOConst.DataPlatformLocalHost +
                string.Format("data-platform-3/object/query_by_info?secret={0}&projectId={1}",
                RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

            // The building scope comes from the floor. When the lookup yields null or empty, the
            // "id" key is left out below.
            string buildingId = DalProjectTree.GetBuildingIdByFloor(floorId);

            var loJObject = new JObject();
            // Info is turned from {key: [v1, v2]} into [{key: v1}, {key: v2}] before sending. See
            // ConvertInfoJObjectToJArray.
            loJObject.Add("infos", ConvertInfoJObjectToJArray(infosJObject));
            loJObject.Add("set", false);
            if (type != null) loJObject.Add("type", new JArray(type));
            // "set" is always false here, and type is sent only when given.
            if (StringExt.IsNotNullEmpty(buildingId)) loJObject.Add("id", buildingId);

            var jObject = new JObject();
            jObject.Add("criteria", loJObject);
            jObject.Add("customInfo", true);
            jObject.Add("venderInfo", true);

            var xmlFilterInfo = jObject.ToString();
            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();
            return str;
        }

        /// <summary>
        /// 通过楼层下载楼层下的数据
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="jArray"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string DownLoadFloorDataByBIMFloorInfo(string floorId, JArray jArray, string[] type = null)
        {
            string serviceName = RALVANOConst.DataPlatformLocalHost +
                string.Format("data-platform-3/object/query_by_info?secret={0}&projectId={1}",
                RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

            var loJObject = new JObject();
            // The caller's info array is sent as it is. floorId is not used to scope this
            // overload, so any scoping must come from jArray.
            loJObject.Add("infos", jArray);
            loJObject.Add("set", false);
            if (type != null) loJObject.Add("type", new JArray(type));

            var jObject = new JObject();
            jObject.Add("criteria", loJObject);
            jObject.Add("customInfo", true);
            jObject.Add("venderInfo", true);

            var xmlFilterInfo = jObject.ToString();
            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();
            return str;
        }

        /// <summary>
        /// 通过楼层下载楼层下的数据(按BIMID范围查询)
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string DownLoadFloorDataByBIMFloorInfo(string floorId, string[] type = null)
        {
            var valueJObjec1 = new JObject();
            // The BIMID string range runs from "floorId:" to "floorId:a". For floor "F1" it takes
            // "F1:123", since digits sort below 'a', but leaves out "F1:b".
            valueJObjec1.Add("$gte", string.Format("{0}:", floorId));
            valueJObjec1.Add("$lte", string.Format("{0}:a", floorId));

            var jObject = new JObject();
            jObject.Add("BIMID", valueJObjec1);

            var jArray = new JArray(jObject);

            return CommonRequest.DownLoadFloorDataByBIMFloorInfo(floorId, jArray, type);
        }

        /// <summary>
        /// 将infor  JObject 格式转换为 JArray 格式
        /// </summary>
        /// <param name="infoJObject"></param>
        /// <returns></returns>
        private static JArray ConvertInfoJObjectToJArray(JObject infoJObject)
        {
            var jArray = new JArray();
            // Only the first property is read, and later keys in infoJObject are ignored. An empty
            // object yields an empty array.
            var pro = infoJObject.Properties().FirstOrDefault();
            if (pro != null)
            {
                string key = pro.Name;
                // The value must be a JArray. Any other token type makes this cast throw.
                JArray values = (JArray)infoJObject[key];
                if (values != null)
                {
                    foreach (var item in values)
                    {
                        var jObject = new JObject();
                        // Each element is cast to string, e.g. {"BIMID": ["a","b"]} gives
                        // [{"BIMID":"a"},{"BIMID":"b"}].
                        jObject.Add(key, (string)item);

                        jArray.Add(jObject);
                    }
                }
            }
            return jArray;
        }

        /// <summary>
        /// 根据楼层ID查询构件信息
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="type"></param>
        public static string FloorQuery_GoodHand(string floorId, string[] type)
        {
            // When the checks on floorId or type fail, no request is made and string.Empty is
            // returned.
            if (floorId.IsNullOrEmpty() || type.IsNullOrEmptyExt()) return string.Empty;

            string serviceName = RALVANOConst.GoodHandLocalHost + string.Format("relation/location/floor/query?secret={0}&projectId={1}",
          RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

            var jObject = new JObject();
            jObject.Add("floor_id", floorId);
            jObject.Add("type", new JArray(type));

            var xmlFilterInfo = jObject.ToString();
            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();

            return str;
        }

        /// <summary>
        /// 加载子集查询内存中的构建
        /// </summary>
        /// <returns></returns>
        public static string CacheEqEc(string buildingId)
        {
            // Passes customInfo as false, so custom info is not requested. Vendor and link info
            // are still requested by SubsetQuery.
            return SubsetQuery(buildingId, new JArray { "Eq", "Ec" }, false);
        }

        /// <summary>
        /// 加载子集查询内存中的构建 Eq Ec Si
        /// </summary>
        /// <returns></returns>
        public static string CacheAllData(string buildingId)
        {
            return SubsetQuery(buildingId, new JArray { "Eq", "Ec", "Si" }, false);
        }

        /// <summary>
        /// 子集查询
        /// </summary>
        /// <param name="id"></param>
        /// <param name="typeArray"></param>
        /// <param name="customInfo"></param>
        /// <returns></returns>
        public static string SubsetQuery(string id, JArray typeArray, bool customInfo = false)
        {
            string serviceName = RALVANOConst.DataPlatformLocalHost +
              string.Format("data-platform-3/object/subset_query?secret={0}&projectId={1}",
              RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

            var criteriaJObject = new JObject();
            criteriaJObject.Add("id", id);
            // The type array is sent as given. Callers choose the scope id, which is a building id
            // from the Cache methods or the project id from GetDistribution.
            criteriaJObject.Add("type", typeArray);

            var jObject = new JObject();
            jObject.Add("criteria", criteriaJObject);
            jObject.Add("customInfo", customInfo);
            // linkInfos and venderInfo are always true. Only customInfo changes with the argument.
            jObject.Add("linkInfos", true);
            jObject.Add("venderInfo", true);

            var xmlFilterInfo = jObject.ToString();
            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();

            return str;
        }

        /// <summary>
        /// 分布图模式缓存楼层中数据
        /// </summary>
        /// <returns></returns>
        /// <param name="array">Type array.</param>
        public static string GetDistribution(JArray array)
        {
            // Scoped to the whole project by its id, with custom info requested, unlike the two
            // building-level Cache calls.
            string str = SubsetQuery(RALVANOControl.ProjectCur.Id, array, true);
            return str;
        }

        public static string QueryObjectById(string id)
        {
            string serviceName = RALVANOConst.DataPlatformLocalHost +
                string.Format("data-platform-3/object/batch_query?secret={0}&projectId={1}",
                RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);


            var infoJObject = new JObject();
            infoJObject.Add("id", id);

            // batch_query takes a list of criteria, and this method always sends one entry holding
            // just the id.
            var criteriasArray = new JArray();
            criteriasArray.Add(infoJObject);

            var criteriaJobject = new JObject();
            criteriaJobject.Add("criterias", criteriasArray);
            criteriaJobject.Add("customInfo", true);
            criteriaJobject.Add("venderInfo", true);

            var xmlFilterInfo = criteriaJobject.ToString();
            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();
            return str;
        }

        /// <summary>
        /// 外部链接查询
        /// </summary>
        /// <param name="id"></param>
        /// <param name="graphId"></param>
        /// <param name="graphType"></param>
        /// <param name="relType"></param>
        /// <param name="side"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string QueryOutsideObject(string id, string graphId, string graphType, string relType, int side, string[] type)
        {
            string serviceName = RALVANOConst.DataPlatformLocalHost +
           string.Format("data-platform-3/object/outside_query?secret={0}&projectId={1}",
           RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

            var jObject = new JObject();
            jObject.Add("id", id);
            // graphId is optional and left out when null or empty. The other relation fields are
            // always sent, even when null.
            if (graphId.IsNotNullEmpty()) jObject.Add("graphId", graphId);
            jObject.Add("graphType", graphType);
            jObject.Add("relType", relType);
            jObject.Add("side", side);
            // Each element of type becomes one entry of the "type" array.
            jObject.Add("type", new JArray(type));

            var criteriaJobject = new JObject();
            criteriaJobject.Add("criteria", jObject);
            criteriaJobject.Add("customInfo", true);
            criteriaJobject.Add("venderInfo", true);

            var xmlFilterInfo = criteriaJobject.ToString();
            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();
            return str;
        }

        /// <summary>
        /// 批量修改
        /// </summary>
        /// <param name="criterias"></param>
        /// <returns></returns>
        public static string BatchUpdate(JArray criterias)
        {
            string serviceName = RALVANOConst.DataPlatformLocalHost +
           string.Format("data-platform-3/object/batch_update?secret={0}&projectId={1}",
           RALVANOControl.ProjectCur.Password, RALVANOControl.ProjectCur.Id);

            var criteriaJobject = new JObject();
            // The criteria array goes under "criterias" without changes and without the customInfo
            // or venderInfo flags the query methods add.
            criteriaJobject.Add("criterias", criterias);

            var xmlFilterInfo = criteriaJobject.ToString();
            var rest = new RestClient(serviceName, HttpVerb.POST, xmlFilterInfo);
            var str = rest.PostRequest();
            return str;
        }
    }
}
