/*
 * Rebuilds the equipment-in-floor relations in the cloud relation graph, either for every floor
 * that has a file or for the floor of the active document. For each floor the cloud data is
 * downloaded into a CalcContext. Every equipment and equipment-part record in that context is then
 * linked to the floor's id in one AddRelation request.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using System;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;

using DocExtend = QUAVADOR.RALVANO.Tools.DocExtend;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.ToolsData
{
    /// <summary>
    /// 重新计算所有<see cref="MEquipmentPart"/>与<see cref="MFloor"/>的关联关系，并保存
    /// </summary>
    public class UpdateRelationEquipinFloor
    {

        /// <summary>
        /// 计算所有<see cref="MEquipmentPart"/>与<see cref="MFloor"/>的关联关系
        /// </summary>
        public static void OperateAll()
        {
            var hasFileFloors = DalUploadFloor.GetHasFileFloors();
            foreach (var uploadFloor in hasFileFloors)
            {
                // Errors are caught inside Operate, so a failing floor is reported and the loop
                // moves on to the next one.
                Operate(uploadFloor.MFloor);

            }
        }

        public static void OperateCurFloor()
        {
            var curRColl = DocExtend.GetCurMFloor(ExternalDataWrapper.Current.Doc);
            // Nothing happens when the active document maps to no floor.
            if (curRColl != null) Operate(curRColl);

        }

        /// <summary>
        /// 创建设备构件在楼层的关系
        /// </summary>
        /// <param name="floor"></param>
        private static void Operate(MFloor floor)
        {
            try
            {
                CalcContext context = DalCommon.DownLoadFloorDataByBIMFloorInfo(floor);
                RebuildCloudData(context);
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }


        }


        /// <summary>
        /// 构建云端数据
        /// </summary>
        /// <param name="baseContext"></param>
        private static void RebuildCloudData(CalcContext baseContext)
        {
            var rdoc = baseContext.RevitDoc;
            var floorId = baseContext.FloorId;

            JObject rooJson = new JObject();
            JArray requestData = new JArray();
            var graphIdTag = RelationConst.EquipinFloorGraphId;
            var relyTypeTag = RelationConst.EquipinFloorRelationType;
            var graphId = RelationRequest.GetCurrentGraphId(graphIdTag);
            // No request is sent when there is no current graph id for the equipment-in-floor tag,
            // or when the floor has neither equipment nor parts.
            if (graphId == null) return;
            if (baseContext.MEquipments.Count == 0 && baseContext.MEquipmentParts.Count == 0) return;
            foreach (var equip in baseContext.MEquipments)
            {
                // The cloud record's Id, not its BimID, becomes from_id, and the context's floor
                // id becomes to_id.
                var equipCloudId = equip.Id;
                JObject partJson = new JObject();
                partJson.Add("from_id", equipCloudId);
                partJson.Add("to_id", floorId);
                partJson.Add("graph_id", graphId);
                partJson.Add("rel_type", relyTypeTag);
                requestData.Add(partJson);
            }

            foreach (var equipMeng in baseContext.MEquipmentParts)
            {
                var equipCloudId = equipMeng.Id;
                JObject partJson = new JObject();
                partJson.Add("from_id", equipCloudId);
                partJson.Add("to_id", floorId);
                partJson.Add("graph_id", graphId);
                partJson.Add("rel_type", relyTypeTag);
                requestData.Add(partJson);
            }
            // All relations for the floor travel in one request under criterias; for example, two
            // equipments and one part give three entries.
            rooJson.Add("criterias", requestData);
            RelationRequest.AddRelation(rooJson);

        }

    }
}
