/*
 * Checks that each equipment or equipment-part element in every document from the base check's
 * results lies in a space, and writes the elements that do not to a workbook sheet. For each
 * document, Check collects the valid spaces once. It then asks each equipment element for its
 * reference space among them and records one result per element. The overall verdict is true only
 * when every element found a space. Export runs afterwards and lists the failures under a title
 * row with the total count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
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
    class EquipmentInSpaceCheck : ModeCheckBase
    {
        public EquipmentInSpaceCheck() : base()
        {
            Name = "未在空间中的设备";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // When the base check failed, its verdict is copied and no document is inspected.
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

        bool GetCheckResult()
        {
            bool bRet = true;
            foreach (QuavadorSignCheckResult item in RBase.Results)
            {
                var doc = item.RDocument;
                var items = doc.GetRalvanoElements();
                var eqs = items.Where(t => t.IsEquipment() || t.IsEquipmentPart());
                // Spaces are gathered once per document, filtered to objects still valid, and
                // reused for every equipment element of that document.
                var sps = doc.GetSpaces().Where(t => t.IsValidObject).ToList();
                foreach (var eq in eqs)
                {
                    // Every equipment element gets a result here; nothing is skipped, so the total
                    // count in the export equals the number of elements checked.
                    var tmp = GetCheckResult(eq, sps);
                    tmp.RBase = item;
                    Results.Add(tmp);
                }
            }

            // All over an empty list is true, so documents without equipment pass.
            bRet = Results.All(t => t.IsRight);
            return bRet;
        }

        ModeCheckResultBase GetCheckResult(Element fi, List<Space> spaces )
        {
            var r = new EquipmentInSpaceCheckResult();
            r.FamilyName = fi.GetFamilyName();
            r.Id = fi.Id.ToString();
            // GetReferenceSpace picks the element's space from the supplied list; a null means no
            // space was found, and the element fails.
            var sp = fi.GetReferenceSpace(spaces);
            if (sp == null)
            {
                r.IsRight = false;
                r.RMessage = "请检查设备是否在空间中" ;
            }
            else
            {
                r.IsRight = true;
                // A passing result still records the id of the space it was matched to.
                r.RMessage = string.Format("关联空间的id为{0}", sp.Id);
            }

            return r;
        }

        public override void Export()
        {
            try
            {
                var wk = DCRExport.GetWorkbook(false);
                var sheet = wk.GetSheet(Name);
                // The title row is written at index 2, and data rows begin at index 4 because row
                // is incremented before each row is created.
                var row = 3;
                var rowFI = sheet.CreateRow(row - 1);
                rowFI.AddCell(0, string.Format("总检查{0}条数据，未通过检查的如下", Results.Count), DataCheckNPOIStyle.Title);

                //获得所有的结果信息
                foreach (EquipmentInSpaceCheckResult result in Results)
                {
                    var r = result.RBase as QuavadorSignCheckResult;
                    if (r == null) continue;
                    // Passing results are skipped, so only elements outside any space are listed.
                    if (result.IsRight) continue;

                    row++;
                    var rRow = sheet.CreateRow(row);
                    var style = result.IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.Error;
                    // Column order is floor, file, path, family name, element id, verdict,
                    // message.
                    rRow.AddCell(0, r.RFloorName, style);
                    rRow.AddCell(1, r.RFileName, style);
                    rRow.AddCell(2, r.RPath, style);
                    rRow.AddCell(3, result.FamilyName, style);
                    rRow.AddCell(4, result.Id, style);
                    //检查结果
                    var tRightString = result.IsRight ? "通过" : "不通过";
                    rRow.AddCell(5, tRightString, style);
                    rRow.AddCell(6, result.RMessage, style);
                }
            }
            catch (Exception e)
            {
                MessageShowBase.Show(e);
            }
        }
    }

    /// <summary>
    /// One result per equipment element, carrying the family name and element id for its export
    /// row.
    /// </summary>
    internal class EquipmentInSpaceCheckResult : ModeCheckResultBase
    {
        public string FamilyName { get; set; }
        public string Id { get; set; }
        public override void Export()
        {
            base.Export();
        }

        public EquipmentInSpaceCheckResult() : base()
        {
        }
    }
}
