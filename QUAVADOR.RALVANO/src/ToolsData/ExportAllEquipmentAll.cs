/*
 * Exports the equipment classification tree returned by CmbDataSourceRequest.EquipmentAll to an
 * .xlsx file with one "Summary" sheet. The JSON is nested four levels deep: specialty, system
 * class, equipment class and component class, and each level fills its own pair of name and code
 * columns. ExprotAll fetches and parses the data, the public ExportToExcel asks the user for a
 * path, and the private overload builds the workbook and writes it. The counter index is shared by
 * all nesting levels, and CreateRow reuses a row that already exists, so each parent is written on
 * the same row as its first child.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.RequestData;
using System;
using System.IO;
using System.Linq;

namespace QUAVADOR.RALVANO.ToolsData
{
    class ExportAllEquipmentAll
    {

        public void ExprotAll()
        {
            var data = CmbDataSourceRequest.EquipmentAll();
            var jObject = JObject.Parse(data);
            ExportToExcel(jObject);
        }
        public void ExportToExcel(JObject jObject)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = "Excel(*.xlsx)|*.xlsx";
            var result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool; both cancel (false) and null end the export
            // without writing anything.
            if (result != true) return;
            ExportToExcel(jObject, dialog.FileName);
        }
        private void ExportToExcel(JObject jObject, string fileName)
        {
            try
            {
                // Row 0 holds eight fixed headers; data rows start at index 1.
                IWorkbook book = new XSSFWorkbook();
                var sheet = book.CreateSheet("Summary");
                var row = sheet.CreateRow(0);
                var cell = row.CreateCell(0);
                cell.SetCellType(CellType.String);
                cell.SetCellValue("专业名称");
                var cell2 = row.CreateCell(1);
                cell2.SetCellType(CellType.String);
                cell2.SetCellValue("专业编码");
                var cell3 = row.CreateCell(2);
                cell3.SetCellType(CellType.String);
                cell3.SetCellValue("系统类名称");
                var cell4 = row.CreateCell(3);
                cell4.SetCellType(CellType.String);
                cell4.SetCellValue("系统类编码");
                var cell5 = row.CreateCell(4);
                cell5.SetCellType(CellType.String);
                cell5.SetCellValue("设备类名称");
                var cell6 = row.CreateCell(5);
                cell6.SetCellType(CellType.String);
                cell6.SetCellValue("设备类编码");
                var cell7 = row.CreateCell(6);
                cell7.SetCellType(CellType.String);
                cell7.SetCellValue("设备部件类名称");
                var cell8 = row.CreateCell(7);
                cell8.SetCellType(CellType.String);
                cell8.SetCellValue("设备部件类编码");
                // Only a leaf advances index: a component, or an entry whose child array is
                // missing or empty. Example: one specialty with one system holding two facilities
                // of one component each writes the specialty, system, first facility and first
                // component on row 1, then the second facility and its component on row 2, leaving
                // index at 3.
                int index = 1;
                foreach (JObject item in jObject["Content"])
                {
                    row = CreateRow(sheet, index);
                    var class_ = (string)item["class"];
                    var code = (string)item["code"];
                    var cell_ = row.CreateCell(0, CellType.String);
                    cell_.SetCellValue(class_);
                    cell_ = row.CreateCell(1, CellType.String);
                    cell_.SetCellValue(code);
                    // With no "content" array, or an empty one, the specialty takes a row by
                    // itself. A "content" value that is not a JSON array makes the cast throw, and
                    // the catch below shows the error without writing a file.
                    if (!item.IsContainKeyEx("content") || !((JArray)item["content"]).Any())
                    {
                        index++;
                        continue;
                    }
                    // The first system is written on the specialty's current row, because
                    // CreateRow returns that existing row instead of making a new one.
                    foreach (JObject systemClass in (JArray)item["content"])
                    {
                        row = CreateRow(sheet, index);
                        var systemClassName = (string)systemClass["system"];
                        var systemClassCode = (string)systemClass["code"];
                        var cell__ = row.CreateCell(2, CellType.String);
                        cell__.SetCellValue(systemClassName);
                        cell__ = row.CreateCell(3, CellType.String);
                        cell__.SetCellValue(systemClassCode);
                        if (!systemClass.IsContainKeyEx("content") || !((JArray)systemClass["content"]).Any())
                        {
                            index++;
                            continue;
                        }
                        foreach (JObject facilityClass in (JArray)systemClass["content"])
                        {
                            row = CreateRow(sheet, index);
                            var facilityClassName = (string)facilityClass["facility"];
                            var facilityClassCode = (string)facilityClass["code"];
                            var cell___ = row.CreateCell(4, CellType.String);
                            cell___.SetCellValue(facilityClassName);
                            cell___ = row.CreateCell(5, CellType.String);
                            cell___.SetCellValue(facilityClassCode);
                            // Facilities list their children under "components", not "content";
                            // with none present, the facility's row is closed here.
                            if (!facilityClass.IsContainKeyEx("components") || !((JArray)facilityClass["components"]).Any())
                            {
                                index++;
                                continue;
                            }
                            foreach (JObject componentClass in (JArray)facilityClass["components"])
                            {
                                row = CreateRow(sheet, index);
                                var componentClassName = (string)componentClass["component"];
                                var componentClassCode = (string)componentClass["code"];
                                var cell____ = row.CreateCell(6, CellType.String);
                                cell____.SetCellValue(componentClassName);
                                cell____ = row.CreateCell(7, CellType.String);
                                cell____.SetCellValue(componentClassCode);

                                // A component is the deepest level, so each one ends its row and
                                // the next entry starts on a new row.
                                index++;
                            }

                        }
                    }
                }
                // The workbook is written to memory first and then copied to the file;
                // FileMode.Create replaces any existing file at the chosen path.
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
                // Any failure while building or writing is shown to the user rather than passed on
                // to the caller.
                MessageShowBase.Show(ex);
            }
        }
        /// <summary>
        /// Returns the row at index if an earlier level already created it, otherwise creates it;
        /// this lets the nested levels share a row.
        /// </summary>
        IRow CreateRow(ISheet sheet, int index)
        {
            var r1 = sheet.GetRow(index);
            if (r1 is null) r1 = sheet.CreateRow(index);
            return r1;
        }
    }
}
