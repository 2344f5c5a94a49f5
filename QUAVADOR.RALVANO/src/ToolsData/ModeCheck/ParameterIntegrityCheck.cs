/*
 * Checks that equipment and equipment-part families carry both the local name and local ID
 * parameters, and writes failing families to a report sheet. Check runs only when the previous
 * check in RBase passed. For each document it groups elements by family name, inspects only the
 * first element of each group and records one result per family. Export writes only the failing
 * results, using the result type declared at the end.
 */
using ArxOne.MrAdvice.Advice;
using Autodesk.Revit.DB;
using NPOI.SS.UserModel;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    /// <summary>
    /// 参数完整性是否符合检查，需要包含设备本地名称及本地编码参数
    /// </summary>
    internal class ParameterIntegrityCheck : ModeCheckBase
    {

        public ParameterIntegrityCheck() : base()
        {
            // Name is also the worksheet name that Export looks up in the shared workbook.
            Name = "Revit族参数完整性检查";
        }
        [DataCheckProcessAspect]
        public override bool Check()
        {
            // When the previous check failed, its failure is copied and no elements are examined.
            if (!RBase.IsRight)
            {
                IsRight = RBase.IsRight;
                return IsRight;
            }
            IsRight = FamilyNameCodeCheck();
            return IsRight;
        }

        public override void Correct()
        {
            return;
        }
        private bool FamilyNameCodeCheck()
        {
            bool isRight = true;
            foreach (QuavadorSignCheckResult signResult in RBase.Results)
            {
                var docu = signResult.RDocument;
                var elements = docu.GetRalvanoElements();
                var rsElements = elements.
                    Where(t => t.IsEquipment() || t.IsEquipmentPart()).
                    ToList();
                // Grouping by family name gives one result per family per document; only the first
                // instance is tested, and other instances of the family are not examined.
                var typeName = rsElements.
                    GroupBy(t => t.GetFamilyName());

                foreach (var tn in typeName)
                {
                    var key = tn.Key;
                    var first = tn.FirstOrDefault();
                    // The result's Id is the first element's id, while FamilyName comes from the
                    // group key.
                    var result = GetCheckResult(first);
                    if (result == null) continue;
                    result.FamilyName = key;
                    result.RBase = signResult;
                    Results.Add(result);
                }
            }
            // All over an empty list is true, so a document set with no equipment passes.
            var rights = Results.All(t => t.IsRight);
            return rights;
        }
        private ParameterIntegrityCheckResult GetCheckResult(Element fi)
        {
            ParameterIntegrityCheckResult result = new ParameterIntegrityCheckResult() { IsRight = true };
            // Only a null parameter counts as missing; a parameter that exists but holds no value
            // still passes.
            var localNamePara = fi.GetParameter(RevitBuiltInParameter.EquipLocalName);
            var familyCodePara = fi.GetParameter(RevitBuiltInParameter.EquipLocalID);
            result.Id = fi.Id.ToString();

            List<string> rsMessage = new List<string>();
            if (familyCodePara == null) rsMessage.Add(RevitBuiltInParameter.EquipLocalID);
            if (localNamePara == null) rsMessage.Add(RevitBuiltInParameter.EquipLocalName);
            // Example: when only the local-name parameter is found, rsMessage holds just the
            // local-ID name, and the result fails with that name in its message.
            if (rsMessage.Count > 0)
            {
                result.IsRight = false;
                result.RMessage = $"缺失的参数为：{string.Join("、", rsMessage)}";
            }
            return result;

        }
        public override void Export()
        {
            try
            {
                IWorkbook wb = DCRExport.GetWorkbook(false);
                ISheet sheet = wb.GetSheet(Name);

                // Data rows start at index 4 because rowIdx is incremented before each row is
                // created.
                var rowIdx = 2 + 1;
                foreach (ParameterIntegrityCheckResult item in Results)
                {
                    var signResult = item.RBase as QuavadorSignCheckResult;
                    // Results without a QuavadorSignCheckResult are skipped because the floor,
                    // file and path columns come from it.
                    if (signResult == null) continue;
                    if (item.IsRight) continue;
                    rowIdx++;
                    IRow dataRow = sheet.CreateRow(rowIdx);
                    DataCheckNPOIStyle stype = item.IsRight ? DataCheckNPOIStyle.DataGreen : DataCheckNPOIStyle.DataRed;
                    int i = 0;
                    dataRow.AddCell(i++, signResult.RFloorName, stype);
                    dataRow.AddCell(i++, signResult.RFileName, stype);
                    dataRow.AddCell(i++, signResult.RPath, stype);
                    dataRow.AddCell(i++, item.FamilyName, stype);
                    dataRow.AddCell(i++, item.Id, stype);
                    var msg = item.IsRight ? "通过" : "不通过";
                    dataRow.AddCell(i++, msg, stype);
                    dataRow.AddCell(i++, item.RMessage, stype);
                }
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }
    }
    /// <summary>
    /// 参数完整性检查结果
    /// </summary>
    [Serializable]
    internal class ParameterIntegrityCheckResult : ModeCheckResultBase
    {
        /// <summary>
        /// FamilyName is set by the caller from the group key, not inside GetCheckResult.
        /// </summary>
        public string FamilyName { get; set; }
        public string Id { get; set; }



        public override void Export()
        {
            base.Export();
        }
    }
}
