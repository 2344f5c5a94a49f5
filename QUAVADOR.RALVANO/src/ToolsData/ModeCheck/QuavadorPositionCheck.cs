/*
 * Checks, for each document from the base check's results, that the stored RCPassRate reaches a
 * fixed threshold, and writes every document's rates and verdict to a workbook sheet. Check
 * creates one result per document. The overall verdict is true only when all of them pass. Export
 * then writes one row per document, with the stored pass rates shown as percentages.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANOAssistData;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.MEP;
using NPOI.HSSF.Util;
using NPOI.SS.Util;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class QuavadorPositionCheck : ModeCheckBase
    {
        /// <summary>
        /// Threshold for RCPassRate; the failure message multiplies it by 100, so it reads 80.
        /// </summary>
        double m_RateValue = 0.8;

        public QuavadorPositionCheck() : base()
        {
            Name = "saga标记位置合法性检查";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // When the base check failed, its verdict is copied and no rate is examined.
            if (!RBase.IsRight)
            {
                IsRight = RBase.IsRight;
                return IsRight;
            }
            IsRight = CheckQuavadorPosition();
            return IsRight;
        }

        bool CheckQuavadorPosition()
        {
            bool bRet = true;
            var rate = m_RateValue;  
            foreach (QuavadorSignCheckResult result in RBase.Results)
            {
                var passRate = result.RCPassRate;
                // RCPassRate is compared with the threshold through IsThanEq, with 0.01 passed as
                // the second argument.
                var pass = passRate.IsThanEq(rate, 0.01);
                // Passing documents get an empty message; failing ones get text naming the
                // threshold percentage, 80.
                var tip = pass ? "" : string.Format("构件范围检查通过率低于{0}%，请检查saga标记位置是否正确", rate * 100);
                
                var cr = new QuavadorPositionCheckCheckResult();
                cr.IsRight = pass;
                cr.RMessage = tip;
                cr.RBase = result;
                Results.Add(cr);
            }

            // All over an empty list is true, so with no documents the check passes.
            bRet = Results.All(t => t.IsRight);
            return bRet;
        }

        public override void Correct()
        {
        }

        public override void Export()
        {
            var wk = DCRExport.GetWorkbook(false);
            try
            {
                var sheet = wk.GetSheet(Name);
                var row = 3;
                //获得所有的结果信息
                var style = IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.Error;
                // Every result is written, passing ones included, starting at row index 4.
                foreach (var result in Results)
                {
                    row++;
                    var rRow = sheet.CreateRow(row);
                    var r = result.RBase as QuavadorSignCheckResult;
                    if (r == null) continue;
                    var col = 0;
                    rRow.AddCell(col++, r.RFloorName, style);
                    rRow.AddCell(col++, r.RFileName, style);
                    rRow.AddCell(col++, r.RPath, style);
                    rRow.AddCell(col++, r.RPlanName, style);
                    // Rates are scaled by 100 and printed with two decimals, so 0.756 becomes
                    // "75.60%".
                    rRow.AddCell(col++, string.Format("{0:f2}%", r.InstPassRate * 100), style);
                    rRow.AddCell(col++, string.Format("{0:f2}%", r.ColumnWallPassRate * 100), style);
                    rRow.AddCell(col++, string.Format("{0:f2}%", r.SpacePassRate * 100), style);
                    rRow.AddCell(col++, string.Format("{0:f2}%", r.RCPassRate * 100), style);

                    //规则检查通过情况
                    var rightString = result.IsRight ? "通过" : "不通过";
                    rRow.AddCell(col++, rightString, style);
                    rRow.AddCell(col++, result.RMessage, style);
                }
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }
    }
}
