/*
 * Recomputes which space each equipment and part of a floor lies in, and replaces those links in
 * the cloud relation graph. OperateAll and OperateCurFloor choose the floors and call Operate,
 * which downloads the floor data and runs RebuildCloudData, showing any error to the user.
 * RebuildCloudData opens the floor's Revit document and asks GetMSpace for each item's space. It
 * then builds one batch of delete criteria and one batch of add criteria, sends the delete before
 * the add, and always closes the document. GetMSpace creates and registers a space object when the
 * Revit space is not yet among the floor's known spaces.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Others;
using Logger = QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.RALVANO.Calc;
using System.Linq;
using QUAVADOR.RALVANO.DataArrange;

namespace QUAVADOR.RALVANO.ToolsData
{
    /// <summary>
    /// 更新设备空间关系
    /// </summary>
    public class UpdateRelationEquipinSpace
    {
        public static void OperateAll()
        {
            // Each floor is handled on its own: an error while rebuilding one floor is shown by
            // Operate, and the loop continues with the next floor.
            var floors = DalUploadFloor.GetHasFileFloors();
            foreach (var floor in floors)
            {
                Operate(floor.MFloor);
            }
        }

        public static void OperateCurFloor()
        {
            var floor = ExternalDataWrapper.Current.Doc.GetCurMFloor();
            if (floor != null) Operate(floor);
        }

        private static void Operate(MFloor floor)
        {
            // The download runs outside the try, so a failure there is not caught or shown by this
            // method.
            var newContext = DalCommon.DownLoadFloorDataByBIMFloorInfo(floor);
            try
            {
                RebuildCloudData(newContext);
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
            finally
            {
            }
        }

        private static void RebuildCloudData(CalcContext baseContext)
        {
            //上传设备的空间关系
            baseContext.OpenDocument();
            // OpenDocument must run before RevitDoc is read; the finally below closes the document
            // even on the early returns.
            var doc = baseContext.RevitDoc;

            try
            {
                JObject currentRelation = new JObject();
                JArray criterias = new JArray();
                JArray delete = new JArray();
                //设备空间关系图ID
                string equipInSpaceGraphId = RelationConst.EquipInSpaceGraphId;
                //设备空间关系图RelationType
                string equipInSpaceGraphRelationType = RelationConst.EquipInSpaceGraphRelationType;
                //当前图ID
                string graphId = RelationRequest.GetCurrentGraphId(equipInSpaceGraphId);
                // A missing graph id, or a floor with no equipments and no parts, ends the run
                // without sending any request.
                if (graphId == null) return;
                if (baseContext.MEquipments.Count == 0 && baseContext.MEquipmentParts.Count == 0) return;
                foreach (var equip in baseContext.MEquipments)
                {
                    string fromid = equip.Id;
                    string toid = GetMSpace(doc, equip.BimID, baseContext.MSpaces.ToList());
                    // A link is added only when a space was found, but a delete criterion is
                    // written for every item. An item with no space therefore ends up with its old
                    // links removed and no new one.
                    if (toid.IsNotNullEmpty())
                    {
                        JObject criteria = new JObject();
                        criteria.Add("from_id", fromid);
                        criteria.Add("to_id", toid);
                        criteria.Add("graph_id", graphId);
                        criteria.Add("rel_type", equipInSpaceGraphRelationType);
                        criterias.Add(criteria);
                    }
                    JObject criteriad = new JObject();
                    criteriad.Add("from_id", fromid);
                    criteriad.Add("graph_id", graphId);
                    delete.Add(criteriad);
                }
                foreach (var equip in baseContext.MEquipmentParts)
                {
                    string fromid = equip.Id;
                    // Parts follow the same steps as equipments and go into the same two batches.
                    string toid = GetMSpace(doc, equip.BimID, baseContext.MSpaces.ToList());
                    if (toid.IsNotNullEmpty())
                    {
                        JObject criteria = new JObject();
                        criteria.Add("from_id", fromid);
                        criteria.Add("to_id", toid);
                        criteria.Add("graph_id", graphId);
                        criteria.Add("rel_type", equipInSpaceGraphRelationType);
                        criterias.Add(criteria);
                    }
                    JObject criteriad = new JObject();
                    criteriad.Add("from_id", fromid);
                    criteriad.Add("graph_id", graphId);
                    delete.Add(criteriad);
                }
                JObject deleteRelation = new JObject();
                deleteRelation.Add("criterias", delete);
                // Deleting by from_id and graph_id clears every existing link of these items in
                // this graph before the new set is added.
                RelationRequest.DeleteRelation(deleteRelation);
                currentRelation.Add("criterias", criterias);
                RelationRequest.AddRelation(currentRelation);
            }
            catch (Exception e)
            {
                // Errors here are written to the console and passed on to the caller, which shows
                // them. If the delete succeeds and the add fails, the devices are left without links.
                Console.WriteLine(e);
                throw;
            }
            finally
            {
                baseContext.CloseDocument();
            }
        }

        //获取设备所在空间
        private static string GetMSpace(Document doc, string bimid, List<MISpace> spaces)
        {
            string spaceid = null;
            // The stored BIM id is turned into an element id of the open document; an item not
            // found there gets no space.
            var el = doc.GetElement(bimid.GetBIMID());
            if (el == null) return null;
            // GetReferenceSpace gives the Revit space associated with the element; if there is
            // none, the item gets no link.
            Space reference_space = el.GetReferenceSpace();
            if (reference_space == null) return null;
            spaceid = reference_space.GetCloudBIMId();
            // Known floor spaces are matched by cloud BIM id, and the first match is used.
            var obj = spaces.FirstOrDefault(t => t.BimID == spaceid);
            if (obj == null)
            {
                // A space missing from the downloaded list is built from the Revit space, marked
                // as added and registered through AddObject, so that its Id can serve as the link
                // target.
                obj = DalSpace.GetSpace(reference_space);
                obj.Operator = Logger.DocumentChangedOperator.ADDED;
                obj.AddObject();
            }
            return obj?.Id;
        }
    }
}
