/*
 * Checks that equipment and equipment-part elements carry the piping and HVAC connectors their
 * family code requires, and writes the failures to a workbook sheet. Check first loads the rule
 * table through GetPreDefineConnectors. It then walks every element of each document from the base
 * check's results and looks up each element's family code in that rule table. Each rule becomes a
 * pair of required domains, and CheckConType marks the result as failing when a required domain
 * has no connectors or has unconnected ones. Export runs after Check and reads the accumulated
 * Results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using static WelraTec.SystemExtensions.EnumExtensions;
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
    internal class ConnectorCheck : ModeCheckBase
    {
        /// <summary>
        /// Rule list rebuilt at the start of every GetCheckResult run and read by GetDefineConType,
        /// so it must be filled before any element is looked up.
        /// </summary>
        private List<DCR_Connector> m_ProDefineConnectors;
        /// <summary>
        /// Marker compared against a rule's PipeConnector and HvacConnector cells; a cell equal to
        /// it means that kind of connector is required.
        /// </summary>
        private string m_HaveConnectorSing = "√";

        public ConnectorCheck() : base()
        {
            Name = "连接件检查";
            RSPecificationSheet.Add("参考-连接件对照表");
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // When the base check failed, its verdict is copied and no element is inspected, so
            // Results gets nothing from this check.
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
            bool bRet = true;
            m_ProDefineConnectors = GetPreDefineConnectors();
            // The foreach casts each base result to QuavadorSignCheckResult, and every element
            // result built from it points back to it through RBase.
            foreach (QuavadorSignCheckResult item in RBase.Results)
            {
                List<ModeCheckResultBase> bTmp = Check(item);
                Results.AddRange(bTmp);
            }
            // All is true on an empty list, so documents with no matching equipment pass.
            bRet = Results.All(t => t.IsRight);
            return bRet;
        }

        private List<ModeCheckResultBase> Check(QuavadorSignCheckResult signResult)
        {
            var ret = new List<ModeCheckResultBase>();

            var pItems = signResult.RDocument.GetRalvanoElements();
            foreach (var item in pItems)
            {
                // Only equipment and equipment parts are examined; every other element yields no
                // result at all.
                if (item.IsEquipment() ||
                    item.IsEquipmentPart())
                {
                    var tmp = GetCheckResult(item);
                    // A null result means no rule matched the family code, and such elements are
                    // left out of the report.
                    if (tmp == null) continue;

                    tmp.RBase = signResult;
                    ret.Add(tmp);
                }
            }
            return ret;
        }

        public List<DCR_Connector> GetPreDefineConnectors()
        {
            var ret = new List<DCR_Connector>();
            var consIn = DataCheckRule.GetPreDefineConnectors();
            foreach (var con in consIn)
            {
                var pName = con.PipeConnector;
                var hName = con.HvacConnector;
                // A rule is kept only if at least one connector column carries the marker; rules
                // with neither column marked are dropped, so their elements are never reported.
                if (pName == m_HaveConnectorSing ||
                    hName == m_HaveConnectorSing)
                {
                    ret.Add(con);

                    // When PName and PCode are both present, a copy of the rule is added under
                    // PCode with the same marks, so elements whose family code equals PCode match
                    // too. FirstOrDefault in GetDefineConType takes the first entry with a
                    // matching code.
                    if (con.PName.IsNotNullEmpty() && con.PCode.IsNotNullEmpty())
                    {
                        var clone = new DCR_Connector()
                        {
                            Code = con.PCode,
                            Name = con.Name,
                            PipeConnector = con.PipeConnector,
                            HvacConnector = con.HvacConnector
                        };

                        ret.Add(clone);
                    }
                }
            }
            return ret;
        }
        
        private ModeCheckResultBase GetCheckResult(Element element)
        {
            if (element == null) return null;
            var ret = new ConnectorCheckResult();
            var code = element.GetFamilyCode();
            var type = GetDefineConType(code);
            // No rule for this code means the element is skipped by returning null.
            if (type == null) return null;

            ret.FamilyName = element.GetFamilyName();
            // A four-character code such as "ABCD" is classed as Equipment; a code of any other
            // length is classed as an equipment part.
            ret.Type = code.Length == 4 ? DCElementType.Equipment : DCElementType.EuipmentPart;
            ret.Id = element.Id.ToString();
            // The result starts as passing, and the two CheckConType calls can only turn it false.
            ret.IsRight = true;
            // Both domains are checked in turn, so one element can collect two messages, for
            // example a missing piping connector and an unconnected HVAC connector.
            CheckConType(ret, element, type.Item1);
            CheckConType(ret, element, type.Item2);
            return ret;
        }

        private Tuple<Domain, Domain> GetDefineConType(string code)
        {
            var con = m_ProDefineConnectors.FirstOrDefault(t => t.Code == code);
            if (con == null) return null;
            var pc = con.PipeConnector;
            var hc = con.HvacConnector;
            // DomainUndefined stands for "not required", and CheckConType ignores it.
            var ret0 = (pc == m_HaveConnectorSing) ? Domain.DomainPiping : Domain.DomainUndefined;
            var ret1 = (hc == m_HaveConnectorSing) ? Domain.DomainHvac : Domain.DomainUndefined;
            return new Tuple<Domain, Domain>(ret0, ret1);
        }

        private void CheckConType(ConnectorCheckResult result, Element fi, Domain domain)
        {   
            if (domain != Domain.DomainUndefined)
            {
                var pcs = fi.GetConnectors(domain);
                // A domain produces at most one message: "missing" when the element has no
                // connectors in it, otherwise "unconnected" when any connector is not connected.
                if (!pcs.Any())
                {
                    result.IsRight = false;
                    // Messages are appended with a trailing semicolon, so findings from both
                    // domains stay in one string.
                    result.RMessage += string.Format("缺少 {0} 连接件;", DomainToString(domain));
                }
                else
                {
                    if (!pcs.All(t => t.IsConnected))
                    {
                        result.IsRight = false;
                        result.RMessage += string.Format("发现 {0}连接件未连接;",DomainToString(domain));
                    }
                }
            }
        }

        /// <summary>
        /// Maps a domain to the label used in messages: water pipe for piping, air duct for HVAC,
        /// and unknown for anything else.
        /// </summary>
        private string DomainToString(Domain domain)
        {
            var ret = "";
            switch (domain)
            {
                case Domain.DomainPiping:
                    ret = "水管";
                    break;
                case Domain.DomainHvac:
                    ret = "风管";
                    break;
                default:
                    ret = "未知";
                    break;
            }

            return ret;
        }

        public override void Export()
        {
            try
            {
                var wk = DCRExport.GetWorkbook(false);
                var sheet = wk.GetSheet(Name);
                // The title row goes at index 2 (row - 1) and counts all results, passing ones
                // included; row is incremented before each data row, so data starts at index 4.
                var row = 3;
                var rowFI = sheet.CreateRow(row - 1);
                rowFI.AddCell(0, string.Format("总检查{0}条数据，未通过检查的如下", Results.Count), DataCheckNPOIStyle.Title);

                //获得所有的结果信息
                foreach (ConnectorCheckResult result in Results)
                {
                    var r = result.RBase as QuavadorSignCheckResult;
                    if (r == null) continue;
                    // Passing results are skipped, so the sheet lists only failures under the
                    // total count.
                    if (result.IsRight) continue;

                    row++;
                    var rRow = sheet.CreateRow(row);
                    var style = result.IsRight ? DataCheckNPOIStyle.Normal : DataCheckNPOIStyle.Error;
                    // Column order is floor, file, path, family name, element category, element
                    // id, verdict, message.
                    rRow.AddCell(0, r.RFloorName, style);
                    rRow.AddCell(1, r.RFileName, style);
                    rRow.AddCell(2, r.RPath, style);
                    rRow.AddCell(3, result.FamilyName, style);
                    rRow.AddCell(4, result.Type.GetDisplay(), style);
                    rRow.AddCell(5, result.Id, style);
                    //检查结果
                    var tRightString = result.IsRight ? "通过" : "不通过";
                    rRow.AddCell(6, tRightString, style);
                    rRow.AddCell(7, result.RMessage, style);
                }
            }
            catch (Exception e)
            {
                // Any exception during export is shown through MessageShowBase and is not
                // rethrown.
                MessageShowBase.Show(e);
            }
        }
    }

    /// <summary>
    /// One result per checked element, holding the family name, category and id used for its export
    /// row; RBase links it to the document result it came from.
    /// </summary>
    internal class ConnectorCheckResult : ModeCheckResultBase
    {
        public string FamilyName { get; set; }
        public DCElementType Type { get; set; }
        public string Id { get; set; }
        public override void Export()
        {
            base.Export();
        }

        public ConnectorCheckResult() : base()
        {

        }
    }
}
