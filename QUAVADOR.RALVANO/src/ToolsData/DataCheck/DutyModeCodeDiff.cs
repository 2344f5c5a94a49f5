/*
 * For each selected floor, compares the family code of each model element with the equipment class
 * code on the downloaded equipment record linked to it, and keeps one result for each mismatch.
 * Check runs under DataCheckProcessAspect, which advances the shared progress bar. The per-floor
 * step opens that floor's Revit file, finds elements by BIM id and closes the document in a
 * finally block. Export writes the collected results to the sheet named after the check.
 */
using NPOI.SS.UserModel;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.MEP;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAVADOR.RALVANO.ToolsData.DataCheck
{
    class DutyModeCodeDiff : DataCheckBase
    {
        public DutyModeCodeDiff()
        {
            Name = "revit模型中的族编码和岗位的设备类编码一致性检查";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            /*对选择范围内的每个楼层做检查*/

            IsRight = GetCheckResult();
            return IsRight;
        }

        public override void Correct()
        {
        }

        /*将每个设备的检查结果合并成一个List*/
        private bool GetCheckResult()
        {
            bool result = true;
            //得到选中节点的专业、楼层信息
            var floors = DalProjectTree.GetSelectedFloors();
            foreach (var floor in floors)
            {
                // A floor whose model file is missing is skipped and produces no results at all.
                if (floor.IsMissFile) continue;
                /*将每个设备的检查结果(DataCheckResultBase对象)添加到Results*/
                Results.AddRange(GetCheckResult(floor));
            }
            // All returns true for an empty list, so a run that finds no mismatches, or nothing to
            // compare, passes.
            result = Results.All(t => t.IsRight);
            return result;
        }

        private List<DutyModeCodeDiffCheckResult> GetCheckResult(MFloor floor)
        {
            List<DutyModeCodeDiffCheckResult> retResults = new List<DutyModeCodeDiffCheckResult>();
            var equips = DalCommon.DownLoadCouldData(floor.Id, new string[] { "Eq", "Ec" });
            // The document is opened before the try block. If opening fails, the exception goes up
            // to Check and nothing is closed.
            var doc = ExternalDataWrapper.Current.UiApp.Application.OpenDocumentFile(floor.FullPath);
            try
            {
                var floorName = floor.ToString();
                foreach (var equip in equips)
                {
                    var bimIdstring = equip.BimID;
                    // Records with no BIM id, or whose element is not in the document, are skipped
                    // without a result, so they count neither as passes nor as failures.
                    if (bimIdstring.IsNullOrEmpty()) continue;
                    var bimId = bimIdstring.GetBIMID();
                    var e = doc.GetElement(bimId);
                    if (e == null) continue;
                    //设备模型中的族编码
                    var famiCode = e.GetFamilyCode();
                    //设备所在岗位中的设备类编码
                    var price70 = equip.EquipClassCode;
                    /*编码比较*/
                    if (famiCode != price70)
                    {
                        /*将检查结果组合为一个检查对象*/
                        var one = new DutyModeCodeDiffCheckResult();
                        one.FloorName = floorName;
                        one.DutyId = equip.Id;
                        one.BIMID = bimId.ToString();
                        one.DCode = price70;
                        one.MCode = famiCode;
                        one.FamilyName = e.GetFamilyName();
                        one.IsRight = false;
                        one.RMessage = "模型族编码与岗位设备类编码不一致，请检查模型是否需要更新或使用“族编码同步”命令同步";
                        retResults.Add(one);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
            finally
            {
                doc.CloseDoc();
            }
            return retResults;
        }

        public override void Export()
        {
            try
            {
                var wb = DCRExport.GetWorkbook();
                var sheet = wb.GetSheet(Name);
                // The heading goes on row index 2. Because row0 is incremented before each data
                // row, data starts at index 4 and index 3 stays empty.
                var row0 = 3;
                var row3 = sheet.CreateRow(row0 - 1);
                row3.AddCell(0, $"总检查{Results.Count}条数据，未通过检查的如下", DataCheckNPOIStyle.Title);
                // The cast expects every entry in Results to be this result type. Only mismatches
                // are added, so each row in practice gets the Error style and the failing label.
                foreach (DutyModeCodeDiffCheckResult item in Results)
                {
                    row0++;
                    IRow row = sheet.CreateRow(row0);
                    var style = item.IsRight ? DataCheckNPOIStyle.Content : DataCheckNPOIStyle.Error;
                    int col = 0;
                    // The column order is floor, family code, family name, BIM id, class code,
                    // duty id, pass text and message.
                    row.AddCell(col++, item.FloorName, style);
                    row.AddCell(col++, item.MCode, style);
                    row.AddCell(col++, item.FamilyName, style);
                    row.AddCell(col++, item.BIMID, style);
                    row.AddCell(col++, item.DCode, style);
                    row.AddCell(col++, item.DutyId, style);
                    var isRight = item.IsRight ? "通过" : "不通过";
                    row.AddCell(col++, isRight, style);
                    row.AddCell(col++, item.RMessage, style);
                }
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }
    }

    internal class DutyModeCodeDiffCheckResult : DataCheckResultBase
    {
        public string FloorName { get; set; }
        public string DutyId { get; set; }
        public string DutyName { get; set; }
        public string BIMID { get; set; }
        /// <summary>
        /// 族名称
        /// </summary>
        public string FamilyName { get; set; }
        /// <summary>
        /// 设备类编码
        /// </summary>
        public string DCode { get; set; }
        /// <summary>
        /// 族编码
        /// </summary>
        public string MCode { get; set; }
    }
}
