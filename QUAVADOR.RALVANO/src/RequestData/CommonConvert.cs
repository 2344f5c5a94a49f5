/*
 * Turns JSON responses from CommonRequest calls into model objects. Each query method sends one
 * request. If IsRequestHasItem reports no items, it returns an empty list, an empty string or
 * null. Otherwise it parses the body and walks its "Content" array. Each element goes through
 * JsonToEquipBase, which picks an MRevitEquipBase subclass from the prefix of the element's "id",
 * fills the class code and family where the type has them, and hands "infos" to SetPropertyValue.
 * Elements it cannot map, or that throw, come back as null and are dropped. UpdateInfosSigle
 * builds one {id, infos} body with GetUpdateInfosJObject and sends it as a one-element batch.
 */
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using System;
using System.Collections.Generic;

namespace QUAVADOR.RALVANO.RequestData
{
    /// <summary>
    /// 定义映射关系
    /// </summary>
    public class CommonConvert
    {
        /// <summary>
        /// 根据localid查询revit模型构建id
        /// </summary>
        /// <returns></returns>
        public static string QueryObjectIdByLocalId(string floorId, string localId)
        {
            // An empty string, not null, is returned when the response has no items.
            string result = "";

            string restResult = CommonRequest.QueryObjectByLocalId(floorId, localId);
            if (!restResult.IsRequestHasItem()) return result;

            JObject jObjResult = JObject.Parse(restResult);
            // Only the first element of "Content" is read, so any further matches for the same
            // local id are ignored.
            result = (string)jObjResult["Content"][0]["id"];

            return result;
        }

        /// <summary>
        /// 根据构件分类查询对应构件信息
        /// </summary>
        /// <param name="types"></param>
        /// <returns></returns>
        public static List<JObject> QueryObjectInfoByTypes(string[] types)
        {
            // Each string in types becomes one element of the JSON array sent with the request.
            JArray jArrayType = new JArray(types);

            List<JObject> result = new List<JObject>();

            string restResult = CommonRequest.GetDistribution(jArrayType);
            if (!restResult.IsRequestHasItem()) return result;

            JObject jObjResult = JObject.Parse(restResult);

            // Each "Content" entry is cast to JObject, so an entry that is not a JSON object
            // throws InvalidCastException here.
            foreach (JToken item in jObjResult["Content"])
            {
                JObject obj = (JObject)item;
                result.Add(obj);
            }

            return result;
        }

        #region Model Request

        /// <summary>
        /// 批量下载大厅数据
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<MRevitEquipBase> FloorQuery_GoodHand(string floorId, string[] type)
        {
            List<MRevitEquipBase> result = new List<MRevitEquipBase>();

            // This is the same parse-and-map loop as the other floor queries; only the request
            // differs. Items that JsonToEquipBase cannot map are skipped, so the list can be
            // shorter than "Content".
            string restResult = CommonRequest.FloorQuery_GoodHand(floorId, type);
            if (!restResult.IsRequestHasItem()) return result;

            JObject jObjResult = JObject.Parse(restResult);
            foreach (JObject item in jObjResult["Content"])
            {
                MRevitEquipBase equip = JsonToEquipBase(floorId, item);
                if (equip != null) result.Add(equip);
            }

            return result;
        }

        /// <summary>
        /// 批量下载大厅数据
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<MRevitEquipBase> FloorQuery_SubSet(string floorId, string[] type)
        {
            List<MRevitEquipBase> result = new List<MRevitEquipBase>();

            // Same loop as FloorQuery_GoodHand, but the floor id and types go to the BIM floor
            // download request.
            string restResult = CommonRequest.DownLoadFloorDataByBIMFloorInfo(floorId, type);
            if (!restResult.IsRequestHasItem()) return result;

            JObject jObjResult = JObject.Parse(restResult);
            foreach (JObject item in jObjResult["Content"])
            {
                MRevitEquipBase equip = JsonToEquipBase(floorId, item);
                if (equip != null) result.Add(equip);
            }

            return result;
        }

