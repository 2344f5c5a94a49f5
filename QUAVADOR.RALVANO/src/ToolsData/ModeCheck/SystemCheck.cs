/*
 * Checks that every mechanical and piping system type in each floor document has a recognised
 * name. GetCheckResult first loads the reference systems from DataCheckRule into m_MEPSystems.
 * Check(signResult) then reads both kinds of system type from the document and turns each into a
 * SystemCheckResult linked back to its floor. A name passes when it equals some reference name,
 * ignoring letter case. Export writes one row per system type with its kind and outcome.
 */
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.MEP;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using NPOI.SS.UserModel;
using ArxOne.MrAdvice.Advice;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class SystemCheck : ModeCheckBase
    {
        /// <summary>
        /// Reference systems. This is filled at the start of GetCheckResult and read by the
        /// per-type overload, so that overload depends on it being loaded first.
        /// </summary>
        List<DCR_MEPSystem> m_MEPSystems;
        public SystemCheck()
        {
            Name = "系统类型名称检查";
            RSPecificationSheet.Add("参考-可识别的系统名称");
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // When the parent check failed, its failure is copied and no system type is read.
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
            // Loaded here so the list is ready before any system type is compared below.
            m_MEPSystems = DataCheckRule.GetMepSystems();

            foreach (QuavadorSignCheckResult signResult in RBase.Results)
            {
                var results = Check(signResult);
                Results.AddRange(results);
            }

            // All returns true on an empty list, so documents with no system types pass.
            var result1 = Results.All(t => t.IsRight);

            return result1;
        }
        /// <summary>
        /// 检查文档中的系统类型是否正确
        /// </summary>
        /// <param name="signResult">模型标识信息</param>
        /// <returns></returns>
        private List<ModeCheckResultBase> Check(QuavadorSignCheckResult signResult)
        {
            var systems = new List<ModeCheckResultBase>();
            
            //读取项目中的系统类型
            var ds = new List<MEPSystemType>();
            // Mechanical types come first, then piping types, and the results keep that order.
            ds.AddRange(signResult.RDocument.GetMechanicalSystemTypes());
            ds.AddRange(signResult.RDocument.GetPipingSystemTypes());

            ds.ForEach(t=>
            {
                var result = GetCheckResult(t);

                result.RBase = signResult;
                systems.Add(result);
            });

            return systems;
        }

        private ModeCheckResultBase GetCheckResult(MEPSystemType system)
        {
            var result = new SystemCheckResult();

            var systemName = system.Name;
            result.RSystemName = systemName;
            // The kind is chosen by runtime type: a MechanicalSystemType gets the duct label, and
            // any other MEPSystemType gets the piping label.
            result.Type = system is MechanicalSystemType ? "风管系统" : "管道系统";
            // The result starts as passing and becomes failing only when no reference name
            // matches.
            result.IsRight = true;

            //根据系统名称比较数据是否正确
            var m = m_MEPSystems.Where(t => SystemNameIsEqual(systemName, t.Name));

            // Example: a type named "Supply Air" matches a reference entry "supply air", while
            // "Supply Air 2" matches nothing and fails.
            if (!m.Any())
            {
                result.IsRight = false;
                result.RMessage = "未知的系统名称，请按照系统类型命名规范修改";
            }

            return result;
        }

        private bool SystemNameIsEqual(string originName, string targetName)
        {
            // Both names are lower-cased and then compared exactly, so only letter case is
            // ignored; spaces and all other characters must match.
            var origin = originName.ToLower();
            var target = targetName.ToLower();

            return origin.Equals(target);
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
                foreach (SystemCheckResult item in this.Results)
                {
                    var itemBase = item.RBase as QuavadorSignCheckResult;

                    if (itemBase == null)
                        continue;

                    startRowIndex += 1;
                    var row = sheet.CreateRow(startRowIndex);
                    // The style is chosen per row, so passing and failing system types are shown
                    // differently.
                    var style = item.IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.Abnormal;

                    row.AddCell(0, itemBase.RFloorName, style);
                    row.AddCell(1, itemBase.RFileName, style);
                    row.AddCell(2, itemBase.RPath, style);
                    row.AddCell(3, item.RSystemName, style);
                    row.AddCell(4, item.Type, style);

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

    class SystemCheckResult : ModeCheckResultBase
    {
        public string RSystemName { get; set; }
        public string Type{ get; set; }
        public override void Export()
        {

            base.Export();
        }
    }
}
