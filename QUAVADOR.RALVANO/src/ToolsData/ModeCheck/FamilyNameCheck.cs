/*
 * Finds, for every floor document in RBase's results, the family instances in each category
 * returned by DataCheckRule.GetCodeCheckCategories, and classifies each family as equipment,
 * equipment part or beacon. Any family that is none of these fails. Each document yields one
 * result per family name, judged by its first instance. GroupByFamilyName then merges these
 * results by family name into one row per family that lists the floors using it. The merged rows
 * go into Results with failing rows first, and Export writes them to the sheet named after this
 * check.
 */
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Extend;
using static WelraTec.SystemExtensions.EnumExtensions;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.MEP;
using System;
using System.Collections.Generic;
using System.Linq;
namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class FamilyNameCheck : ModeCheckBase {
        public FamilyNameCheck() {
            Name = "设备族编码检查";
            RSPecificationSheet.Add("参考-revit分类");
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // This check reads the floor documents from RBase's results, so when that earlier
            // check failed it copies the failure and scans nothing.
            if (!RBase.IsRight)
            {
                IsRight = RBase.IsRight;
                return IsRight;
            }
            return IsRight = FamilyNameCodeCheck();
        }

        public override void Correct()
        {
            throw new NotImplementedException();
        }

        private bool FamilyNameCodeCheck() {
            var checkcategory = DataCheckRule.GetCodeCheckCategories();

            List<FamilyNameCheckResult> aresults = new List<FamilyNameCheckResult>();

            foreach (QuavadorSignCheckResult pr in RBase.Results) {
                var doc = pr.RDocument;
                var cts = doc.Settings.Categories;
                foreach (var item in checkcategory)
                {
                    try {
                        // Categories are looked up by name in each document's own category
                        // collection; a name the document lacks gives null and the category is
                        // skipped.
                        var ct = cts[item.Name];
                        if (ct == null)
                        {
                            continue;
                        }

                        // Built-in categories use their BuiltInCategory enum value as their
                        // element id, so the integer id is cast back to the enum to filter
                        // instances.
                        var cata = (BuiltInCategory)ct.Id.IntegerValue;
                        var all = doc.GetElements<FamilyInstance>(cata);
                        // Only the first instance in each family group is classified, so one
                        // result stands for the whole family within this document.
                        var vs = all.GroupBy(t => t.GetFamilyName());
                        foreach (var gitem in vs)
                        {
                            var gi = gitem.ToList();
                            var v = gi.FirstOrDefault();
                            if (v is FamilyInstance fi)
                            {
                                var re = GetCheckResult(fi) as FamilyNameCheckResult;
                                if (re == null) { continue; }
                                // Linking the result to its floor result lets GroupByFamilyName
                                // list the floor names later.
                                re.RBase = pr;
                                // The instance id set by GetCheckResult is replaced with "-"
                                // because the row represents a family, not one instance.
                                re.Id = "-";
                                aresults.Add(re);
                            }
                        }
                    } catch(Exception ex) {
                        Console.WriteLine(ex);
                    }
                }
            }

            GroupByFamilyName(aresults);

            // bool.CompareTo orders false before true, so failing families come first in the
            // export.
            Results.Sort(new CommonComparer<ModeCheckResultBase>((x, y) => x.IsRight.CompareTo(y.IsRight)));
            var alll = Results.All(t => t.IsRight);
            return alll;
        }

        /// <summary>
        /// Tries equipment, then equipment part, then beacon; the first match sets Type and passes,
        /// and a family matching none fails with a message to check its name code.
        /// </summary>
        private ModeCheckResultBase GetCheckResult(FamilyInstance fi)
        {
            FamilyNameCheckResult check = new FamilyNameCheckResult();
            check.FamilyName = fi.GetFamilyName();
            check.Id = fi.Id.ToString();
            if (fi.IsEquipment())
            {
                check.IsRight = true;
                check.Type = DCElementType.Equipment;
            }
            else if (fi.IsEquipmentPart())
            {
                check.IsRight = true;
                check.Type = DCElementType.EuipmentPart;
            }
            else if (fi.IsBeacon())
            {
                check.IsRight = true;
                check.Type = DCElementType.Beacon;
            }
            else
            {
                check.IsRight = false;
                check.Type = DCElementType.None;
                check.RMessage = "请检查族名称编码是否符合要求";
            }

            return check;
        }

        private void GroupByFamilyName(List<FamilyNameCheckResult> modes)
        {
            // Example: family A found on floors F1 and F2 gives two per-document results, which
            // merge into one row whose message lists F1、F2. Type and IsRight are taken from the
            // first result in the group only.
            var vs = modes.GroupBy(t => t.FamilyName);
            foreach (var item in vs)
            {
                var vlist = item.ToList();
                var val = vlist.FirstOrDefault();
                if (val == null) { continue; }
                var rval = new FamilyNameCheckResult();
                rval.FamilyName = item.Key;
                rval.Type = val.Type;
                rval.IsRight = val.IsRight;
                // RBase is cast through object to QuavadorSignCheckResult; it holds the floor
                // result assigned in FamilyNameCodeCheck.
                rval.RMessage = $"使用到该设备族的楼层：{ string.Join("、", item.Select(t => ((QuavadorSignCheckResult)(object)t.RBase).RFloorName).ToArray()) }";
                Results.Add(rval);
            }
        }

        public override void Export()
        {
            try
            {
                var workbook = DCRExport.GetWorkbook(false);
                var sheet = workbook.GetSheet(Name);
                // rows is incremented before each CreateRow, so data starts at zero-based row 4
                // and rows 0 to 3 are left untouched.
                var rows = 3;
                // The foreach casts each result to FamilyNameCheckResult; any exception in this
                // loop is caught and shown to the user instead of being thrown.
                foreach (FamilyNameCheckResult result in Results)
                {
                    rows++;
                    var newRow = sheet.CreateRow(rows);
                    var npss = result.IsRight ? DataCheckNPOIStyle.BASE : DataCheckNPOIStyle.WRONG;

                    int ds = 0;
                    newRow.AddCell(ds++, result.FamilyName, npss);
                    newRow.AddCell(ds++, result.Type.GetDisplay(), npss);
                    var ispassstr = result.IsRight ? "通过" : "不通过";
                    newRow.AddCell(ds++, ispassstr, npss);
                    newRow.AddCell(ds++, result.RMessage, npss);
                }
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }

        }
    }
}
