/*
 * Checks that each floor document in RBase's results uses millimetres as its length unit. It
 * creates one UnitCheckResult per floor, linked back to that floor result through RBase. The
 * verdict is true only when every floor passes. If the earlier check failed, this one copies that
 * failure without opening any document. Export reads floor name, file name and path from the
 * linked floor result.
 */
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using System;
using System.Linq;
using System.Windows.Forms;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class UnitCheck : ModeCheckBase
    {
        public UnitCheck()
        {
            Name = "项目长度单位检查";
        }

        [DataCheckProcessAspect]
        public override bool Check() => IsRight = IsRightOfPrUnit();

        public void Correct()
        {
            throw new NotImplementedException();
        }

        public override void Export()
        {
            // The workbook is fetched outside the try, so a failure here is not caught by the
            // handler below.
            var workbook = DCRExport.GetWorkbook(false);
            try
            {
                var sheet = workbook.GetSheet(Name);
                // rows is incremented before CreateRow, so data starts at zero-based row 4.
                var rows = 3;
                NPOI.SS.UserModel.IRow newRow = null;
                foreach (ModeCheckResultBase result in Results)
                {
                    rows++;
                    var npss = result.IsRight ? DataCheckNPOIStyle.BASE : DataCheckNPOIStyle.WRONG;
                    newRow = sheet.CreateRow(rows);
                    // Floor name, file and path come from the linked floor result, since
                    // UnitCheckResult holds only the verdict and message.
                    if (!(result.RBase is QuavadorSignCheckResult pr)) { continue; }
                    newRow.AddCell(0, pr.RFloorName, npss);
                    newRow.AddCell(1, pr.RFileName, npss);
                    newRow.AddCell(2, pr.RPath, npss);
                    var ispassstr = result.IsRight ? "通过" : "不通过";
                    newRow.AddCell(3, ispassstr, npss);
                    newRow.AddCell(4, result.RMessage, npss);
                }
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
        }

        private bool IsRightOfPrUnit()
        {
            // Without the earlier check's floor results there are no documents to inspect, so its
            // failure is copied.
            if(!RBase.IsRight)
            {
                IsRight = RBase.IsRight;
                return IsRight;
            }

            var ismodel = true;
            foreach (QuavadorSignCheckResult item in RBase.Results)
            {
                // RDocument resolves the document from the floor's path on first use or when the
                // cached one is invalid.
                var isunit = item.RDocument.IsLengthMMUnit();
                var newresult = new UnitCheckResult()
                {
                    RBase = item,
                };
                Results.Add(newresult);
                newresult.IsRight = isunit;
                if (!isunit)
                {
                    newresult.RMessage = "单位异常，请修改长度单位为毫米（mm）";
                    ismodel = isunit;
                }
            }
            // Recomputed over all results: one floor in another unit fails the check, and with no
            // floors All returns true.
            IsRight = Results.All(t => t.IsRight);
            return IsRight;
        }
    }

    class UnitCheckResult : ModeCheckResultBase {
        public override void Export() {
            base.Export();
        }
    }
}
