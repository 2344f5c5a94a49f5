/*
 * Builds an .xlsx workbook listing the equipment, parts, beacons and spaces of one or more floors,
 * and writes it to a file the user picks. OperateAll gathers one downloaded CalcContext for each
 * floor that has a file, and OperateCurFloor gathers one for the current Revit floor. Both hand
 * the list to the public ExportToExcel, which asks for a path and then calls the private overload
 * that fills one sheet per context. ExportToExcel2 instead writes a single summary sheet, with one
 * row per floor counting equipment whose class code matches a fixed set of prefixes. Exceptions
 * during writing are caught and shown to the user rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aliyun.OSS;
using Autodesk.Revit.DB;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.ToolsData
{
    /// <summary>
    /// 导出所专业智能感温探测器 智能光电感烟探测器 消火栓启泵按钮Excel
    /// </summary>
    public class ExportAllDuty
    {
        /// <summary>
        /// 逐一打开所以已经下载楼层
        /// </summary>
        public static void OperateAll()
        {
            // Contexts are collected in the order the floors are returned, and that order becomes
            // the sheet order in the workbook; if no floor has a file, the save dialog is still
            // shown with an empty list.
            var floors = DalUploadFloor.GetHasFileFloors();
            var contexts = new List<CalcContext>();
            foreach (var floor in floors)
            {
                contexts.Add(Operate(floor.MFloor));
            }
            ExportToExcel(contexts);
        }

        /// <summary>
        /// 打开当前楼层
        /// </summary>
        public static void OperateCurFloor()
        {
            // 获取当前楼层有效数据
            var floor = ExternalDataWrapper.Current.Doc.GetCurMFloor();
            // With no current floor, nothing is downloaded and no dialog appears.
            if (floor == null) return;
            var newContext = Operate(floor);
            ExportToExcel(new List<CalcContext>() { newContext });
        }

        private static CalcContext Operate(MFloor floor)
        {
            // Downloads the floor's data into a new CalcContext; its FloorId, MFloor and equipment
            // lists are what the export reads.
            var newContext = DalCommon.DownLoadFloorDataByBIMFloorInfo(floor);
            return newContext;
        }

        public static void ExportToExcel(List<CalcContext> contexts)
        {
            var sfd = new Microsoft.Win32.SaveFileDialog() { Filter = "Excel(*.xlsx)|*.xlsx" };
            // The suggested name is the current project followed by a fixed suffix; the filter
            // limits the choice to .xlsx, matching the XSSF format the writer produces.
            sfd.FileName = $"{RALVANOControl.ProjectCur}岗位汇总表";
            var r = sfd.ShowDialog();
            // ShowDialog returns a nullable bool: null or false (cancelled or closed) stops the
            // export before any file is touched.
            if (!(r.HasValue && r.Value)) return;
            ExportToExcel(contexts, sfd.FileName, sfd.FilterIndex);
        }

        private static void ExportToExcel(List<CalcContext> contexts, string fileName, int filterIndex = 0)
        {
            try
            {
                IWorkbook workbook = new XSSFWorkbook();
                foreach (var context in contexts)
                {
                    // The row counter is reset for each sheet, so each floor's records start on
                    // row 1 under its own header row 0.
                    int index = 0;
                    // The sheet is named after the building and floor name looked up by the
                    // context's FloorId.
                    var sheet = workbook.CreateSheet(DalProjectTree.GetBuildingFloorName(context.FloorId));

                    // 在这个sheet页里创建一行，0表示第一行
                    var row = sheet.CreateRow(0);

                    // 创建一个单元格 0表示第一列
                    var cell = row.CreateCell(0);
                    // The header row has five string columns, and the lambda below fills them in
                    // the same order for every record.
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue("楼层名称");
                    cell = row.CreateCell(1);
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue("类型");
                    cell = row.CreateCell(2);
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue("族名称");
                    cell = row.CreateCell(3);
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue("物理世界Id");
                    cell = row.CreateCell(4);
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue("模型中的Id");


                    // One writer serves all four collections. It captures index, row and cell from
                    // the enclosing scope and increments index before writing, so the first record
                    // lands on row 1. For example, 3 equipments and 2 spaces give rows 1–3 with
                    // the equipment label and rows 4–5 with the space label.
                    Action<MRevitEquipBase, string> equipFunc = (equip, type) =>
                    {
                        // If Family is null, ?. yields null and the concatenation gives just the
                        // class code followed by a dash.
                        string typename = equip.EquipClassCode + "-" + equip.Family?.Name;
                        string phyid = equip.Id;
                        // The model id is converted to an int by GetBIMID and is written into the
                        // last column.
                        int personid = equip.BimID.GetBIMID();

                        index++;
                        // 在这个sheet页里创建一行
                        row = sheet.CreateRow(index);

                        cell = row.CreateCell(0, CellType.String);
                        cell.SetCellValue(context.MFloor.ToString());
                        cell = row.CreateCell(1, CellType.String);
                        cell.SetCellValue(type);
                        cell = row.CreateCell(2, CellType.String);
                        cell.SetCellValue(typename);
                        cell = row.CreateCell(3, CellType.String);
                        cell.SetCellValue(phyid);
                        cell = row.CreateCell(4, CellType.String);
                        cell.SetCellValue(personid);
                    };
                    // Records are written in a fixed order: equipments, then parts, beacons and
                    // spaces, each tagged with its kind label.
                    foreach (var equip in context.MEquipments)
                    {
                        equipFunc(equip, "设备");
                    }
                    foreach (var equip in context.MEquipmentParts)
                    {
                        equipFunc(equip, "部件");
                    }
                    foreach (var equip in context.MBeacons)
                    {
                        equipFunc(equip, "信标");
                    }
                    foreach (var equip in context.MSpaces)
                    {
                        equipFunc(equip, "空间");
                    }
                }

                // The whole workbook is serialised to memory first and only then copied to disk;
                // FileMode.Create overwrites an existing file of the same name.
                MemoryStream ms = new MemoryStream();
                workbook.Write(ms);
                workbook = null;
                using (System.IO.FileStream fs = new System.IO.FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    byte[] data = ms.ToArray();
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                }
                // 释放内存
                ms.Close();
                ms.Dispose();
            }
            catch (Exception e)
            {
                // Any failure, from sheet creation to file writing, is shown to the user, and the
                // method returns normally.
                MessageShowBase.Show(e);
            }
        }

        private static void ExportToExcel2(List<CalcContext> contexts, string fileName, int filterIndex = 0)
        {
            try
            {
                IWorkbook workbook = new XSSFWorkbook();
                var sheet = workbook.CreateSheet("Summary");
                // 在这个sheet页里创建一行，0表示第一行
                var row = sheet.CreateRow(0);
                // 创建一个单元格 0表示第一列
                var cell = row.CreateCell(0);
                cell.SetCellType(CellType.String);
                cell.SetCellValue("楼层名称");
                cell = row.CreateCell(1);
                cell.SetCellType(CellType.String);
                cell.SetCellValue("类型");
                cell = row.CreateCell(2);
                cell.SetCellType(CellType.String);
                cell.SetCellValue("总数");

                // All three labels are written into every row, but matching uses only their first
                // four characters: the two "FASE-" entries both give "FASE", and the third gives
                // "FSCP".
                List<string> types = new List<string>() { "FASE-光电感烟探测器", "FASE-智能感温探测器", "FSCP-消火栓起泵按钮" };
                List<string> typesp = types.Select(tt => tt.Substring(0, 4)).ToList();

                // Unlike the per-floor export, this row counter spans all contexts, giving one row
                // per floor on a single sheet.
                int index = 0;
                foreach (var context in contexts)
                {
                    var floorName = context.MFloor.ToString();
                    Action<int> equipFunc = count =>
                    {
                        index++;
                        // 在这个sheet页里创建一行
                        row = sheet.CreateRow(index);

                        cell = row.CreateCell(0, CellType.String);
                        cell.SetCellValue(floorName);
                        cell = row.CreateCell(1, CellType.String);
                        cell.SetCellValue(string.Join(",", types));
                        cell = row.CreateCell(2, CellType.String);
                        cell.SetCellValue(count);
                    };
                    // Counts only equipments, not parts, beacons or spaces, whose class code
                    // exactly equals one of the four-character prefixes; a floor with no match
                    // still gets a row with 0.
                    equipFunc(context.MEquipments.Where(t => typesp.Contains(t.EquipClassCode)).Count());
                }

                MemoryStream ms = new MemoryStream();
                workbook.Write(ms);
                workbook = null;
                using (System.IO.FileStream fs = new System.IO.FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    byte[] data = ms.ToArray();
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                }
                // 释放内存
                ms.Close();
                ms.Dispose();
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }
    }
}
