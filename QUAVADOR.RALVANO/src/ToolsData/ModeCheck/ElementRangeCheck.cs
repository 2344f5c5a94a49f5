/*
 * Checks, floor by floor, that the elements in each floor's Revit document stay inside that
 * floor's height band, then records pass rates and exports the failures. Check runs only when the
 * preceding check held in RBase passed. GetCheckResult walks RBase.Results, and for each floor
 * SetFloorBaseTopRange first fills the shared fields m_HTop and m_HSandwishs, then every element
 * is judged against them. This makes the per-floor order of these calls binding. Walls, spaces and
 * columns must start at the floor base and end at the top or at a mezzanine level, within the
 * floor's tolerance; equipment, equipment parts and beacons must lie between base and top.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using static WelraTec.SystemExtensions.EnumExtensions;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RevitUtils.Extends;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class ElementRangeCheck : ModeCheckBase
    {

        public ElementRangeCheck()
        {
            // Name is also the sheet name that Export looks up in the workbook.
            Name = "构件范围检查";
        }

        [DataCheckProcessAspect]
        public override bool Check()
        {
            // A failed preceding check is carried over unchanged, and no element is examined.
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
            var result = true;
            foreach (QuavadorSignCheckResult sign in RBase.Results)
            {
                // Each floor appends its element results to the shared Results and writes its pass
                // rates into its own sign result.
                CheckCurrentFloor(sign);
            }
            // The verdict covers every result from every floor, so one failing element anywhere
            // fails the whole check.
            var isright = Results.All(t => t.IsRight);

            return isright;
        }

        private void CheckCurrentFloor(QuavadorSignCheckResult signResult)
        {
            Document doc = signResult.RDocument;
            // If the floor range cannot be set, no element is checked. The rates below then find
            // no results for this floor and all become 1.
            if (SetFloorBaseTopRange(doc, signResult))
            {
                var elements = doc.GetAllElements(false);
                foreach (var element in elements)
                {
                    var result = GetCheckResult(signResult, element);
                    // Elements outside the checked categories come back null. They are not
                    // recorded and do not count toward any rate.
                    if(result!=null)
                    Results.Add(result);
                }
            }
            CalcRCPassRate(signResult);
        }

        private void CalcRCPassRate(QuavadorSignCheckResult signResult)
        {
            // Takes a filter and returns the share of this floor's matching results that passed.
            // When nothing matches, the rate is 1 rather than a division by zero.
            Func<Func<ModeCheckResultBase, bool>, double> calcResult = condition =>
              {
                  var rate = 1d;
                  var tmp = Results.Where(t => t.RBase == signResult).Where(condition);
                  var count = tmp.Count();
                  if (count > 0)
                  {
                      var rightResutls = tmp.Where(t => t.IsRight);
                      var rCount = rightResutls.Count();
                      // For example, 8 passing out of 10 matching results gives 0.8.
                      rate = 1d * rCount / count;
                  }
                  return rate;
              };
            // Results accumulate over all floors, so calcResult keeps this floor's only; this rate
            // counts all of them, the group rates below one group each.
            var rate = calcResult(t => true);
            signResult.RCPassRate = rate;
            // The cast to ElementRangeCheckResult relies on this check adding only that result
            // type to Results.
            signResult.ColumnWallPassRate = calcResult(t => new DCElementType[] { DCElementType.Wall,DCElementType.Column}.Contains(((ElementRangeCheckResult)t).RType));
            signResult.SpacePassRate = calcResult(t => ((ElementRangeCheckResult)t).RType == DCElementType.Space);
            signResult.InstPassRate = calcResult(t => new DCElementType[] { DCElementType.Equipment, DCElementType.EuipmentPart ,DCElementType.Beacon}.Contains(((ElementRangeCheckResult)t).RType));
        }


        /// <summary>
        /// Shared across floors: SetFloorBaseTopRange overwrites them for each floor before that
        /// floor's elements are judged.
        /// </summary>
        double m_HTop = 0;
        double m_HBase = 0;
        List<double> m_HSandwishs=new List<double>();
        private bool SetFloorBaseTopRange(Document doc, QuavadorSignCheckResult result)
        {
            bool isSuccess = true;
            try
            {
                m_HBase = result.HBase;
                m_HSandwishs = new List<double>();
                var sFName = result.RFloorName;
                var levels = doc.GetLevels();
                // Keeps only the level names the band logic understands, such as B1, F12, F3M,
                // F3M2, RF or RFM1.
                var filterLevels = levels.Where(t => System.Text.RegularExpressions.Regex.IsMatch(t.Name, $"{@"^([BF][1-9]\d*M?\d?|RFM?\d?)$"}")).ToList();
                Func<string, bool> isSandwishLevel = str =>
                {
                    // Mezzanine names are those with an M, such as F3M or RFM2, and not F3 or RF.
                    return System.Text.RegularExpressions.Regex.IsMatch(str, $"{@"^([BF][1-9]\d*M\d?|RFM\d?)$"}");
                };
                // The roof floor has no upper bound.
                if (sFName == "RF")
                {
                    m_HTop = double.MaxValue;
                }
                else
                {
                    // Walks the qualifying levels in the order GetLevels returns them and stops at
                    // the first level that is not a mezzanine. For example, with base 6.0 and
                    // levels F2M at 7.5 and F3 at 9.0, the top becomes 9.0 and 7.5 is recorded as
                    // a mezzanine.
                    var lis = filterLevels.Where(t => t.Elevation.IsThan(m_HBase, 0));
                    foreach (var item in lis)
                    {
                        m_HTop = item.Elevation;
                        if (isSandwishLevel(item.Name))
                            m_HSandwishs.Add(item.Elevation);
                        else
                        {
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // On failure the caller skips every element of this floor.
                isSuccess = false;
            }
            return isSuccess;
        }

        private ModeCheckResultBase GetCheckResult(QuavadorSignCheckResult signResult, Element element)
        {
            var result = new ElementRangeCheckResult();
            result.RBase = signResult;
            result.FamilyName = element.GetFamilyName();
            result.Id = element.Id.ToString();
            try
            {
                var hBase = signResult.HBase;
                var hTop = m_HTop;
                // The floor's tolerance, converted with ToApi so that it matches the element
                // heights it is compared with.
                var red = signResult.Redundant.ToApi();
                double hObject = 0;
                double zt = 0;
                var isRange = false;
                bool isSandwish = false;
                var isground = false;
                // RType is set before any height is read, so a result that fails inside the catch
                // still reports its category.
                if (element is Wall wall)
                {
                    isground = true;
                    result.RType = DCElementType.Wall;
                    hObject = wall.GetBaseStaticHeight();
                    zt = wall.GetTopStaticHeight();
                }
                else if (element.IsSpace())
                {
                    var space = element as Space;
                    isground = true;
                    result.RType = DCElementType.Space;
                    hObject = space.GetBaseStaticHeight();
                    zt = space.GetTopStaticHeight();
                }
                else if (element is FamilyInstance)
                {
                    if (element.IsAllColumn())
                    {
                        var column = element as FamilyInstance;
                        isground = true;
                        result.RType = DCElementType.Column;
                        hObject = column.GetBaseStaticHeight();
                        zt = column.GetTopStaticHeight();
                    }
                    else if (element.IsEquipment() || element.IsEquipmentPart() || element.IsBeacon())
                    {
                        result.RType = GetRType(element);
                        // Placed elements are tested by the Z of their location point between base
                        // and top, with no tolerance.
                        hObject = element.GetLocationPointMBIXYZ().Z;
                        isRange = hObject.IsBetween(hBase, hTop);
                        result.IsRight = isRange;
                        result.RMessage = result.IsRight ? "" : "构件范围不满足要求；请检查构件位置";
                    }
                    else
                    {
                        // Family instances of other kinds are not judged.
                        result = null;
                    }
                }
                else
                {
                    result = null;
                }

                if (isground)
                {
                    // Base must lie within the tolerance below the floor base, and top within the
                    // tolerance below the floor top or below a mezzanine. With base 6.0, top 9.0
                    // and tolerance 0.1, a wall from 5.95 to 8.95 passes, one ending at 7.45
                    // passes when a mezzanine sits at 7.5, and one ending at 8.5 fails on its top.
                    isRange = hObject.IsBetween(hBase - red, hBase);
                    isSandwish = zt.IsBetween(hTop - red, hTop) || m_HSandwishs.Any(h => zt.IsBetween(h - red, h));
                    result.IsRight = isRange & isSandwish;
                    var b = isRange ? "" : "底部";
                    // The top fragment gets a joining word only when the base also failed, so both
                    // parts read as one phrase.
                    var t = isSandwish ? "" : isRange ? "顶部" : "和顶部";
                    result.RMessage = result.IsRight ? "" : $"构件范围不满足要求；请检查构件{b}{t}";
                }

            }
            catch (Exception ex)
            {
                // A null result means an unjudged element, so nothing is recorded for it.
                if (result != null)
                {
                    result.IsRight = false;
                    result.RMessage = result.IsRight ? "" : "构件范围不满足要求；请检查构件底部和顶部";
                }
            }
            return result;
        }

        private DCElementType GetRType(Element fi)
        {
            // Tests run in the same order as the caller's condition, so an element that matches
            // more than one test gets the first type. None is returned only when no test matches.
            var type = DCElementType.None;
            if (fi.IsEquipment())
            {
                type = DCElementType.Equipment;
            }
            else if (fi.IsEquipmentPart())
            {
                type = DCElementType.EuipmentPart;
            }
            else if (fi.IsBeacon())
            {
                type = DCElementType.Beacon;
            }
            return type;
        }

        public override void Export()
        {
            try
            {
                var book = DCRExport.GetWorkbook();
                var sheet = book.GetSheet(Name);
                // The header goes on row index 3, and because rowIndex is advanced before each
                // write, the first failure lands on row 5.
                var rowIndex = 4;
                var headerrIndex = rowIndex - 1;
                var header = sheet.CreateRow(headerrIndex);
                // The total counts every result, passed ones included, although only failures are
                // listed below.
                header.AddCell(0, $"总检查{Results.Count}条数据，未通过检查的如下", DataCheckNPOIStyle.Title);
                foreach (ElementRangeCheckResult item in Results)
                {
                    var signResult = item.RBase as QuavadorSignCheckResult;
                    if (signResult == null)
                        continue;
                    // Passing results are skipped, so the style and verdict below always take
                    // their failing values.
                    if (item.IsRight)
                    {
                        continue;
                    }
                    rowIndex++;
                    var row = sheet.CreateRow(rowIndex);
                    var style = item.IsRight ? DataCheckNPOIStyle.RightValue : DataCheckNPOIStyle.BadValue;
                    row.AddCell(0, signResult.RFloorName, style);
                    row.AddCell(1, signResult.RFileName, style);
                    row.AddCell(2, signResult.RPath, style);
                    row.AddCell(3, item.FamilyName, style);
                    row.AddCell(4, item.RType.GetDisplay(), style);
                    row.AddCell(5, item.Id, style);
                    var tmpStr = item.IsRight ? "通过" : "不通过";
                    row.AddCell(6, tmpStr, style);
                    row.AddCell(7, item.RMessage, style);
                }
            }
            catch (Exception ex)
            {
                // Any error, such as a missing sheet or workbook, is shown to the user and ends
                // the export with the rows written so far.
                ex.Show();
            }
        }
    }
}
