/*
 * Turns Revit elements into cloud model objects and moves floor and building data between the
 * add-in and the cloud service. Element conversion dispatches by category to DalSpace, DalEquip,
 * DalEquipPart and DalBeacon. When that yields nothing, it can fall back to a generic object
 * holding only the element id, name and family preview. Download methods split the requested type
 * prefixes ("Eq", "Ec", "VOBc", "Si") across different queries, while the batch methods collect
 * JSON payloads so that grouped changes go out in one request. BIM id lookups share a static
 * building-wide cache that is reloaded on a miss.
 */
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.DotNetUtils;
using Logger = QUAVADOR.DotNetUtils.Logger;

namespace QUAVADOR.RALVANO.DataArrange
{
    public class DalCommon
    {
        /// <summary>
        /// Building-wide object list shared by every BIM id lookup; it stays null until the first
        /// miss in QueryObjectByBIMID, and each later miss replaces it with the whole list for that
        /// miss's building.
        /// </summary>
        private static List<MRevitEquipBase> m_AllRevitObjects = null;

        #region 属性选取关系属性赋值

        /// <summary>
        /// Categories are tested in a fixed order (space, equipment, equipment part, beacon) and
        /// the first match wins. If the matching converter yields null, or the element fits no
        /// category, the generic object from GetDefaultEquipBase is returned, so the result is null
        /// only for a null element.
        /// </summary>
        public static MRevitEquipBase GetEquipmentQueryId(Element elem)
        {
            if (elem == null) return null;
            MRevitEquipBase revitEquipBase = null;
            if (elem.IsSpace(true))
            {
                revitEquipBase = DalSpace.GetSpaceQueryId(elem);
            }
            else if (elem.IsEquipment())
            {
                revitEquipBase = DalEquip.GetEquipmentnQueryId(elem);
            }
            else if (elem.IsEquipmentPart())
            {
                revitEquipBase = DalEquipPart.GetEquipPartQueryId(elem);
            }
            else if (elem.IsBeacon())
            {
                revitEquipBase = DalBeacon.GetBeaconQueryId(elem);
            }
            return revitEquipBase ?? GetDefaultEquipBase(elem);
        }

        public static MRevitEquipBase GetEquipmentBase(Element elem)
        {
            // The default object doubles as the null-element check. Unlike GetEquipmentQueryId,
            // this queries no cloud info, and a null from the matching converter is returned as is
            // rather than replaced by the default. The default survives only for elements of no
            // known category.
            var equip = GetDefaultEquipBase(elem);
            if (equip == null) return null;
            if (elem.IsSpace(true))
            {
                equip = DalSpace.GetSpace(elem);
            }
            else if (elem.IsBeacon())
            {
                equip = DalBeacon.GetBeacon(elem);
            }
            else
            {
                if (elem.IsEquipment()) equip = DalEquip.GetEquipment(elem);
                else if (elem.IsEquipmentPart()) equip = DalEquipPart.GetEquipPart(elem);
            }
            return equip;
        }
        /// <summary>
        /// 获取族图片
        /// </summary>
        public static MRevitEquipBase GetDefaultEquipBase(Element elem)
        {
            if (elem == null) return null;
            var equip = new MRevitEquipBaseNull();
            // The BimID here is just the Revit element id as text; family-based elements get the
            // family name and a 200x200 preview, others only their element name.
            equip.BimID = elem.Id + "";
            Family family = elem.GetFamily();
            if (family != null)
            {
                equip.Name = family.Name;
                equip.PreviewImage = family.GetPreviewImage(new System.Drawing.Size(200, 200));
            }
            else
            {
                equip.Name = elem.Name;
            }
            return equip;
        }

        #endregion

