/*
 * Checks every structural column in each floor document listed by the parent result RBase, and
 * passes a column only when its integer value read for WALL_KEY_REF_PARAM is 1. Check does nothing
 * unless RBase passed; it then adds one ColumnCheckResult per column to Results. Each result is
 * linked back to its floor's QuavadorSignCheckResult, so Export can write the floor name, file and
 * path beside the column. Export writes a count summary and then lists only the failing columns.
 */
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RevitUtils.Extends;
using Newtonsoft.Json;
using System;
using System.Linq;
using Autodesk.Revit.DB;
using NPOI.SS.UserModel;
using ArxOne.MrAdvice.Advice;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class ColumnCheck : ModeCheckBase
    {
        public ColumnCheck()
        {
            // Export also looks up its worksheet by this name.
            Name = "柱边界检查";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // When the parent check failed, this check takes over its failure without looking at
            // any column, and adds nothing to Results.
            if (!RBase.IsRight)
            {
                IsRight = RBase.IsRight;
                return IsRight;
            }

            IsRight = GetCheckResult();
            return IsRight;
        }

        public override void Correct()
        {
        }

        private bool GetCheckResult()
        {
            // The foreach casts each parent result to QuavadorSignCheckResult, so an entry of any
            // other type throws InvalidCastException.
            foreach (QuavadorSignCheckResult signResult in RBase.Results)
            {
                var document = signResult.RDocument;
                var columns = document.GetElements<FamilyInstance>(BuiltInCategory.OST_StructuralColumns);

                foreach (var column in columns)
                {
                    var r = GetCheckResult(column);

                    r.RBase = signResult;
                    Results.Add(r);
                }
            }

            // All returns true on an empty list, so a set of documents with no structural columns
            // passes.
            var result1 = Results.All(t => t.IsRight);

            return result1;
        }

        private ModeCheckResultBase GetCheckResult(FamilyInstance fi)
        {
            var result = new ColumnCheckResult();

            result.FamilyName = fi.GetFamilyName();
            result.Id = fi.Id.ToString();

            //获取当前选中元素的 房间边界
            var p = fi.GetParameterInteger(BuiltInParameter.WALL_KEY_REF_PARAM);

            // Only the exact value 1 passes; 0 or any other value fails with the
            // unchecked-property message.
            if (p == 1)
            {
                result.IsRight = true;
            }
            else
            {
                result.IsRight = false;
                result.RMessage = "柱的房间边界属性 未勾选";
            }

            return result;
        }

        public override void Export()
        {
            try
            {
                var book = DCRExport.GetWorkbook(false);
                var sheet = book.GetSheet(this.Name);
                // The summary line goes in row 2. Failures start at row 4 because the index is
                // advanced before each row is created, so the first failure lands in row 4 and the
                // second in row 5.
                var startRowIndex = 3;

                var row1 = sheet.CreateRow(startRowIndex - 1);
                row1.AddCell(0, $"总检查{this.Results.Count}条数据，未通过检查的如下", 
                    DataCheckNPOIStyle.Title);

                foreach (ColumnCheckResult item in this.Results)
                {
                    var sb = item.RBase as QuavadorSignCheckResult;
                    if (sb == null)
                        continue;

                    if (item.IsRight)
                        continue;

                    startRowIndex += 1;
                    var row = sheet.CreateRow(startRowIndex);
                    // Passing results were skipped above, so every row written here gets the
                    // Abnormal style and the failing label.
                    var style = item.IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.Abnormal;

                    row.AddCell(0, sb.RFloorName, style);
                    row.AddCell(1, sb.RFileName, style);
                    row.AddCell(2, sb.RPath, style);
                    row.AddCell(3, item.FamilyName, style);
                    row.AddCell(4, item.Id, style);

                    var right = item.IsRight ? "通过" : "不通过";
                    row.AddCell(5, right, style);
                    row.AddCell(6, item.RMessage, style);
                }
                
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user instead of propagating. This includes a null
                // sheet when no sheet has this check's name.
                MessageShowBase.Show(ex);
            }
        }
    }

    class ColumnCheckResult : ModeCheckResultBase
    {
        public string FamilyName { get; set; }
        public string Id { get; set; }

        public override void Export()
        {
            base.Export();
        }
    }
}
