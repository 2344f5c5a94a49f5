/*
 * Reads reference lists from the model-check Excel template, and manages the shared export
 * workbook and a small cache of opened Revit documents. Each DataCheckRule getter reads one sheet
 * of the template at DCRExport.MCRPath into a model class. The SheetInfo and CellIndex attributes
 * on that class give the sheet name, first row and columns. GetEquipReferSystems turns the
 * per-system equipment sheet into a per-equipment view. DCRExport keeps static state for all
 * checks: SetTemplatePath must run before GetWorkbook can load anything, and the loaded workbook
 * is reused until ClearWorkbook or a reset. DocumentQueue tracks at most three documents it opened
 * itself.
 */
using Autodesk.Revit.DB.Plumbing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QUAVADOR.DotNetUtils.NPOI;
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using Autodesk.Revit.DB;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class DataCheckRule
    {
        /// <summary>
        /// The three plain getters differ only in the model type, and that type alone selects the
        /// sheet and columns read from the MCRPath template.
        /// </summary>
        public static List<DCR_CodeCheckCategory> GetCodeCheckCategories()
        {
            var categories = DCRExport.MCRPath.ConvertExcelSheetToModel<DCR_CodeCheckCategory>();
            return categories;
        }

        public static List<DCR_Connector> GetPreDefineConnectors()
        {
            var categories = DCRExport.MCRPath.ConvertExcelSheetToModel<DCR_Connector>();
            return categories;
        }
        public static List<DCR_MEPSystem> GetMepSystems()
        {
            var categories = DCRExport.MCRPath.ConvertExcelSheetToModel<DCR_MEPSystem>();
            return categories;
        }

        /// <summary>
        /// Inverts the system-to-equipment sheet. For example, rows S1 "ABCD-a,EFGH-b" and S2
        /// "ABCD-c" give ABCD with systems [S1, S2] and EFGH with [S1].
        /// </summary>
        public static List<DCR_EquipReferSystem> GetEquipReferSystems()
        {
            var systems = DCRExport.MCRPath.ConvertExcelSheetToModel<DCR_SystemReferEquip>();
            var tuples = new List<Tuple<string, string>>();
            // Flattens every row into (system name, equipment code) pairs, so a system listing N
            // codes contributes N pairs.
            systems.ForEach(t=>t.Equips.ForEach(tt=>tuples.Add(new Tuple<string, string>(t.SystemName,tt))));

            // Groups the pairs by equipment code, in first-seen order. A code listed twice for one
            // system keeps that system twice in its list.
            List<DCR_EquipReferSystem> equipsDic = tuples.GroupBy(t => t.Item2).Select(tt => new DCR_EquipReferSystem() { EquipName = tt.Key, Systems = tt.Select(t=>t.Item1).ToList() }).ToList();
            return equipsDic;
        }
    }

    [SheetInfo(SheetName = "参考-可识别的系统名称", RowStartIndex = 0)]
    public class DCR_MEPSystem
    {
        /// <summary>
        /// 系统名称
        /// </summary>
        [CellIndex(0)]
        public string Name { get; set; }
    }

    [SheetInfo(SheetName = "参考-revit分类", RowStartIndex = 0)]
    public class DCR_CodeCheckCategory
    {
        /// <summary>
        /// revit分类名
        /// </summary>
        [CellIndex(0)]
        public string Name { get; set; }
    }

    [SheetInfo(SheetName = "参考-连接件对照表", RowStartIndex = 1)]
    public class DCR_Connector
    {
        /// <summary>
        /// 连接件名称
        /// </summary>
        [CellIndex(4)]
        public string Name { get; set; }
        /// <summary>
        /// 连接件GB代码
        /// </summary>
        [CellIndex(5)]
        public string Code { get; set; }
        /// <summary>
        /// 连接件专业名称
        /// </summary>
        [CellIndex(6)]
        public string PName { get; set; }
        /// <summary>
        /// 连接件专业代码
        /// </summary>
        [CellIndex(7)]
        public string PCode { get; set; }
        /// <summary>
        /// 连接件－暖通
        /// </summary>
        [CellIndex(8)]
        public string HvacConnector { get; set; }
        /// <summary>
        /// 连接件－给排水
        /// </summary>
        [CellIndex(9)]
        public string PipeConnector { get; set; }

    }

    /// <summary>
    /// Data rows start at index 3, with the system name in column 3 and the free-text equipment
    /// list in column 4.
    /// </summary>
    [SheetInfo(SheetName = "参考-管网及相关设备", RowStartIndex = 3)]
    public class DCR_SystemReferEquip
    {
        /// <summary>
        /// 系统名称
        /// </summary>
        [CellIndex(3)]
        public string SystemName { get; set; }

        /// <summary>
        /// 相关设备名称
        /// </summary>
        [CellIndex(4)]
        public string ReferEquipName { get; set; }
        /// <summary>
        /// Parsed once, on the first read of Equips. A later change to ReferEquipName is not picked
        /// up.
        /// </summary>
        List<string> m_Equips;
        public List<string> Equips 
        {
            get {
                if (m_Equips == null)
                    m_Equips = ConverToList(ReferEquipName);
                return m_Equips; 
            }
        }

        /// <summary>
        /// Splits on both the ASCII and the full-width comma and keeps only the parts that start
        /// with four capital letters, a hyphen (spaces allowed around it) and optional non-space
        /// text. For "ABCD - pump, EFGH-fan" only "ABCD" is kept, because the second part starts
        /// with a space and parts are not trimmed. Null or empty input gives an empty list.
        /// </summary>
        public List<string> ConverToList(string str)
        {
            var list = new List<string>();
            if (str.IsNotNullEmpty())
            {
                // Used after the filter to cut each matching part down to its leading four-letter
                // code.
                var regex = new System.Text.RegularExpressions.Regex(@"^[A-Z]{4}");
                list = str.Split(',','，').Where(t =>System.Text.RegularExpressions.Regex.IsMatch(t, $"{@"^[A-Z]{4}\s*-\s*\S*"}")).Select(tt=>regex.Match(tt).Value).ToList();
            }
            return list;
        }
    }

    /// <summary>
    /// Built only by GetEquipReferSystems and not read from any sheet.
    /// </summary>
    public class DCR_EquipReferSystem
    {
        /// <summary>
        /// at03设备名
        /// </summary>
        public string EquipName { get; set; }

        /// <summary>
        /// at03相关系统
        /// </summary>
        public List<string> Systems { get; set; }

    }

    /// <summary>
    /// 数据检查导出
    /// </summary>
    public static class DCRExport
    {
        public static string MCRPath = System.IO.Path.Combine(Common.RALVANOConst.RALVANOResourcePath, @"DataCheck\模型检查结果输出格式-模版.xlsx");
        public static string DCRPath = System.IO.Path.Combine(Common.RALVANOConst.RALVANOResourcePath, @"DataCheck\垃圾数据检查结果输出-模版.xlsx");
        /// <summary>
        /// Set by SetTemplatePath and read only when GetWorkbook has no cached workbook.
        /// </summary>
        static string m_FileName;
        /// <summary>
        /// A single workbook shared by every check that exports through GetWorkbook, so all of them
        /// write into the same book until it is cleared.
        /// </summary>
        static NPOI.SS.UserModel.IWorkbook m_ExportWorkBook;

        /// <summary>
        /// 获取文件保存路径
        /// </summary>
        /// <param name="defaultPath"></param>
        /// <returns></returns>
        public static string GetExportPath(string defaultPath = null)
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            // The dialog is pre-filled only when defaultPath names an existing file.
            if (System.IO.File.Exists(defaultPath))
                saveFileDialog.FileName = defaultPath;
            saveFileDialog.Filter = "Excel(*.xlsx)|*.xlsx";
            // ShowDialog returns a nullable bool, so both cancel (false) and no result (null) fall
            // back to defaultPath.
            if (saveFileDialog.ShowDialog() != true)
                return defaultPath;
            var fileName = saveFileDialog.FileName;
            if (fileName.IsNullOrEmpty())
            {
                fileName = defaultPath;
            }
            return fileName;
        }

        public static void SetTemplatePath(string fileName)
        {
            m_FileName = fileName;
        }

        /// <summary>
        /// 获取工作簿
        /// </summary>
        /// <returns></returns>
        public static NPOI.SS.UserModel.IWorkbook GetWorkbook(bool isreset = false)
        {
            // A reset drops the cached book, so the template file is read again from disk.
            if (isreset)
            {
                ClearWorkbook();
            }
            if (m_ExportWorkBook == null)
            {
                if (System.IO.File.Exists(m_FileName))
                {
                    using (var fileStream = new System.IO.FileStream(m_FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        m_ExportWorkBook = new NPOI.XSSF.UserModel.XSSFWorkbook(fileStream);
                    }
                }
                else
                {
                    // A missing template leaves the cache null, so callers get null and the next
                    // call tries the file again.
                    m_ExportWorkBook = null;
                }
            }
            return m_ExportWorkBook;
        }

        /// <summary>
        /// 生成链接对象
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public static NPOI.XSSF.UserModel.XSSFHyperlink CreateLink(string sheetName)
        {
            NPOI.XSSF.UserModel.XSSFHyperlink link = new NPOI.XSSF.UserModel.XSSFHyperlink(NPOI.SS.UserModel.HyperlinkType.Document);
            // The sheet name is quoted, so names with spaces or dashes still form a valid
            // in-workbook reference to cell A1.
            link.Address = $"\'{sheetName}\'!A1";
            return link;
        }

        /// <summary>
        /// 重置工作薄
        /// </summary>
        public static void ClearWorkbook()
        {
            m_ExportWorkBook = null;
        }

        /// <summary>
        /// 保存xls工作簿
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="book"></param>
        /// <returns></returns>
        public static bool Save(string fileName, NPOI.SS.UserModel.IWorkbook book)
        {
            var result = true;
            try
            {
                var isAllRight = true;
                // Checks each sheet index below NumberOfSheets - 1; with 4 sheets, indices 0 to 2
                // are examined.
                for (int i = 0; i < book.NumberOfSheets-1; i++)
                {
                    var isHidden = book.IsSheetVeryHidden(i);
                    if (!isHidden)
                    {
                        isAllRight = false;
                    }
                }
                // Nothing is written when every examined sheet is very hidden, and the method
                // still returns true.
                if (isAllRight)
                {
                    DotNetUtils.Others.MessageShowBase.Infomation("所有检查项都通过检查，取消保存");
                    return result;
                }
                // The book is serialized to memory first and then copied into the file.
                // FileMode.Create overwrites any existing file.
                MemoryStream ms = new MemoryStream();
                //新建一个excel文件流
                book.Write(ms);
                //excel文件流保存在内存中
                using (System.IO.FileStream fs = new System.IO.FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    byte[] data = ms.ToArray();
                    fs.Write(data, 0, data.Length);
                    fs.Flush();
                }
                ms.Close();
                ms.Dispose();
                DotNetUtils.Others.MessageShowBase.Infomation("保存完成");
            }
            catch (Exception ex)
            {
                // Errors are only written to the console. The caller sees false and no completion
                // message is shown.
                Console.WriteLine(ex);
                result = false;
            }
            return result;
        }
    }

    /// <summary>
    /// Keeps the Revit documents opened by path for the checks, so repeated lookups of the same
    /// file reuse one open document.
    /// </summary>
    class DocumentQueue
    {

        private static List<Tuple<string, Document>> m_DocList = new List<Tuple<string, Document>>();
        static readonly int m_MaxCount = 3;

        private static Document AddDocument(string path)
        {
            var rApp = ExternalDataWrapper.Current.UiApp.Application;
            var docs = rApp.Documents.ToList<Document>();
            // A document the application already has open, matched by PathName, is returned as-is
            // and is not added to m_DocList, so this class never closes it.
            var doc = docs.FirstOrDefault(t => t.PathName == path);
            if (doc == null || !doc.IsValidObject)
            {
                doc = rApp.OpenDocumentFile(path);
                m_DocList.Add(new Tuple<string, Document>(path, doc));
            }
            // Eviction happens after the append. Opening a fourth path closes and drops the oldest
            // tracked document, leaving three.
            if (m_DocList.Count > m_MaxCount)
            {
                var first = m_DocList.FirstOrDefault();
                if (first != null)
                {
                    first.Item2.CloseDoc();
                    m_DocList.Remove(first);
                }
            }
            return doc;
        }

        public static Document FindDocument(string path)
        {
            // A tracked path is returned straight from the list. Only untracked paths go through
            // AddDocument and its eviction.
            var doc = m_DocList.FirstOrDefault(t => t.Item1 == path)?.Item2 ?? AddDocument(path);
            return doc;
        }

        public static void CloseAll()
        {
            // Only documents this class opened are closed; documents that were already open stay
            // open.
            foreach (var doc in m_DocList)
            {
                doc.Item2.CloseDoc();
            }
            m_DocList.Clear();
        }
    }
}
