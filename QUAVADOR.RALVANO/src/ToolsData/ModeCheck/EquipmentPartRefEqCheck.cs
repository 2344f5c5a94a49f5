/*
 * Checks that each equipment part in every floor document is attached to a piece of equipment.
 * Check runs only after the parent result RBase passed. For each QuavadorSignCheckResult it takes
 * the document's elements, keeps those for which IsEquipmentPart is true, and asks
 * DalEquipPart.GetPartParentElement for the owning equipment. A part with no owner fails; a found
 * owner passes and its BIM id goes into the message. Export writes every result, passing or
 * failing, as one row per part.
 */
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RevitUtils.Extends;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Security.AccessControl;
using Autodesk.Revit.DB;
using NPOI.SS.UserModel;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Tools;
using ArxOne.MrAdvice.Advice;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class EquipmentPartRefEqCheck : ModeCheckBase
    {
        public EquipmentPartRefEqCheck()
        {
            Name = "部件所在位置检查";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // When the parent check failed, its failure is copied and no part is examined.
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
            foreach (QuavadorSignCheckResult signResult in RBase.Results)
            {
                var document = signResult.RDocument;
                var eles = document.GetRalvanoElements();

                //筛选出部件 
                var parts = eles.Where(t=>t.IsEquipmentPart());

                foreach (var part in parts)
                {
                    var r = GetCheckResult(part);

                    r.RBase = signResult;
                    Results.Add(r);
                }
            }

            // All returns true on an empty list, so documents with no parts pass.
            var result1 = Results.All(t => t.IsRight);

            return result1;
        }

        private ModeCheckResultBase GetCheckResult(Element fi)
        {
            var result = new EquipmentPartRefEqCheckResult();
            result.FamilyName = fi.GetFamilyName();
            result.Id = fi.Id.ToString();

            //获取部件所关联的设备
            var equipment = DalEquipPart.GetPartParentElement(fi);

            // A null owner is the only failing case; the message tells the user the part does not
            // intersect any equipment.
            if (equipment == null)
            {
                result.IsRight = false;
                result.RMessage = "未与设备相交，请检查";
            }
            else
            {
                result.IsRight = true;
                result.RMessage = $"关联设备的id为{equipment.BimID.GetBIMID()}";
            }

            return result;
        }

        public override void Export()
        {
            try
            {
                var book = DCRExport.GetWorkbook(false);
                var sheet = book.GetSheet(this.Name);
                // Rows start at 4 because the index is advanced before each CreateRow. A result
                // whose RBase is not a QuavadorSignCheckResult is skipped without using up a row.
                var startRowIndex = 3;
                foreach (EquipmentPartRefEqCheckResult item in this.Results)
                {
                    var sb = item.RBase as QuavadorSignCheckResult;
                    if (sb == null)
                        continue;

                    startRowIndex += 1;
                    var row = sheet.CreateRow(startRowIndex);
                    // The style is chosen per row, Normal for passing and Abnormal for failing,
                    // because this export keeps both kinds.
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
                MessageShowBase.Show(ex);
            }
        }
    }

    class EquipmentPartRefEqCheckResult : ModeCheckResultBase
    {
        public string Id { get; set; }
        public string FamilyName { get; set; }
        public string CenterXYZ { get; set; }
        public string LocationXYZ { get; set; }

        public override void Export()
        {
            base.Export();
        }
    }
}