        /// <summary>
        /// 批量下载大厅数据
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="infoObject"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<MRevitEquipBase> FloorQuery_SubSet(string floorId, JObject infoObject,
            string[] type)
        {
            List<MRevitEquipBase> result = new List<MRevitEquipBase>();

            // infoObject is passed on to the request together with floorId and the type list, and
            // the same mapping loop is applied to the reply.
            string restResult = CommonRequest.QueryObjectByInfos(floorId, infoObject, type);
            if (!restResult.IsRequestHasItem()) return result;

            JObject jObjResult = JObject.Parse(restResult);
            foreach (JObject item in jObjResult["Content"])
            {
                MRevitEquipBase equip = JsonToEquipBase(floorId, item);
                if (equip != null) result.Add(equip);
            }

            return result;
        }
        #endregion

        #region ID 转换为 运维KM属性

        /// <summary>
        /// 搜索器材(部件)的{[Json:描述信息]}Key列转换为{#Revit模型类#}。
        /// </summary>
        /// <param name="jobjItem"></param>
        /// <returns></returns>
        public static MRevitEquipBase JsonToEquipBase(string floorId, JObject jobjItem)
        {
            try
            {
                // A missing "infos" object throws on the next line; the catch below turns that
                // into a null return.
                string id = (string)jobjItem["id"];
                string localid = (string)jobjItem["infos"]["BIMID"];
                // When BIMID is present, the floor id derived from it replaces the one passed in.
                // This is why callers can pass "" or null (QueryObjectById, CacheEqEc) and still
                // get a floor from the item itself.
                if (StringExt.IsNotNullEmpty(localid))
                    floorId = StringExtend.GetFloorId(localid);

                string category = jobjItem.GetValueEx("category");
                string fmId = jobjItem.GetValueEx("linkId");
                MRevitEquipBase item = null;
                // The id prefix selects the model type: "Eq" equipment, "Ec" equipment part, "Si"
                // MISpace, "Sp" MBSpace, "VOBc" MBeacon. Any other prefix leaves item null.
                if (id.StartsWith("Eq"))
                {
                    item = new MEquipment(floorId, localid);

                    // Equipment keeps the last four characters of category as its class code; for
                    // example, "XXABCD" gives "ABCD". A null category, or one shorter than four
                    // characters, throws, and the method returns null.
                    string equipClassCode = category.Substring(category.Length - 4);
                    var family = CommonTool.GetEquipFamily(equipClassCode);
                    (item as MEquipment).EquipClassCode = equipClassCode;
                    (item as MEquipment).Family = family;
                    (item as MEquipment).FMID = fmId;
                }
                else if (id.StartsWith("Ec"))
                {
                    item = new MEquipmentPart(floorId, localid);

                    // Equipment parts keep the last six characters of category instead of four;
                    // for example, "XXABCDEF" gives "ABCDEF".
                    string equipClassCode = category.Substring(category.Length - 6);
                    var family = CommonTool.GetEquipFamily(equipClassCode);
                    (item as MEquipmentPart).EquipClassCode = equipClassCode;
                    (item as MEquipmentPart).Family = family;
                    (item as MEquipmentPart).FMID = fmId;
                }
                else if (id.StartsWith("Si"))
                {
                    item = new MISpace(floorId, localid);
                }
                else if (id.StartsWith("Sp"))
                {
                    item = new MBSpace(floorId, localid);
                }
                else if (id.StartsWith("VOBc"))
                {
                    item = new MBeacon(floorId, localid);                    
                }

                // An unrecognised prefix ends here with null, which the list-building callers
                // skip.
                if (item == null)
                {
                    return item;
                }

                item.Id = id;
                // The whole "infos" object is handed over as a JSON string, and the model parses
                // it into its own properties.
                item.SetPropertyValue(jobjItem["infos"].ToString()); //解析infos并存储

                return item;
            }
            catch (Exception e)
            {
                // Any failure is only written to the console; the exception is swallowed and null
                // is returned below.
                Console.WriteLine(e);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// 根据ID查询构件信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static MRevitEquipBase QueryObjectById(string id)
        {
            // A null or empty id returns null without sending a request.
            if (id.IsNullOrEmpty()) return null;

            string restResult = CommonRequest.QueryObjectById(id);
            if (!restResult.IsRequestHasItem()) return null;

            JObject jObjResult = JObject.Parse(restResult);
            // The floor id is empty, so the item's floor comes only from its BIMID, if it has one.
            MRevitEquipBase result = JsonToEquipBase("", (JObject)jObjResult["Content"][0]);
            return result;
        }

        /// <summary>
        /// 根据隔离构件ID查询对应的设备构件
        /// </summary>
        /// <param name="side"></param>值为：1：向前查询，2：向后查询，3：双向查询
        /// <returns></returns>
        public static List<MRevitEquipBase> QueryOutsideObject(string floorId,string id, string graphId,
            string graphType, string relType, int side, string[] type)
        {
            List<MRevitEquipBase> result = new List<MRevitEquipBase>();

            // floorId is not sent with the request. It only serves as the fallback floor for
            // mapped items that have no BIMID.
            string restResult = CommonRequest.QueryOutsideObject(id, graphId, graphType, relType, side, type);
            if (!restResult.IsRequestHasItem()) return result;

            JObject jObjResult = JObject.Parse(restResult);
            foreach (JObject item in jObjResult["Content"])
            {
                MRevitEquipBase equip = JsonToEquipBase(floorId, item);
                if (equip != null)
                    result.Add(equip);
            }

            return result;
        }

        /// <summary>
        /// 批量写入构件非坐标数据
        /// </summary>
        /// <returns></returns>
        public static bool UpdateInfosSigle(string id, JObject infos)
        {
            // The single update goes through the batch endpoint as a one-element array. Success is
            // decided by IsSuccessRequest on the raw response.
            JObject body = GetUpdateInfosJObject(id, infos);
            var batchResult = CommonRequest.BatchUpdate(new JArray(body));

            return StringExtend.IsSuccessRequest(batchResult);
        }

        /// <summary>
        /// 构建更新jsonObject
        /// </summary>
        /// <returns></returns>
        public static JObject GetUpdateInfosJObject(string id, JObject infos)
        {
            // The body has the shape {"id": id, "infos": infos}, and UpdateInfosSigle wraps it in
            // an array for the batch update.
            JObject body = new JObject();
            body.Add("id", id);

            body.Add("infos", infos);

            return body;
        }

        /// <summary>
        /// 缓存当前模型所有构件
        /// </summary>
        /// <param name="buildingId"></param>
        /// <returns></returns>
        public static List<MRevitEquipBase> CacheEqEc(string buildingId)
        {
            List<MRevitEquipBase> result = new List<MRevitEquipBase>();
            // The null floor id means each cached item's floor comes only from its own BIMID.
            string restResult = CommonRequest.CacheEqEc(buildingId);
            if (!restResult.IsRequestHasItem()) return result;
            JObject jObjResult = JObject.Parse(restResult);
            foreach (JObject item in jObjResult["Content"])
            {
                MRevitEquipBase equip = JsonToEquipBase(null, item);
                if (equip != null) result.Add(equip);
            }
            return result;
        }
        /// <summary>
        /// Works like CacheEqEc, but sends the CacheAllData request; which object types come back
        /// depends on that request.
        /// </summary>
        public static List<MRevitEquipBase> CacheAllData(string buildingId)
        {
            List<MRevitEquipBase> result = new List<MRevitEquipBase>();
            string restResult = CommonRequest.CacheAllData(buildingId);
            if (!restResult.IsRequestHasItem()) return result;
            JObject jObjResult = JObject.Parse(restResult);
            foreach (JObject item in jObjResult["Content"])
            {
                MRevitEquipBase equip = JsonToEquipBase(null, item);
                if (equip != null) result.Add(equip);
            }
            return result;
        }
    }
}
