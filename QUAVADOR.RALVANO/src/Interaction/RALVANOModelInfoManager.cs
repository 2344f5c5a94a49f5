/*
 * Writes platform data back into Revit models. For one document, it fetches the platform records
 * for its file name and builds an RALVANOItem from each. It copies local names and IDs onto the
 * matching elements, then saves the document if the outer transaction committed. The list overload
 * opens each floor's document, runs that sync, and closes only the documents it opened itself. It
 * then folds the per-floor results into one bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.Models;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.Interaction
{
    public class RALVANOModelInfoManager
    {
        private static void UpdateElement(Element element, RALVANOItem ralvanoItem)
        {
            // Spaces receive only the room local name, and family instances receive the equipment
            // name and ID. Elements of any other type are left unchanged.
            if (element is Space)
            {
                //房间名称
                element.UpdateElementByRalvano(RALVANOBuiltInParameter.RoomLocalName, ralvanoItem.LocalName);
            }
            else if (element is FamilyInstance)
            {
                element.UpdateElementByRalvano(RALVANOBuiltInParameter.EquipLocalName, ralvanoItem.LocalName);
                element.UpdateElementByRalvano(RALVANOBuiltInParameter.EquipLocalID, ralvanoItem.LocalId);
            }
        }


        //将平台端数据信息更新到模型中去
        public static bool SyncPlatformToRevit(Document document)
        {
            bool state = true;

            string curFilename = document.PathName.GetFileName();
            var jobjs = DalCommon.GetRALVANODatas(curFilename);
            var ralvanoItems = jobjs.Select(c => RALVANOItemFactory.Create(c)).ToList();
            using (Transaction transaction = new Transaction(document, "获取本地名称"))
            {
                try
                {
                    transaction.Start();
                    foreach (var ralvanoItem in ralvanoItems)
                    {
                        using (SubTransaction subTransaction = new SubTransaction(document))
                        {
                            try
                            {
                                subTransaction.Start();

                                // An item without a positive Revit ID, or one whose element is
                                // missing, leaves its sub-transaction uncommitted and moves on.
                                if (ralvanoItem.RevitId <= 0) continue;
                                Element element = document.GetElement(new ElementId(ralvanoItem.RevitId));
                                if (element == null) continue;
                                UpdateElement(element, ralvanoItem);
                                subTransaction.Commit();
                            }
                            catch (Exception)
                            {
                                // A failing item undoes only its own changes, and the loop
                                // continues with the rest.
                                subTransaction.RollBack();
                            }
                        }
                    }
                    transaction.Commit();
                }
                catch (Exception)
                {
                    // A failure of the outer transaction returns false and skips the save.
                    transaction.RollBack();
                    state = false;
                }
            }
            if (state)
            {
                document.Save();
            }
            return state;
        }

        public static bool SyncPlatformToRevit(List<CalcContext> contexts)
        {
            var dic = new Dictionary<string, bool>();
            var failed = false;
            var openedDocs = ExternalDataWrapper.Current.App.Documents.ToList<Document>();
            foreach (var context in contexts)
            {
                var hasOpened = false;
                try
                {
                    // This is checked before opening, by comparing full paths, so a document the
                    // user already had open is not closed afterwards.
                    hasOpened = openedDocs.Any(d => d.PathName == context.MFloor.FullPath);
                    context.OpenDocument();
                    var doc = context.RevitDoc;
                    string curFilename = doc.PathName.GetFileName();
                    var state = SyncPlatformToRevit(doc);
                    // Results are keyed by file name, so two floors with the same name keep only
                    // the later result.
                    dic[curFilename] = state;
                }
                catch (Exception)
                {
                    failed = true;
                }
                finally
                {
                    // If the call throws before the check completes, hasOpened stays false and a
                    // close is still attempted.
                    if (!hasOpened)
                    {
                        context.CloseDocument();
                    }
                }
            }
            // A floor whose open or sync threw makes the result false. An empty list gives true.
            return !failed && dic.All(kv => kv.Value);
        }
    }
}
