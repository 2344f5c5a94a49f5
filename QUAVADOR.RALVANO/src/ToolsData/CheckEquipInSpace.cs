/*
 * Finds equipment and equipment parts that sit in no Revit space and reports them in Excel, and
 * separately re-links equipment to spaces in cloud data. Export walks every floor that has a file.
 * For each floor it opens the floor's document through a CalcContext, collects the unplaced
 * equipment into that context and closes the document. It then writes one Excel sheet across all
 * contexts. The unplaced records are rewritten so that EquipClassCode holds the family name and
 * BimID holds the Revit element id, which are the two fields the Excel writer reads back.
 * ReuploadEquipInElementSp works from the active document instead and sends its space relations as
 * one batch update.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Microsoft.Win32;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using NPOI.HSSF.UserModel;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.DotNetUtils.Serializer;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.Upload;
using DocExtend = QUAVADOR.RALVANO.Tools.DocExtend;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.ToolsData
{
    public class CheckEquipInSpace
    {
        public static void Export()
        {
            // All contexts are gathered before anything is written, so the save dialog appears
            // once, after every floor document has been opened and closed.
            var hasFileFloors = DalUploadFloor.GetHasFileFloors();
            var calcs = new List<CalcContext>();
            foreach (var uploadFloor in hasFileFloors)
            {
                // A floor whose calculation throws still yields a context, holding whatever
                // equipment was collected before the error.
                var calc = GetEquipNotInSpaceCalcContext(uploadFloor.MFloor);
                calcs.Add(calc);
            }

            ExportToExcel(calcs);

        }

        /// <summary>
        /// 复查设备在space内
        /// </summary>
        public static void ReuploadEquipInElementSp()
        {
            // The active document's file name is used as the floor id to find the floor, whose
            // cloud data is then downloaded into a CalcContext.
            var doc = ExternalDataWrapper.Current.Doc;
            var fileName = doc.PathName.GetFileName();
            var floor = DalProjectTree.GetFloorByFloorId(fileName);
            var calcContext = DalCommon.DownLoadCouldData(floor);

            // The context opens its own floor document; the elements and spaces below come from
            // that document, not from the active one.
            calcContext.OpenDocument();
            var rdoc = calcContext.RevitDoc;
            var ispaces = calcContext.MSpaces;
            // Invalid spaces are dropped so that GetReferenceSpace only matches against spaces
            // that still exist in the opened document.
            var spaces = rdoc.GetSpaces().Where(t => t.IsValidObject).ToList();
            foreach (var equipment in calcContext.MEquipments)
            {
                var equipBimId = equipment.BimID;
                // Each equipment's stored BimID is turned back into a Revit element id; equipment
                // whose element, containing space or matching cloud space cannot be found is
                // skipped and gets no relation.
                var element = rdoc.GetElement(equipBimId.GetBIMID());
                if (element == null) continue;
                var space = element.GetReferenceSpace(spaces);
                if (space == null) continue;
                var spaceBimid = space.GetCloudBIMId();
                // The Revit space is matched to a cloud space by comparing its cloud BIM id with
                // the cloud record's BimID; the first match wins.
                var ispace = ispaces.FirstOrDefault(t => spaceBimid == t.BimID);
                if (ispace == null) continue;
                // Relations are marked as updates and collected in UnGroupDatas, then sent
                // together in one call after the loop.
                var relation = new RltEquipInSpace(ispace, equipment) { Operator = DotNetUtils.Logger.DocumentChangedOperator.Update };
                calcContext.UnGroupDatas.Add(relation);
            }

            DalCommon.BetchUpdateRelation(calcContext.UnGroupDatas);

        }

        /// <summary>
        /// 获取未在空间内的设备
        /// </summary>
        /// <param name="floor"></param>
        private static CalcContext GetEquipNotInSpaceCalcContext(MFloor floor)
        {
            // The document is opened here and closed in finally, so it is released whether the
            // calculation succeeds or throws; errors are shown to the user instead of being
            // rethrown.
            var context = new CalcContext(floor);
            context.OpenDocument();
            try
            {
                CalcEquipPartRlt(context);
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
            finally
            {
                context.RevitDoc.CloseDoc();
            }

            return context;
        }



        /// <summary>
        /// 构建设备构件在空间关系
        /// </summary>
        /// <param name="context"></param>
        private static void CalcEquipPartRlt(CalcContext context)
        {
            var ralvanoElements = context.RevitDoc.GetRalvanoElements();
            // Spaces are read once and reused for every element's containment test.
            var spaces = context.RevitDoc.GetSpaces();
            foreach (var element in ralvanoElements)
            {
                // When equipment has no cloud record, continue moves to the next element, so the
                // part check below is not reached for that element.
                if (element.IsEquipment())
                {
                    //建立设备关系
                    var equip = DalEquip.GetEquipment(element);
                    if (equip == null)
                    {
                        continue;
                    }
                    // Only equipment with no containing space is kept; its EquipClassCode and
                    // BimID are overwritten with the family name and Revit element id so the
                    // report can show them.
                    var space = element.GetReferenceSpace(spaces);
                    if (space == null)
                    {
                        //设备不在房间内，找不到父房间
                        var familyName = element.GetFamilyName();
                        var revitId = element.Id.ToString();
                        equip.EquipClassCode = familyName;
                        equip.BimID = revitId;
                        context.MEquipments.Add(equip);
                    }
                }
                if (element.IsEquipmentPart())
                {
                    //建立设备关系
                    var equipMent = DalEquipPart.GetEquipPart(element);
                    if (equipMent == null)
                    {
                        continue;
                    }
                    context.MEquipmentParts.Add(equipMent);
                    // For a part outside every space, EquipClassCode and BimID are overwritten
                    // with the family name and Revit element id, as for equipment.
                    var space = element.GetReferenceSpace(spaces);
                    if (space == null)
                    {
                        //设备不在房间内，找不到父房间
                        var familyName = element.GetFamilyName();
                        var revitId = element.Id.ToString();
                        equipMent.EquipClassCode = familyName;
                        equipMent.BimID = revitId;
                        context.MEquipmentParts.Add(equipMent);
                    }
                }
            }
        }

        /// <summary>
        /// 将未在房间内的设备导出到Excel
        /// </summary>
        /// <param name="contexts"></param>

        public static void ExportToExcel(List<CalcContext> contexts)
        {
            var save = new SaveFileDialog();
            save.Filter = "Excel(*.xlsx)|*.xlsx";
            // ShowDialog returns a nullable bool, so comparing with true treats both cancel and a
            // null result as no choice, and nothing is written.
            if (save.ShowDialog() != true) return;
            ExportToExcel(contexts, save.FileName, save.FilterIndex);
        }

        /// <summary>
        /// 导出到Excel
        /// </summary>
        /// <param name="contexts"></param>
        /// <param name="filterIndex"></param>
        /// <param name="fileName"></param>
        private static void ExportToExcel(List<CalcContext> contexts, string fileName, int filterIndex = 0)
        {
            try
            {
                IWorkbook workbook = new XSSFWorkbook();
                // Row 0 holds the four headers: floor name, floor location, family name and
                // equipment id.
                var sheet = workbook.CreateSheet("Summary");
                int rowIndex = 0;
                IRow row = sheet.CreateRow(rowIndex++);
                var cell1 = row.CreateCell(0);
                cell1.SetCellType(CellType.String);
                cell1.SetCellValue("楼层名称");
                var cell2 = row.CreateCell(1);
                cell2.SetCellType(CellType.String);
                cell2.SetCellValue("楼层所在位置");
                var cell3 = row.CreateCell(2);
                cell3.SetCellType(CellType.String);
                cell3.SetCellValue("族名称");
                var cell4 = row.CreateCell(3);
                cell4.SetCellType(CellType.String);
                cell4.SetCellValue("设备id");
                // index counts data rows across all contexts, so rows continue from floor to
                // floor, starting at 1 directly under the header.
                int index = 0;
                foreach (CalcContext context in contexts)
                {
                    string floorName = context.MFloor.ToString();
                    string floorPath = context.MFloor.FullPath;

                    // Only MEquipments is written; each row's family name and id come from the
                    // EquipClassCode and BimID values set during the space check.
                    foreach (var item in context.MEquipments)
                    {
                        string familyName = item.EquipClassCode;
                        string deviceId = item.BimID;
                        index++;
                        row = sheet.CreateRow(index);
                        var dataCell = row.CreateCell(0, CellType.String);
                        dataCell.SetCellValue(floorName);
                        dataCell = row.CreateCell(1, CellType.String);
                        dataCell.SetCellValue(floorPath);
                        dataCell = row.CreateCell(2, CellType.String);
                        dataCell.SetCellValue(familyName);
                        dataCell = row.CreateCell(3, CellType.String);
                        dataCell.SetCellValue(deviceId);
                    }
                }
                // The workbook is serialized to memory first and then copied to the file;
                // FileMode.Create replaces any existing file at that path.
                var stream = new MemoryStream();
                workbook.Write(stream);
                workbook = null;

                using (var fileStream = new System.IO.FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    var buffer = stream.ToArray();
                    fileStream.Write(buffer, 0, buffer.Length);
                    fileStream.Flush();
                }
                stream.Close();
                stream.Dispose();
            }
            catch (Exception ex)
            {
                // Failures while building or saving are shown to the user and do not reach the
                // caller.
                MessageShowBase.Show(ex);
            }
        }
    }
}
