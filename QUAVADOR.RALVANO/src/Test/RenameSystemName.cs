/*
 * Renames MEP system types and cable tray types in a set of Revit files, using old/new name pairs
 * read from an Excel sheet. Operate is the entry point: it loads the pairs, lists the .rvt files
 * in a directory and runs OperateFloor on each one. OperateFloor renames within one transaction
 * per file. Execute and ExecuteAll are separate from this path: Execute only opens, saves and
 * closes a floor's file, and ExecuteAll returns null without doing anything.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.NPOI;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.ToolsData;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.Attributes;
using Newtonsoft.Json;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.DotNetUtils.FileOperate;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using RevitDBExt = QUAVADOR.RevitUtils.Extends.DocumentExtend;

namespace QUAVADOR.RALVANO.Test
{
    class RenameSystemName : IDataCorrect
    {
        public string Execute(MFloor floor)
        {
            try
            {
                var path = floor.FullPath;
                Document doc = ExternalDataWrapper.Current.UiApp.Application.OpenDocumentFile(path);
                doc.Save();
                doc.CloseDoc();
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
            return null;
        }
        public string ExecuteAll()
        {
            return null;
        }


        /// <summary>
        /// Opens the file itself rather than receiving a Document, and closes it whether or not the
        /// renames commit.
        /// </summary>
        private static void OperateFloor(string fullPah, List<Ref_RenameSystem> refRenameSystems)
        {
            Document doc = ExternalDataWrapper.Current.UiApp.Application.OpenDocumentFile(fullPah);
            using (Transaction trans = new Transaction(doc, "重命名系统名称"))
            {
                trans.Start();
                try
                {
                    var systemTypes = doc.GetElements(typeof(MEPSystemType));
                    // Both kinds of type are gathered into one list, so one pass handles both.
                    systemTypes.AddRange(doc.GetElements(typeof(CableTrayType)));
                    foreach (ElementType systemType in systemTypes)
                    {
                        var typeName = systemType.Name;
                        // The match is on the exact name, and when several pairs share an OldName
                        // the first row wins.
                        var rname = refRenameSystems.FirstOrDefault(t => t.OldName == typeName);
                        if (rname != null)
                        {
                            systemType.Name = rname.NewName;
                        }
                    }
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    // Any exception rolls back every rename in this file, so a file is renamed
                    // completely or not at all.
                    trans.RollBack();
                }
            }
            doc.CloseDoc();
        }

        /// <summary>
        /// Returns early with nothing opened when there are no pairs or no files.
        /// </summary>
        public  void Operate(string referPath,string revitDir)
        {
            var renames = GetReferencePairs(referPath);
            if (!renames.Any())
                return;
            var fileNames = GetRevitFiles(revitDir);
            if (!fileNames.Any())
                return;
            foreach (var item in fileNames)
            {
                OperateFloor(item, renames);
            }
        }

        /// <summary>
        /// GetFiles with a pattern only searches the top directory, and paths for which Is000File
        /// is true are excluded. A failure while listing is written to the console and yields an
        /// empty list.
        /// </summary>
        private static List<string> GetRevitFiles(string revitDir)
        {

            DirectoryInfo folder = new DirectoryInfo(revitDir);
            List<string> names = new List<string>();
            try
            {
              
                names = folder.GetFiles("*.rvt")
                    .Where(t => !t.FullName.Is000File())
                    .Select(t => t.FullName)
                    .ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return names;
        }

        private static List<Ref_RenameSystem> GetReferencePairs(string path)
        {
            // Rows are mapped onto Ref_RenameSystem using the sheet name, start row and cell
            // indexes declared on that class.
            List<Ref_RenameSystem> renames = NPOIHelper.ConvertExcelSheetToModel<Ref_RenameSystem>(path);
            return renames;
        }

        /// <summary>
        /// Row model for the rename sheet: the column given to OldName holds the current type name
        /// and the column given to NewName holds its replacement.
        /// </summary>
        [SheetInfo(SheetName = "Sheet1", RowStartIndex = 3)]
        public class Ref_RenameSystem
        {
            [CellIndex(2)]
            public string OldName { get; set; }
            [CellIndex(3)]
            public string NewName { get; set; }
        }
    }
}
