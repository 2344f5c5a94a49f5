/*
 * Pushes values edited in pop-up windows into Revit elements and the platform record. A bimId of
 * the form floorId:elementId is resolved by opening that floor's model file. The value is then
 * written through the ParameterDefinition registered for the parameter name, inside a transaction
 * on the element's own document. UpdateRALVANOName instead sends a local name to the platform's
 * equipment record.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.RevitModelHandle;
using QUAVADOR.Models;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 将弹窗界面的修改，映射到 RevitModel
    /// </summary>
    public static class RevitParameterUpdate
    {
        /// <summary>
        /// get RevitElement by bimId
        /// the doc must in project
        /// 如果没有 doc ，那么打开此Doc，并且此Doc保持打开
        /// </summary>
        /// <returns></returns>
        public static Element GetElementByBimId(string bimId)
        {
            Element result = null;
            // check method
            if (null == bimId)
                return result;
            // get bimData
            var bimData = bimId.Split(':');
            // A bimId without a ':' separator is rejected, and parts after the second are ignored;
            // for example "F1:123:x" uses floor "F1" and element 123.
            if (bimData.Count() < 2)
                return result;
            // tow points
            var mFloorId = bimData[0];
            var elementId = bimData[1].ToInt();
            // get mFloor
            var mFloor = DalProjectTree.GetFloorByFloorId(mFloorId);
            if (mFloor == null)
                return result;
            // The floor must be known to the project tree and its file present on disk before
            // Revit is asked to open it.
            if (!File.Exists(mFloor.FullPath))
                return result;
            // Open document
            var doc = ExternalDataWrapper.Current.App.OpenDocumentFile(mFloor.FullPath);
            if (doc == null)
                return result;
            // get element
            result = doc.GetElement(new ElementId(elementId));
            return result;
        }

        /// <summary>
        /// update revit element
        /// </summary>
        public static void UpdateRevitParameter(string bimId, string parameterName, string value)
        {
            // Unknown parameter names return before any model file is opened.
            if (!ParameterDefinitionFactory.ContainParameter(parameterName))
                return;
            // get element
            var element = GetElementByBimId(bimId);
            if (element == null)
                return;
            // modify
            ExecuteCmd.ExecuteCommand(() =>
            {
                using (var tran = new Transaction(element.Document, "更改"))
                {
                    try
                    {
                        tran.Start();
                        // update
                        UpdateElementByRalvano(element, parameterName, value, false);
                        tran.Commit();
                    }
                    catch (System.Exception)
                    {
                        // A failed write is rolled back and swallowed; the callback still reports
                        // Succeeded, so callers get no signal of failure.
                        tran.RollBack();
                    }
                }
                return Result.Succeeded;
            });
        }

        /// <summary>
        /// 更新MBI平台的信息
        /// </summary>
        public static void UpdateRALVANOName(this Element element, string name)
        {
            // The name is wrapped as a property array under the RoomLocalName key of a single
            // JObject.
            JArray infos = CommonTool.GetPropertyJArray(name);
            JObject MyObject = new JObject();
            MyObject.Add(RALVANOBuiltInParameter.RoomLocalName, infos);
            //首先上传MBI平台信息，否则名称无法同步
            var equip = DalCommon.GetEquipmentQueryId(element);
            // Elements with no matching equipment, or whose equipment has a blank Id, are left
            // unchanged on the platform.
            if (equip == null || string.IsNullOrWhiteSpace(equip.Id))
                return;
            CommonConvert.UpdateInfosSigle(equip.Id, MyObject);
        }

        /// <summary>
        /// update revit element
        /// </summary>
        public static void UpdateElementByRalvano(this Element element, string ralvanoParameterName, string value)
        {
            UpdateElementByRalvano(element, ralvanoParameterName, value, true);
        }

        /// <summary>
        /// update revit element
        /// </summary>
        public static void UpdateElementByRalvano(this Element element, string ralvanoParameterName, string value, bool checkValueEmpty)
        {
            // The two-argument overload always passes true, so null or whitespace-only values are
            // ignored there.
            if (checkValueEmpty && string.IsNullOrWhiteSpace(value))
                return;
            var def = ParameterDefinitionFactory.GetParameterDefinition(ralvanoParameterName);
            // A name with no registered definition makes this a no-op.
            def?.SetParameter(element, value);
        }
    }
}
