/*
 * Builds the per-floor results that later checks read through RBase. For each floor selected in
 * the project tree, it creates a QuavadorSignCheckResult holding the floor name, file name, path
 * and plan name, and adds it to Results before validating. Validation of a floor stops at its
 * first failure. The failures are a missing model file, no tagged floor plan or several, a plan
 * name outside the pattern, a missing RF level, or an RF level that fails the elevation
 * comparison. Each result resolves its document lazily from its path, and the overall verdict is
 * whether every result passed.
 */
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    /// <summary>
    /// Checks each selected floor's model for exactly one floor plan whose name contains
    /// "-quavador", that the name matches the floor naming pattern, and that an RF level sits at or
    /// above that plan's level.
    /// </summary>
    public class QuavadorSignCheck : ModeCheckBase
    {
        /// <summary>
        /// Margin value copied into each result's Redundant property; this class does not otherwise
        /// use it.
        /// </summary>
        private double redundant;
        public QuavadorSignCheck(double redundant = 500)
        {
            Name = "楼层平面图命名规范检查";
            this.redundant = redundant;
            RIsReadOnly = true;
            RIsChecked = true;
        }

        [DataCheckProcessAspect]
        public override bool Check() => IsRight = CheckQuavadorSign();

        private bool CheckQuavadorSign()
        {
            var isright = true;

            var list = DalProjectTree.GetSelectedFloors(false);

            foreach (var item in list)
            {
                var resusl = new QuavadorSignCheckResult()
                {
                    Redundant = redundant
                };
                // Adding the result before any validation gives every selected floor a row,
                // including floors that fail.
                Results.Add(resusl);

                resusl.RFloorName = item.ToString();
                resusl.RFileName = item.RevitName + ".rvt";
                resusl.RPath = item.FullPath;
                // "-" stays as the plan name whenever no single tagged plan is found.
                resusl.RPlanName = "-";

                if (item.IsMissFile) {
                    resusl.IsRight = false;
                    isright = resusl.IsRight;
                    resusl.RMessage = "缺少模型文件";
                    continue;
                }

                // RDocument looks up the document by RPath, so RPath must already be set above.
                var doc = resusl.RDocument;
                var plans = doc.GetElements<ViewPlan>().Where(t =>
                t.ViewType == ViewType.FloorPlan &&
                t.Name.Contains("-quavador"));

                // Exactly one tagged floor plan is required; none and several fail with different
                // messages.
                if (!plans.Any()) {
                    resusl.IsRight = false;
                    isright = resusl.IsRight;
                    resusl.RMessage = "缺少saga标记";
                    continue;
                } else if(plans.Count()!=1) {
                    resusl.IsRight = false;
                    isright = resusl.IsRight;
                    resusl.RMessage = "有多个saga标记";
                    continue;
                }

                var plan = plans.FirstOrDefault();
                var planname = plan.Name;
                resusl.RPlanName = planname;
                // The elevation of the tagged plan's level becomes HBase, the reference height
                // that the RF level is compared with below.
                resusl.HBase = plan.GenLevel.Elevation;

                // Accepts names such as B1-quavador, F12-quavador, F3M-quavador, F3M2-quavador,
                // RF-quavador or RFM1-quavador. Floor numbers must not start with 0, so F0 and F01
                // fail.
                string reg = "^([BF][1-9]\\d*M?\\d?|RFM?\\d?)-quavador$";
                // The pattern is anchored and case-sensitive, so the whole name must match; for
                // example "f1-quavador" or "F1-quavador-copy" fails.
                var issagasign = Regex.IsMatch(planname, reg);
                if (issagasign)
                {
                    // The floor's sequence is recorded only for plans whose name passes the
                    // pattern.
                    resusl.RSequence = item.Sequence;
                    var levels = doc.GetLevels();
                    // Either "RF" or "RF-quavador" counts as the roof level; if several match,
                    // only the first one found is used.
                    var rfl = levels.FirstOrDefault(t => Regex.IsMatch(t.Name, "^RF(-quavador)?$"));

                    // The overall result is taken from Results.All at the end, so failures set
                    // only on the result here still fail the check.
                    if (rfl == null) {
                        resusl.IsRight = false;
                        resusl.RMessage = "缺少RF标高";
                        continue;
                    } else {
                        // Elevations are in Revit internal units (feet); IsThanEq gets 0.01 as its
                        // third argument, and only an explicit true passes.
                        if (rfl.Elevation.IsThanEq(resusl.HBase, 0.01)==true) {
                            resusl.IsRight = true;
                            continue;
                        } else {
                            resusl.IsRight = false;
                            resusl.RMessage = "RF标高的位置不正确，请检查";
                            continue;
                        }
                    }
                }
                else
                {
                    resusl.IsRight = false;
                    isright = resusl.IsRight;
                    resusl.RMessage = $"楼层 {planname} 不符合楼层命名规范";
                    continue;
                }
            }

            // Since Results holds every selected floor, one failing floor fails the whole check;
            // with no selected floors All returns true.
            var alll = Results.All(t => t.IsRight);

            return alll;
        }

        public override void Correct()
        {
            throw new NotImplementedException();
        }

        public override void Export()
        {
            try
            {
                var workbook = DCRExport.GetWorkbook(true);
                var sheet = workbook.GetSheet(Name);
                // Data starts at zero-based row 5, and the six columns hold floor, file, path,
                // plan name, pass text and message.
                var rows = 4;
                foreach (QuavadorSignCheckResult result in Results) {
                    rows++;
                    var newRow = sheet.CreateRow(rows);
                    var npss = result.IsRight ? DataCheckNPOIStyle.BASE : DataCheckNPOIStyle.WRONG;
                    
                    newRow.AddCell(0, result.RFloorName,npss);
                    newRow.AddCell(1, result.RFileName, npss);
                    newRow.AddCell(2, result.RPath, npss);
                    newRow.AddCell(3, result.RPlanName, npss);
                    var ispassstr = result.IsRight ? "通过" : "不通过";
                    newRow.AddCell(4, ispassstr, npss);
                    newRow.AddCell(5, result.RMessage, npss);
                }
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }

        }
    }

    /// <summary>
    /// Per-floor result whose document and floor name later checks read through their RBase.
    /// </summary>
    class QuavadorSignCheckResult : ModeCheckResultBase {
        Document m_RDocument;
        public Document RDocument {
            get {
                // Re-fetches the document by path when none is cached or the cached one is no
                // longer a valid Revit object, for example after it was closed.
                if (m_RDocument == null || !m_RDocument.IsValidObject)
                {
                    m_RDocument = DocumentQueue.FindDocument(RPath);
                }
                return m_RDocument;
            }
        }

        public string RFloorName { get; set; }
        public string RFileName { get; set; }
        public string RPath { get; set; }
        public string RPlanName { get; set; }
        public int RSequence { get; set; }
        public double HBase { get; set; }
        public double RCPassRate { get; set; }
        public double ColumnWallPassRate { get; set; }
        public double SpacePassRate { get; set; }
        public double InstPassRate { get; set; }

        public double Redundant { get; set; }

        public override void Export() {
            base.Export();
            
        }
    }
}
