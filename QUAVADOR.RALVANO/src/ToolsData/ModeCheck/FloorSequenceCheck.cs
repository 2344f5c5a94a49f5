/*
 * Checks that the floor files, in the order the parent result RBase lists them, have strictly
 * falling base elevations. CheckFloorSequence compares each neighbouring pair of HBase values and
 * adds one FloorSequenceCheckResult per floor. Check then stamps the single overall outcome onto
 * every one of those results and sets the shared message. Export writes one row per floor with its
 * plan name, elevation and sequence number, and writes the overall status and message once, in
 * columns 6 and 7 of the first row.
 */
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using Newtonsoft.Json;
using System;
using NPOI.SS.UserModel;
using QUAVADOR.RevitUtils.Extends;
using ArxOne.MrAdvice.Advice;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class FloorSequenceCheck : ModeCheckBase
    {
        public FloorSequenceCheck()
        {
            Name = "楼层标高与楼层顺序号检查";
            RIsNeedTwoMoreFloors = true;
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // When the parent check failed, its failure is copied and no elevation is compared.
            if (!RBase.IsRight)
            {
                IsRight = RBase.IsRight;
                return IsRight;
            }

            IsRight = CheckFloorSequence();
            // Per-floor results have no verdict of their own; each copies the whole-list outcome,
            // so one bad pair marks every floor as failing.
            Results.ForEach(t=>
            {
                t.IsRight = IsRight;
            });
            RMessage = IsRight ? "" : "楼层文件当前层标高排序与物理世界的楼层顺序号排序规则不一致，请检查";
            return IsRight;
        }

        public override void Correct()
        {
        }

        /// <summary>
        /// 检查当前楼层标高排序与物理世界的楼层顺序号排序规则是否一致 一致返回true
        /// </summary>
        /// <returns></returns>
        private bool CheckFloorSequence()
        {
            var result = true;

            // With zero or one floor there is nothing to compare, and the check passes.
            if (RBase.Results.Count > 1)
            {
                var collectCount = RBase.Results.Count;

                for (int i = 0; i < collectCount - 1; i++)
                {
                    // Worked example: elevations 9, 6, 3 pass because each next value is lower.
                    // Elevations 9, 9, 3 fail at the first pair, because an equal elevation counts
                    // as out of order, and the loop stops there.
                    var itemBase = RBase.Results[i] as QuavadorSignCheckResult;
                    var itemSelBase = RBase.Results[i + 1] as QuavadorSignCheckResult;
                    //后一项标高不低于当前项标高 则结束循环
                    if (itemSelBase.HBase >= itemBase.HBase)
                    {
                        result = false;
                        break;
                    }
                }
            }

            // Results is filled for every floor even when the comparison fails, so Export has one
            // row per floor.
            RBase.Results.ForEach(t=>
            {
                Results.Add(new FloorSequenceCheckResult()
                {
                    RBase = t
                });
            });

            return result;
        }

        public override void Export()
        {
            var book = DCRExport.GetWorkbook(false);
            try
            {
                var sheet = book.GetSheet(this.Name);
                var startRowIndex = 3;
                IRow firstRow = null;
                // A single style is used for all rows, chosen from the overall outcome.
                var style = IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.Abnormal;
                foreach (var item in Results)
                {
                    startRowIndex += 1;
                    var row = sheet.CreateRow(startRowIndex);
                    // The first row is recorded before the type test below, so a row created for a
                    // result that is then skipped can still be the first row.
                    if (firstRow == null)
                        firstRow = row;

                    var itemBase = item.RBase as QuavadorSignCheckResult;

                    if (itemBase == null)
                        continue;

                    row.AddCell(0, itemBase.RFloorName, style);
                    row.AddCell(1, itemBase.RFileName, style);
                    row.AddCell(2, itemBase.RPath, style);
                    row.AddCell(3, itemBase.RPlanName, style);
                    // HBase is converted with FromApi and then MmToM, and printed with two
                    // decimals.
                    row.AddCell(4, itemBase.HBase.FromApi().MmToM().ToString("f2"), style);
                    row.AddCell(5, itemBase.RSequence.ToString(), style);
                }

                if (firstRow != null)
                {
                    var firstIndex = firstRow.RowNum;
                    // Columns 6 and 7 are handled over the span from the first written row to the
                    // last, and the status and message are written only in the first row. For
                    // three floors that is rows 4 to 6, with the text in row 4.
                    sheet.MarginCellAndBorder(firstIndex, startRowIndex, 6, 6);
                    sheet.MarginCellAndBorder(firstIndex, startRowIndex, 7, 7);

                    var rightStyle = IsRight ? "通过" : "不通过";
                    firstRow.AddCell(6, rightStyle, style, true);
                    firstRow.AddCell(7, RMessage, style, true);
                }
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }
    }

    class QuavadorPositionCheckCheckResult : ModeCheckResultBase
    {


        public override void Export()
        {
            base.Export();
        }
    }

    class FloorSequenceCheckResult : ModeCheckResultBase
    {


        public override void Export()
        {
            base.Export();
        }
    }
}
