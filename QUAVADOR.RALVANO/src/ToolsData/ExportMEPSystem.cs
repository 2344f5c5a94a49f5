/*
 * Lists the MEP systems of floor models and exports them to .xlsx. Operate opens one floor's model
 * file, records each system's name, type name and a duct or pipe label into an ExportItemGroup,
 * and closes the model again if it was not open before. OperateAll collects a group for every
 * floor from DalProjectTree.GetAllFloors(false), while OperateCurFloor uses only the active
 * document's floor. ExportToExcel asks for a path and writes one sheet per group. ExportToExcel2
 * builds a single summary sheet of equipment counts from CalcContext objects.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QUAVADOR.RALVANO.ToolsData
{
    public class ExportMEPSystem
    {
        public static void OperateAll()
        {
            // Every floor's model is opened in turn, and all groups are gathered before the single
            // save dialog appears.
            var floors = DalProjectTree.GetAllFloors(false);
            var result = new List<ExportItemGroup>();
            foreach (var floor in floors)
            {
                result.Add(Operate(floor));
            }
            ExportToExcel(result);
        }

        public static void OperateCurFloor()
        {
            var floor = ExternalDataWrapper.Current.Doc.GetCurMFloor();
            // Without a current floor, no file is opened and no dialog is shown.
            if (floor is null) return;
            var r = Operate(floor);
            ExportToExcel(new List<ExportItemGroup>() { r });
        }

        /// <summary>
        /// Opens the floor's model file by path and lists every MEP system in it. A system that is
        /// a MechanicalSystem is labelled as duct; every other MEP system is labelled as pipe.
        /// A model that was not open before is closed again.
        /// </summary>
        private static ExportItemGroup Operate(MFloor floor)
        {
            var fileName = floor.FullPath;
            // The open check runs before OpenDocumentFile, so only a document this call opened is
            // closed afterwards. The check compares PathName with the floor's FullPath exactly.
            var hasOpened = ExternalDataWrapper.Current.App.Documents.ToList<Document>().Any(d => d.PathName == fileName);
            var doc = ExternalDataWrapper.Current.UiApp.Application.OpenDocumentFile(fileName);
            var r = new ExportItemGroup($"{floor}", DalProjectTree.GetBuildingFloorName(floor.Id));
            var devices = doc.GetElements<MEPSystem>();
            foreach (var element in devices)
            {
                var systemName = element.Name;
                // The system type name is read from the element named by the system's type id.
                var systemTypeName = doc.GetElement(element.GetTypeId()).Name;
                var type = element is MechanicalSystem ? "风管" : "水管";
                r.Items.Add(new ExportItem() { SystemName = systemName, SystemType = systemTypeName, Type = type });
            }
            if (!hasOpened)
            {
                doc.CloseDoc();
            }
            return r;
        }
        /// <summary>
        /// Holds one floor's systems: FloorName is filled in every data row, and BuildingFloorName
        /// becomes the sheet name.
        /// </summary>
        private class ExportItemGroup
        {
            public ExportItemGroup(string floorName, string buildingFloorName)
            {
                FloorName = floorName;
                BuildingFloorName = buildingFloorName;
                Items = new List<ExportItem>();
            }
            public List<ExportItem> Items { get; set; }
            public string BuildingFloorName { get; set; }
            public string FloorName { get; set; }
        }
        private class ExportItem
        {
            public string SystemName { get; set; }
            public string SystemType { get; set; }
            public string Type { get; set; }
        }
        private static void ExportToExcel(List<ExportItemGroup> contexts)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = "Excel(*.xlsx)|*.xlsx";
            // The suggested file name is the current project followed by a fixed suffix; the user
            // can still change it.
            dialog.FileName = $"{RALVANOControl.ProjectCur}系统汇总表";
            var result = dialog.ShowDialog();
            if (result != true) return;
            ExportToExcel(contexts, dialog.FileName, dialog.FilterIndex);
        }
        private static void ExportToExcel(List<ExportItemGroup> contexts, string fileName, int filterIndex = 0)
        {
            try
            {

                IWorkbook book = new XSSFWorkbook();
                foreach (var context in contexts)
                {
                    // index restarts for each sheet, so every sheet has headers on row 0 and data
                    // from row 1.
                    int index = 0;
                    // Each group gets a sheet named by its BuildingFloorName; if NPOI rejects a
                    // name, the catch below shows the error and no file is written.
                    var sheet = book.CreateSheet(context.BuildingFloorName);
                    var row = sheet.CreateRow(0);
                    var cell = row.CreateCell(0);
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue("楼层名称");
                    var cell2 = row.CreateCell(1);
                    cell2.SetCellType(CellType.String);
                    cell2.SetCellValue("类型");
                    var cell3 = row.CreateCell(2);
                    cell3.SetCellType(CellType.String);
                    cell3.SetCellValue("系统名称");
                    var cell4 = row.CreateCell(3);
                    cell4.SetCellType(CellType.String);
                    cell4.SetCellValue("系统类型名称");
                    foreach (var item in context.Items)
                    {
                        var type = item.Type;
                        var systemName = item.SystemName;
                        var systemType = item.SystemType;
                        // index is raised before the row is created, so the first system lands on
                        // row 1, below the headers.
                        index++;
                        row = sheet.CreateRow(index);
                        var cell_ = row.CreateCell(0, CellType.String);
                        cell_.SetCellValue(context.FloorName);
                        cell_ = row.CreateCell(1, CellType.String);
                        cell_.SetCellValue(type);
                        cell_ = row.CreateCell(2, CellType.String);
                        cell_.SetCellValue(systemName);
                        cell_ = row.CreateCell(3, CellType.String);
                        cell_.SetCellValue(systemType);
                    }
                }
                // The workbook is buffered in memory and then written to the chosen path,
                // replacing any existing file there.
                MemoryStream ms = new MemoryStream();
                book.Write(ms);
                book = null;
                using (System.IO.FileStream fs = new System.IO.FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    byte[] data = ms.ToArray();
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                }
                ms.Close();
                ms.Dispose();
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }
        /// <summary>
        /// Writes one summary sheet with one row per context, counting that context's equipment
        /// whose EquipClassCode matches one of the listed types.
        /// </summary>
        private static void ExportToExcel2(List<CalcContext> contexts, string fileName, int filterIndex = 0)
        {
            try
            {
                IWorkbook book = new XSSFWorkbook();
                var sheet = book.CreateSheet("Summary");
                var row = sheet.CreateRow(0);
                var cell = row.CreateCell(0);
                cell.SetCellType(CellType.String);
                cell.SetCellValue("楼层名称");
                var cell2 = row.CreateCell(1);
                cell2.SetCellType(CellType.String);
                cell2.SetCellValue("类型");
                var cell3 = row.CreateCell(2);
                cell3.SetCellType(CellType.String);
                cell3.SetCellValue("总数");
                var types = new List<string>
                {
                    "FASE-光电感烟探测器",
                    "FASE-智能感温探测器",
                    "FSCP-消火栓起泵按钮"
                };
                // Each match key is the first four characters of a listed type string: "FASE",
                // "FASE" and "FSCP". An EquipClassCode must equal one of these exactly to be
                // counted.
                var typePres = types.Select(tt => tt.Substring(0, 4)).ToList();
                // index is shared across all contexts, so the rows continue one after another
                // below the header instead of restarting for each floor.
                var index = 0;
                foreach (var context in contexts)
                {
                    var floorName = $"{context.MFloor}";
                    // The lambda captures index and row from the enclosing method, so each call
                    // advances the shared counter and writes the next row.
                    Action<int> addRow = count =>
                    {
                        index++;
                        row = sheet.CreateRow(index);
                        var c = row.CreateCell(0, CellType.String);
                        c.SetCellValue(floorName);
                        c = row.CreateCell(1, CellType.String);
                        // The type column holds all three listed names joined by commas on every
                        // row, not the type of any one item.
                        c.SetCellValue(string.Join(",", types));
                        c = row.CreateCell(2, CellType.String);
                        c.SetCellValue(count);
                    };
                    // Example: a context holding two equipment items with code "FASE" and one with
                    // "FSCP" gets a row with count 3.
                    addRow(context.MEquipments.Where(t => typePres.Contains(t.EquipClassCode)).Count());
                }

                MemoryStream ms = new MemoryStream();
                book.Write(ms);
                book = null;
                using (System.IO.FileStream fs = new System.IO.FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    byte[] data = ms.ToArray();
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                }
                ms.Close();
                ms.Dispose();
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }

    }
}
