/*
 * Converts Revit equipment elements into MEquipment objects and sends batches of equipment changes
 * to the cloud. GetEquipmentnQueryId builds the object with GetEquipment and then fills in its
 * cloud info through EquipmentConvert. BatchUpdate sorts changed objects by operator into add,
 * delete and update arrays, and sends each non-empty array as one request after the loop.
 */
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.Models;
using QUAVADOR.RevitUtils.Extends;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Logger = QUAVADOR.DotNetUtils.Logger;

namespace QUAVADOR.RALVANO.DataArrange
{
    public class DalEquip
    {
        /// <summary>
        /// 种id查询
        /// </summary>
        public static MEquipment GetEquipmentnQueryId(Element elem)
        {
            // Null when the element is not equipment or its family code has no known family; cloud
            // info is queried only for a converted object.
            var equipment = GetEquipment(elem);
            if (equipment == null) return null;
            EquipmentConvert.QueryEquipInfo(equipment);
            return equipment;
        }

        /// <summary>
        /// 判断是否是设备，并转换为武器设备
        /// </summary>
        /// <returns></returns>
        public static MEquipment GetEquipment(Element elem)
        {
            if (!elem.IsEquipment()) return null;

            // The family code must map to a family model; otherwise the element is not converted
            // even though it counts as equipment.
            var equipClassCode = elem.GetFamilyCode();
            var familyModel = CommonTool.GetEquipFamily(equipClassCode);
            if (familyModel == null) return null;
            // The owner is the file name taken from the document path, and the BIM id is the
            // element's cloud BIM id.
            var fileOwnner = elem.Document.PathName.GetFileName();//文件所有者
            var bimid = elem.GetCloudBIMId();
            var eque = new MEquipment(fileOwnner, bimid);
            eque.EquipClassCode = equipClassCode;
            eque.Family = familyModel;
            eque.PreviewImage = elem.GetFamilyImage();
            eque.ReadRevitParamter(elem, false);
            return eque;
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
            var addJobjs = new Newtonsoft.Json.Linq.JArray();
            var delJobjs = new Newtonsoft.Json.Linq.JArray();
            var updateJobjs = new Newtonsoft.Json.Linq.JArray();
            foreach (var revitObj in datas)
            {
                switch (revitObj.Operator)
                {
                    case Logger.DocumentChangedOperator.Add:
                        // Add payloads carry the floor, the building resolved from that floor, the
                        // equipment category code and the infos object.
                        var jobj = new Newtonsoft.Json.Linq.JObject();
                        jobj.Add("floor_id", revitObj.FloorId);
                        jobj.Add("building_id", DalProjectTree.GetBuildingIdByFloor(revitObj.FloorId));
                        jobj.Add("equipment_category", revitObj.EquipClassCode);
                        jobj.Add("infos", revitObj.GetInfosJObject());
                        addJobjs.Add(jobj);
                        break;
                    case Logger.DocumentChangedOperator.Delete:
                        var jobjd = new Newtonsoft.Json.Linq.JObject();
                        jobjd.Add("id", revitObj.Id);
                        delJobjs.Add(jobjd);
                        break;
                    case Logger.DocumentChangedOperator.Update:
                        var updateJobj = CommonConvert.GetUpdateInfosJObject(revitObj.Id, revitObj.GetInfosJObject());
                        updateJobjs.Add(updateJobj);
                        break;
                    // The enum's default value is ignored; any operator not listed above is saved
                    // on its own through AddorUpdateObject instead of being batched.
                    case default(Logger.DocumentChangedOperator):
                        break;
                    default:
                        revitObj.AddorUpdateObject();
                        break;
                }
            }
            // Adds, deletes and updates are sent in that order, each only when its array is
            // non-empty.
            if (addJobjs.Count > 0) EquipmentRequest.BatchAdd(addJobjs);
            if (delJobjs.Count > 0) EquipmentRequest.BatchDel(delJobjs);
            if (updateJobjs.Count > 0) CommonRequest.BatchUpdate(updateJobjs);
        }
    }
}
