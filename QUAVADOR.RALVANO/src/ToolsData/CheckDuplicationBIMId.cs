/*
 * Finds cloud equipment records that share a BIM id in each building of the project tree and
 * deletes all but one record per shared id. Check groups a building's duties by BimID. Correct
 * sorts each group by the size of its CloundJObject and deletes every record except the last. A
 * separate export path asks for an .xlsx file and writes one row per group, giving the BIM id and
 * the record ids joined by semicolons.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace QUAVADOR.RALVANO.ToolsData
{
    /// <summary>
    /// 检测重复的BIM编码
    /// 1.保留的实例与数据库相同
    /// </summary>
    class CheckDuplicationBIMId
    {
        /// <summary>
        /// Buildings are the top-level children of ProjectTree. Each building is checked and
        /// corrected on its own, in tree order.
        /// </summary>
        public static void CorrectAll()
        {
            List<IEnumerable<IGrouping<string, MRevitEquipBase>>> groupss = new List<IEnumerable<IGrouping<string, MRevitEquipBase>>>();
            foreach (TreeNodeItem item in RALVANOControl.ProjectTree.Children)
            {
                var buildingId = item.Item.Id;
                var groups = Check(buildingId);
                if (groups == null)
                    continue;
                Correct(groups);
            }
        }

        /// <summary>
        /// 检测
        /// </summary>
        /// <param name="buildingId"></param>
        /// <returns></returns>
        static IEnumerable<IGrouping<string, MRevitEquipBase>> Check(string buildingId)
        {
            var allDutys = DalCommon.GetAllDutys(buildingId);
            var groups = allDutys.GroupBy(t => t.BimID);
            // A group counts as duplicated when two or more records share the key. Keys that
            // IsOnlyDutyNoModelBIMID flags are left out even when they repeat.
            var dupGroups = groups.Where(t => t.Count() >= 2 && !t.Key.IsOnlyDutyNoModelBIMID());
            return dupGroups;
        }

        static void Correct(IEnumerable<IGrouping<string, MRevitEquipBase>> groups)
        {
            foreach (IGrouping<string, MRevitEquipBase> group in groups)
            {
                List<MRevitEquipBase> list = group.ToList();
                // The ascending sort by CloundJObject.Count puts the record with the most entries
                // last, and the loop deletes indices 0 to Count-2, so only that record survives.
                // Example: counts 3, 7, 5 sort to 3, 5, 7, and the records with 3 and 5 entries
                // are deleted. List.Sort is unstable, so when counts tie, which record survives is
                // not fixed.
                list.Sort((x, y) => { return x.CloundJObject.Count.CompareTo(y.CloundJObject.Count); });
                for (int i = 0; i < list.Count - 1; i++)
                {
                    var data = list[i];
                    data.DelObject();
                }
            }
        }
        /// <summary>
        /// Cancelling the dialog returns before any workbook is created. Every collection in
        /// groupss is written into the single sheet "Summary", and the file is saved once at the
        /// end.
        /// </summary>
        static void ExportToExcel(List<IEnumerable<IGrouping<string, MRevitEquipBase>>> groupss)
        {
            SaveFileDialog sfd = new SaveFileDialog
            {
                //设置文件类型
                Filter = "Excel(*.xlsx)|*.xlsx",
            };

            if (!(sfd.ShowDialog() == true))
                return;

            var fileName = sfd.FileName;
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("Summary");
            foreach (var groups in groupss)
            {
                ExportToExcel(sheet, groups, fileName);
            }
            Save(workbook, fileName);
        }

        /// <summary>
        /// Row 0 holds the headers "BIMID" and "DutyId". Row n holds the nth group's key and its
        /// record ids, each followed by ";", as in "a;b;". Exceptions are shown through the Show
        /// extension and are not rethrown.
        /// </summary>
        static void ExportToExcel(ISheet sheet, IEnumerable<IGrouping<string, MRevitEquipBase>> groups, string fileName)
        {

            try
            {
                int index = 0;
                IRow row = sheet.CreateRow(index);
                ICell cell = row.CreateCell(0);
                cell.SetCellType(CellType.String);
                cell.SetCellValue("BIMID");

                cell = row.CreateCell(1);
                cell.SetCellType(CellType.String);
                cell.SetCellValue("DutyId");

                index = 1;
                foreach (IGrouping<string, MRevitEquipBase> group in groups)
                {
                    string key = group.Key;
                    string ids = "";
                    foreach (MRevitEquipBase item in group)
                    {
                        ids = ids + item.Id + ";";
                    }
                    row = sheet.CreateRow(index);
                    cell = row.CreateCell(0);
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue(key);
                    cell = row.CreateCell(1);
                    cell.SetCellType(CellType.String);
                    cell.SetCellValue(ids);
                    index++;
                }

            }
            catch (Exception e)
            {
                e.Show();
            }
        }

        /// <summary>
        /// The workbook is serialised to memory first, and the bytes are then written with
        /// FileMode.Create, which replaces any existing file at that path.
        /// </summary>
        static void Save(IWorkbook book,string fileName)
        {
            MemoryStream ms = new MemoryStream();
            book.Write(ms);
            using (System.IO.FileStream fs = new System.IO.FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                byte[] data = ms.ToArray();
                fs.Write(data, 0, data.Length);
                fs.Flush();
            }
            ms.Close();
            ms.Dispose();
        }
    }
}
