/*
 * Extension methods that close open Revit documents by file path, find the floor a model file
 * belongs to, pick a family symbol by code, and collect family instances. CloseDoc(Document)
 * forwards to the path overload. That overload gets the running UIApplication from
 * ExternalDataWrapper.Current. When the target is the active document, it first switches to the
 * blank model at RALVANOConst.EmptyFilePath. CloseDocSimple does not switch; it refuses to close
 * the active document. GetCurMFloor uses only the file name of the document's path as the lookup
 * key into the floor tree.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils.Extends;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QUAVADOR.RALVANO.Tools
{
    public static class DocExtend
    {
        /// <summary>
        /// 关闭文档
        /// </summary>
        /// <param name="path"></param>
        public static bool CloseDoc(this string path)
        {
            // A null path, or one with no file on disk, is reported as not closed.
            if(path == null || !File.Exists(path))
            {
                return false;
            }
            // Starts as true, so the method also reports success when no open document matches the
            // path.
            bool res = true;
            try
            {
                string filename = path;
                string EmptyFile = RALVANOConst.EmptyFilePath;
                //MBI页面是打开一个指定路径的空白模型，这个模型不能被关闭掉。
                UIApplication uiapp = ExternalDataWrapper.Current.UiApp;
                DocumentSet admodel = uiapp.Application.Documents;
                if (admodel.IsEmpty) { return res ; }
                // Matching is exact string equality on the full path.
                if (uiapp.ActiveUIDocument != null && uiapp.ActiveUIDocument.Document.PathName == filename)
                {
                    UIDocument temp = uiapp.ActiveUIDocument;
                    // Revit cannot close the active document through its API. The blank model is
                    // therefore activated first, and then the previously active UIDocument is
                    // saved and closed.
                    uiapp.OpenAndActivateDocument(EmptyFile);//make default document active document
                    res = temp.SaveAndClose();//save the opend document and close it
                }
                else
                {
                    foreach (Document document in admodel)
                    {
                        // The loop keeps going after a match, so every open document with this
                        // path is closed.
                        if (document.PathName == filename)
                        {
                            //版本不同或已修改时，保存后关闭
                            string currentVersion = document.Application.VersionName;//当前revit版本
                            BasicFileInfo currentFileInfo = BasicFileInfo.Extract(document.PathName);
                            string previousVersion = currentFileInfo.SavedInVersion;
                            // Saves on close when the file was last saved in a different Revit
                            // version or has unsaved edits. For example, a file saved in one
                            // release and opened in a newer one gives Close(true); an unchanged
                            // file from the running version gives Close(false).
                            res = document.Close(currentVersion != previousVersion || document.IsModified);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console, and res keeps whatever value it had
                // before the exception.
                Console.WriteLine(ex);
            }
            return res;
        }
        /// <summary>
        /// 关闭文档
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static bool CloseDoc(this Document doc)
        {
            // A null document becomes a null path, which the overload above reports as false.
            return CloseDoc(doc?.PathName);
        }
        public static bool CloseDocSimple(this Document doc)
        {
            bool res = true;
            string FileName = doc.PathName;
            UIApplication uiapp = ExternalDataWrapper.Current.UiApp;
            // Unlike CloseDoc, this does not switch to the blank model; the active document is
            // left open and false is returned.
            if (uiapp.ActiveUIDocument != null && uiapp.ActiveUIDocument.Document.PathName == FileName)
            {
                res = false;
            }
            else
            {
                res = doc.Close();
            }
            return res;
        }
        /// <summary>
        /// 获取文档对应楼层
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static MFloor GetCurMFloor(this Document doc)
        {
            MFloor floor = null;
            if (doc == null) return floor;
            string fileName = doc.PathName.GetFileName();     //z1_f1_a.rvt
            var floorItem = DalModeFileManange.GetFloorTreeById(fileName);
            // Returns null when the lookup finds no entry or the entry's Item is not an MFloor.
            if (floorItem != null)
            {
                var item = floorItem.Item;
                floor = item as MFloor;
            }
            return floor;
        }
        public static FamilySymbol GetFamilySymbol(this Document doc, string code)
        {
            //过滤相应文字族
            Func<string, bool> filterFamily = (t) => System.Text.RegularExpressions.Regex.IsMatch(t, $@"{code}{@"\s*-\s*\S*"}");
            var family = doc.GetFamilys().FirstOrDefault(t => filterFamily(t.Name));

            // Only the first matching family and its first symbol are used, and null carries
            // through when either is missing.
            var FamilySymbols = family?.GetFamilySymbols();

            var FamilySymbol = FamilySymbols?.FirstOrDefault();

            // Activation changes the document, so a transaction must be open; an active symbol is
            // required before instances can be placed.
            if (FamilySymbol != null && !FamilySymbol.IsActive)
                FamilySymbol.Activate();

            return FamilySymbol;
        }
        /// <summary>
        /// 获取建筑内通过建模导入的构件
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static List<Element> GetRalvanoElements(this Document doc)
        {
            List<Element> Elements = new List<Element>();
            // No filter beyond type: every FamilyInstance returned by GetElements is included.
            Elements.AddRange(doc.GetElements(typeof(FamilyInstance)));

            return Elements;
        }
    }
}