        #region 所有数据
        /// <summary>
        /// 删除楼层的云端数据
        /// </summary>
        /// <param name="floorId"></param>
        /// <returns></returns>
        public static bool DelFloorCloudData(string floorId)
        {
            // Downloads all four default types for the floor and deletes the objects one by one.
            // An exception stops the loop and returns false, and objects already deleted stay
            // deleted.
            try
            {
                var datas = DownLoadCouldData(floorId, null);
                datas.ForEach(t => t.DelObject());
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// 更新BIMID
        /// </summary>
        /// <param name="id"></param>
        /// <param name="bimid"></param>
        /// <returns></returns>
        public static bool UpdateBimId(string id, string bimid)
        {
            var jobj = new JObject();
            // Only the BIMID info property is sent, wrapped by CommonTool.GetPropertyJArray.
            jobj.Add("BIMID", CommonTool.GetPropertyJArray(bimid));
            return CommonConvert.UpdateInfosSigle(id, jobj);
        }

        /// <summary>
        /// 下载楼层的云端数据
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<MRevitEquipBase> DownLoadCouldData(string floorId, string[] type = null)
        {
            var datas = new List<MRevitEquipBase>();
            // Types "Eq", "Ec" and "VOBc" go to the GoodHand floor query and every other prefix
            // goes to the SubSet query. For example, {"Eq","Si"} sends {"Eq"} to the first and
            // {"Si"} to the second. A query is skipped when its group is empty.
            if (type == null) type = new[] { "Eq", "Ec", "VOBc", "Si" };
            var goodhandTypes = new[] { "Eq", "Ec", "VOBc" };
            var goodhands = type.Where(t => goodhandTypes.Contains(t)).ToArray();
            if (goodhands.Any())
            {
                datas.AddRange(CommonConvert.FloorQuery_GoodHand(floorId, goodhands));
            }
            var subSets = type.Where(t => !goodhandTypes.Contains(t)).ToArray();
            if (subSets.Any())
            {
                datas.AddRange(CommonConvert.FloorQuery_SubSet(floorId, subSets));
            }
            return datas;
        }

        /// <summary>
        /// 下载楼层的云端数据
        /// </summary>
        /// <param name="floor"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static CalcContext DownLoadCouldData(MFloor floor, string[] type = null)
        {
            var floorId = floor.Id;
            // Builds a calc context for the floor and adds every downloaded object to it in
            // download order.
            var context = new CalcContext(floor);
            var datas = DownLoadCouldData(floorId, type);
            datas.ForEach(context.Add);
            return context;
        }

        /// <summary>
        /// 根据BIM楼层信息下载楼层数据
        /// </summary>
        /// <param name="floor"></param>
        /// <returns></returns>
        public static CalcContext DownLoadFloorDataByBIMFloorInfo(MFloor floor)
        {
            var floorId = floor.Id;
            var context = new CalcContext(floor);
            var datas = DownLoadFloorDataByBIMFloorInfo(floorId, null);
            datas.ForEach(context.Add);
            return context;
        }

        /// <summary>
        /// 根据BIM楼层信息下载楼层数据
        /// </summary>
        /// <param name="floorId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<MRevitEquipBase> DownLoadFloorDataByBIMFloorInfo(string floorId, string[] type = null)
        {
            var datas = new List<MRevitEquipBase>();
            if (type == null) type = new[] { "Eq", "Ec", "VOBc", "Si" };
            var jsonStr = CommonRequest.DownLoadFloorDataByBIMFloorInfo(floorId, type);
            // Returns an empty list when the response has no items; otherwise each element of the
            // "Content" array is converted with the floor id attached.
            if (!jsonStr.IsRequestHasItem()) return datas;
            var jobj = JObject.Parse(jsonStr);
            foreach (JObject item in jobj["Content"])
            {
                var revitObj = CommonConvert.JsonToEquipBase(floorId, item);
                datas.Add(revitObj);
            }
            return datas;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="cloudId"></param>
        /// <returns></returns>
        public static bool Delete(string cloudId)
        {
            // The id prefix picks the object kind, e.g. "Si12" is a space and "VOBc7" a beacon.
            // The relation record is deleted first, then the object itself, and the result of the
            // object deletion is returned. Ids with no known prefix return false without any
            // request.
            if (Regex.IsMatch(cloudId, "^Si\\S*"))//空间
            {
                // Space ids go in the second constructor argument of RltEquipInSpace, equipment
                // and part ids in the first.
                var relSpace = new RltEquipInSpace(null, cloudId);
                relSpace.Operator = Logger.DocumentChangedOperator.Delete;
                relSpace.DelObject();
                return JsonConvert.SpaceConvert.DelSpace(cloudId);
            }
            else if (Regex.IsMatch(cloudId, "^Eq\\S*"))//设备
            {
                var relEquip = new RltEquipInSpace(cloudId, null);
                relEquip.Operator = Logger.DocumentChangedOperator.Delete;
                relEquip.DelObject();
                return JsonConvert.EquipmentConvert.DelEquipment(cloudId);
            }
            else if (Regex.IsMatch(cloudId, "^Ec\\S*"))
            {
                var relEquipPart = new RltEquipInSpace(cloudId, null);
                relEquipPart.Operator = Logger.DocumentChangedOperator.Delete;
                relEquipPart.DelObject();
                return JsonConvert.EquipmentPartConvert.DelEquipmentPart(cloudId);
            }
            else if (Regex.IsMatch(cloudId, "^VOBc\\S*"))
            {
                var relBeacon = new RltBeaconinElementSp(cloudId, null);
                relBeacon.Operator = Logger.DocumentChangedOperator.Delete;
                relBeacon.DelObject();
                return JsonConvert.BeaconConvert.Delete(cloudId);
            }
            return false;
        }
        #endregion

        #region 下载或推送数据

        /// <summary>
        /// 获取未维护回填的武器设备
        /// </summary>
        public static List<MRevitEquipBase> GetUndefineFloorEquipBases(string floorId)
        {
            // Resolves the building from the floor, then queries "Eq" and "Ec" objects of that
            // building through the equipment-in-floor graph and relation type.
            var buildingId = DalProjectTree.GetBuildingIdByFloor(floorId);
            return CommonConvert.QueryOutsideObject(null, buildingId, "", RelationConst.EquipinFloorGraphId, RelationConst.EquipinFloorRelationType, -1, new[] { "Eq", "Ec" });
        }

        /// <summary>
        /// 批量更新
        /// 包括任务逻辑判断 
        /// e.g.:工作集释放,关系与点位的删除或添加,
        /// e.g.:评估色彩
        /// </summary>
        /// <param name="datas"></param>
        public static void BatchUpdate(IEnumerable<MRevitEquipBase> datas)
        {
            // Update operations that have a cloud id are collected and sent as one batch request
            // after the loop. Updates without an id are skipped, and every other operator is saved
            // one object at a time through AddorUpdateObject.
            var updateJObjFromDb = new JArray();

            foreach (var revitObj in datas)
            {
                if (revitObj.Operator == Logger.DocumentChangedOperator.Update)
                {
                    if (revitObj.Id.IsNullOrEmpty()) continue;

                    var jobj = CommonConvert.GetUpdateInfosJObject(revitObj.Id, revitObj.GetInfosJObject());
                    updateJObjFromDb.Add(jobj);
                }
                else revitObj.AddorUpdateObject();
            }

            if (updateJObjFromDb.Count > 0) CommonRequest.BatchUpdate(updateJObjFromDb);
        }

        /// <summary>
        /// 批量更新
        /// 包括任务逻辑判断 
        /// e.g.:工作集释放,关系与点位的删除或添加,
        /// e.g.:评估色彩
        /// </summary>
        /// <param name="relations"></param>
        public static void BetchUpdateRelation(IEnumerable<MGraphRelationBase> relations)
        {
            var adds = new JArray();
            var deles = new JArray();
            // The graph id and relation type come from the first relation that has both set and
            // are then used for every later relation, regardless of that relation's own values. If
            // the current graph id lookup returns null or empty, the next usable relation retries
            // it.
            string graphId = null, rleType = null;
            foreach (var rel in relations)
            {
                if (rel.GraphId.IsNullOrEmpty() || rel.RelationType.IsNullOrEmpty()) continue;
                if (graphId.IsNullOrEmpty())
                {
                    graphId = RelationRequest.GetCurrentGraphId(rel.GraphId);
                    rleType = rel.RelationType;
                }
                // Relations missing either endpoint are dropped, as are relations whose operator
                // is neither Add nor Delete.
                if (graphId == null || rel.FromId == null || rel.ToId == null) continue;

                var jobj = new JObject();
                jobj.Add("from_id", rel.FromId);
                jobj.Add("to_id", rel.ToId);
                jobj.Add("graph_id", graphId);
                jobj.Add("rel_type", rleType);

                switch (rel.Operator)
                {
                    case Logger.DocumentChangedOperator.Add:
                        adds.Add(jobj);
                        break;
                    case Logger.DocumentChangedOperator.Delete:
                        deles.Add(jobj);
                        break;
                }
            }
            // Deletions are sent before additions, each group as one request under "criterias".
            if (deles.Any())
            {
                var jobjs = new JObject();
                jobjs.Add("criterias", deles);
                RelationRequest.DeleteRelation(jobjs);
            }
            if (adds.Any())
            {
                var jobjs = new JObject();
                jobjs.Add("criterias", adds);
                RelationRequest.AddRelation(jobjs);
            }
        }

        /// <summary>
        /// 获取某楼层的所有MBI空间/设备数据 ：JsonArray  (偏慢)
        /// </summary>
        /// <param name="floorId"></param>
        /// <returns></returns>
        public static List<JObject> GetRALVANODatas(string floorId, string[] type = null)
        {
            var jobjs = new List<JObject>();
            // Spaces come from the floor space request. "Si" is then removed from the local list,
            // so the second request runs only when some other type was asked for. Results are the
            // raw "Content" items, not converted objects.
            if (type == null) type = new[] { "Eq", "Ec", "VOBc", "Si" };
            var types = type.ToList();
            //1.空间
            var spaceString = "Si";
            if (types.Contains(spaceString))
            {
                var spaceJsonStr = SpaceRequest.GetFloorSpaceInfos(floorId);
                if (spaceJsonStr.IsRequestHasItem())
                {
                    var spaceJobj = JObject.Parse(spaceJsonStr);
                    foreach (JObject item in spaceJobj["Content"])
                    {
                        jobjs.Add(item);
                    }
                }
                types.Remove(spaceString);
            }

            //2.设备,设备构件,信标
            if (types.Any())
            {
                var equipJsonStr = CommonRequest.FloorQuery_GoodHand(floorId, type);
                if (equipJsonStr.IsRequestHasItem())
                {
                    var spaceJobj = JObject.Parse(equipJsonStr);
                    foreach (JObject item in spaceJobj["Content"])
                    {
                        jobjs.Add(item);
                    }
                }
            }
            return jobjs;
        }

        /// <summary>
        /// 获取某楼层的某设备
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static JObject GetRALVANOData(string id)
        {
            // Returns the first "Content" item, or null when the response has no items or when the
            // request or parsing throws.
            try
            {
                var jsonStr = CommonRequest.QueryObjectById(id);
                if (!jsonStr.IsRequestHasItem())
                {
                    return null;
                }
                return (JObject)JObject.Parse(jsonStr)["Content"][0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 根据MBI的bimid获取云端对象的ID
        /// </summary>
        /// <param name="bimId"></param>
        /// <returns></returns>
        public static MRevitEquipBase QueryObjectByBIMID(string bimId)
        {
            MRevitEquipBase revitObj = null;
            // The cache is searched first. On a miss, the floor id is derived from the BIM id, the
            // whole building's data is reloaded into m_AllRevitObjects and searched again. If no
            // floor id can be derived, null is returned and the cache is left unchanged.
            if (m_AllRevitObjects != null) revitObj = m_AllRevitObjects?.FirstOrDefault(t => t.BimID == bimId);
            if (revitObj == null)
            {
                var floorId = StringExtend.GetFloorId(bimId);
                if (floorId.IsNullOrEmpty()) return revitObj;
                var buildingId = DalProjectTree.GetBuildingIdByFloor(floorId);
                m_AllRevitObjects = CommonConvert.CacheAllData(buildingId);
                revitObj = m_AllRevitObjects.FirstOrDefault(t => t.BimID == bimId);
            }
            return revitObj;
        }

        /// <summary>
        /// 获取建筑下的所有空间点位和信标及设备及设备构件
        /// 并且去除重复的武器设备待确认数据
        /// </summary>
        /// <param name="buildingId"></param>
        /// <returns></returns>
        public static List<MRevitEquipBase> GetAllDutys(string buildingId)
        {
            // Returns a freshly built building list from CommonConvert without touching
            // m_AllRevitObjects.
            return CommonConvert.CacheAllData(buildingId);
        }

        /// <summary>
        /// 通过专业与武器设备id获取某一对象
        /// </summary>
        /// <param name="bimId"></param>
        /// <returns></returns>
        public static string QueryDutyIdByBIMID(string bimId)
        {
            var mDuty = QueryObjectByBIMID(bimId);
            // Null when neither the cached nor the reloaded list holds an object with this BIM id.
            return mDuty?.Id;
        }
        #endregion

        public static MRevitEquipBase QueryObjectById(string id)
        {
            return CommonConvert.QueryObjectById(id);
        }
    }
}
