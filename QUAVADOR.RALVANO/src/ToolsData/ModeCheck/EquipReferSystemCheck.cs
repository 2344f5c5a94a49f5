/*
 * Checks that each connector on equipment and equipment-part elements belongs to a piping system
 * type allowed for that element's family code, and writes failing elements to a report sheet.
 * Check runs only when the preceding check in RBase passed. It then loads the allowed-system
 * rules, walks every document in RBase.Results and appends one result per element whose family
 * code has a rule. Elements without a rule produce no result at all. Export reads the accumulated
 * Results and writes only the failing ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.MEP;
using NPOI.SS.UserModel;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.DotNetUtils.Logger;
using ArxOne.MrAdvice.Advice;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    /// <summary>
    ///     设备参考管道系统检查
    /// </summary>
    internal class EquipReferSystemCheck : ModeCheckBase
    {
        /// <summary>
        /// 参考管道系统
        /// </summary>
        private List<DCR_EquipReferSystem> m_EquipReferSystems;


        public EquipReferSystemCheck()
        {
            // Name doubles as the worksheet name that Export looks up in the shared workbook.
            Name = "管网及相关设备检查";
            RSPecificationSheet.Add("参考-管网及相关设备");

        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // When the previous check failed, its failure is copied and nothing here runs, so
            // Results stays untouched.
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
            return;
        }

        private bool GetCheckResult()
        {
            var isRight = true;
            // Rules are loaded before any element is examined because GetReferSystems reads
            // m_EquipReferSystems.
            m_EquipReferSystems = DataCheckRule.GetEquipReferSystems();
            foreach (QuavadorSignCheckResult signResult in RBase.Results)
            {
                var result = Check(signResult);
                Results.AddRange(result);
            }
            // All over an empty list is true, so a run with no ruled elements passes.
            var rights = Results.All(t => t.IsRight);

            return rights;
        }

        private List<ModeCheckResultBase> Check(QuavadorSignCheckResult signResult)
        {
            List<ModeCheckResultBase> results = new List<ModeCheckResultBase>();
            var docu = signResult.RDocument;
            var elements = docu.GetRalvanoElements();
            foreach (var element in elements)
            {
                if (!(element.IsEquipment() || element.IsEquipmentPart())) continue;
                var etr = GetCheckResult(element);
                // A null result means the family code has no rule; such elements are neither
                // counted nor reported.
                if (etr == null) continue;
                etr.RBase = signResult;
                results.Add(etr);
            }
            return results;
        }
        private ModeCheckResultBase GetCheckResult(Element element)
        {
            EquipReferSystemCheckResult result = new EquipReferSystemCheckResult();
            var famCode = element.GetFamilyCode();
            var refSystems = this.GetReferSystems(famCode);
            // An unknown family code yields an empty list, which is the signal to skip the
            // element.
            if (refSystems.Count == 0) return null;
            result.FamilyName = element.GetFamilyName();
            result.Id = element.Id.ToString();

            // The element passes only if no connector sits on a disallowed system type; connectors
            // without a system count in neither list. Example: allowed {A, B}, connectors on
            // system types A and C give pass "A", unpass "C" and IsRight false.
            var connTest = CheckConType(element, refSystems);
            result.IsRight = !connTest.Item2.Any();
            // Names are joined with 、; a type name is added once per connector, so the same name
            // can repeat.
            result.PassConnectorsName += string.Join("、", connTest.Item1.ToArray());
            result.UnPassConnectorsName += string.Join("、", connTest.Item2.ToArray());
            if (!result.IsRight)
            {
                result.RMessage = "连接件所连接的管道系统与规范不一致，请检查";
            }

            return result;
        }

        /// <summary>
        /// 获取对应构件类型应该连接的管道系统列表
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private List<string> GetReferSystems(string code)
        {
            // The first rule whose EquipName equals the code wins; the null-conditional chain
            // turns a missing rule or missing Systems into an empty list.
            var systems = m_EquipReferSystems.FirstOrDefault(t => t.EquipName == code)?.
                Systems ?? new List<string>();
            return systems;

        }
        /// <summary>
        /// 检查构件所有连接件的连接情况
        /// </summary>
        /// <param name="element"></param>
        /// <param name="referSystems"></param>
        /// <returns></returns>
        private Tuple<List<string>, List<string>> CheckConType(Element element, List<string> referSystems)
        {
            List<string> rsPass = new List<string>();
            List<string> rsUnPass = new List<string>();

            var conns = element.GetAllConnectors();
            foreach (var conn in conns)
            {
                try
                {
                    var subSystem = conn.MEPSystem;
                    if (subSystem == null) continue;
                    var typeId = subSystem.GetTypeId();
                    // The name of the system's type element is compared, not the name of the
                    // system instance.
                    var type = element.Document.GetElement(typeId);
                    if (!referSystems.Contains(type.Name))
                    {
                        rsUnPass.Add(type.Name);
                    }
                    else
                    {
                        rsPass.Add(type.Name);

                    }
                }
                catch (Exception)
                {
                    // A connector whose system cannot be read is logged and skipped, so one bad
                    // connector does not abort the rest of the element.
                    Log4Net.Info($"读取连接件系统错误。Id:{element.Id},Path:{element.Document.PathName}");
                };

            }
            return new Tuple<List<string>, List<string>>(rsPass, rsUnPass);
        }



        public override void Export()
        {
            try
            {
                IWorkbook wb = DCRExport.GetWorkbook(false);
                ISheet sheet = wb.GetSheet(Name);
                // The title goes on row index 2, and because rowIdx is incremented before each
                // data row, the first data row lands on index 4.
                var rowIdx = 2 + 1;
                IRow titleRow = sheet.CreateRow(rowIdx - 1);
                // The count in the title includes passing results, while the loop below writes
                // only failing ones.
                titleRow.AddCell(0, $"总检查{Results.Count}条数据，未通过检查的如下", DataCheckNPOIStyle.Title);
                foreach (EquipReferSystemCheckResult item in Results)
                {
                    var signResult = item.RBase as QuavadorSignCheckResult;
                    // Results not tied to a QuavadorSignCheckResult are skipped because the floor,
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
                    dataRow.AddCell(i++, item.PassConnectorsName, stype);
                    dataRow.AddCell(i++, item.UnPassConnectorsName, stype);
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
}
