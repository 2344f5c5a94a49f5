/*
 * Copies parameter values between parameters of the same element, across floor documents.
 * SetCopyParameterDic must run first: it stores the name pairs and the family-code range that
 * OperateFloor reads. Execute opens one floor's file, runs OperateFloor inside a single
 * transaction, then saves and closes it. ExecuteAll repeats this for every floor in the project
 * tree.
 */
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.ToolsData;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace QUAVADOR.RALVANO.Test
{
    public class CopyParameterValue : IDataCorrect
    {
        /// <summary>
        /// Range token that selects every element regardless of its family code.
        /// </summary>
        public static string AllStr = "All";
        ObservableCollection<PropertyItem> m_parameterDic;
        string m_copyFamilyRange;

        /// <summary>
        /// Stores the pairs and the range whether or not they are usable; the result is true only
        /// when there is at least one pair and the range is not blank.
        /// </summary>
        public bool SetCopyParameterDic(ObservableCollection<PropertyItem> dic,string copyRange)
        {
            m_parameterDic = dic;
            m_copyFamilyRange = copyRange;
            return dic.Any() && !string.IsNullOrWhiteSpace(m_copyFamilyRange);
        }
        /// <summary>
        /// Errors from opening, editing or saving are shown to the user, not rethrown; the return
        /// value is always null.
        /// </summary>
        public string Execute(MFloor floor)
        {
            Document doc = null;
            try
            {
                var path = floor.FullPath;
                doc = ExternalDataWrapper.Current.UiApp.Application.OpenDocumentFile(path);
                OperateFloor(doc);
                doc.Save();
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
            finally
            {
                doc.CloseDoc();
            }
            return null;
        }
        /// <summary>
        /// Floors run one after another, each in its own open/save/close cycle.
        /// </summary>
        public string ExecuteAll()
        {
            var floors = DalProjectTree.GetAllFloors();
            foreach (var item in floors)
            {
               Execute(item);
            }
            return null;
        }

        private void OperateFloor(Document doc)
        {
            using (Transaction trans = new Transaction(doc, "复制属性"))
            {
                try
                {
                    trans.Start();
                    var eqs = DocExtend.GetRalvanoElements(doc);
                    var codes = GetCodes();
                    foreach (var eq in eqs)
                    {
                        var code= eq.GetFamilyCode();
                        // A range of "All;X" matches every element, while "X;Y" matches only
                        // elements whose family code is X or Y.
                        if (codes.Contains(AllStr)||codes.Contains(code))
                        {
                            foreach (var item in m_parameterDic)
                            {
                                var setKey = item.Name;
                                var getKey = item.Value;
                                if (setKey.IsNotNullEmpty() && getKey.IsNotNullEmpty())
                                {
                                    // The value read from the parameter named by item.Name is
                                    // written to the parameter named by item.Value; for Name "A",
                                    // Value "B", parameter B receives A's value.
                                    eq.SetParameterValue(getKey, eq.GetParameterString(setKey));
                                }
                            }
                        }
                    }
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // The transaction is then disposed uncommitted, so this floor's edits are
                    // rolled back, yet Execute still saves the document.
                    Console.WriteLine(ex);
                }
            }

        }

        private string[] GetCodes()
        {
            // Splits on both the ASCII and the full-width semicolon, so "A;B；C" gives three codes.
            var codes = m_copyFamilyRange?.Split(';', '；');
            return codes;
        }
    }
}
