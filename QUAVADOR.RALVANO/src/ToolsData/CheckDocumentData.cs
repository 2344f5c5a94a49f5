/*
 * Holds static checks on a Revit document's units and grids. One method builds a Units object that
 * shows length in millimetres. Another tests whether the document already shows length in
 * millimetres. A third tests whether the grids named "1" and "A" cross at the origin, and a fourth
 * tests whether a list of grids lie on one line. The methods share no state and can be called in
 * any order.
 */
using Autodesk.Revit.DB;
using QUAVADOR.RevitUtils.Extends;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.DotNetUtils;

namespace QUAVADOR.RALVANO.ToolsData
{
    /// <summary>
    /// 校验文档是否符合SAGA文件规范
    /// </summary>
    public static class CheckDocumentData
    {
        /// <summary>
        /// The imperial unit system is the starting point, and only the length format is overridden
        /// to millimetres, so every other unit type keeps the imperial defaults.
        /// </summary>
        public static Autodesk.Revit.DB.Units SetLengthUnit()
        {
            //尺寸单位改为毫米
            Autodesk.Revit.DB.Units units = new Autodesk.Revit.DB.Units(UnitSystem.Imperial);
            FormatOptions formatOptions = new FormatOptions(DisplayUnitType.DUT_MILLIMETERS);
            units.SetFormatOptions(UnitType.UT_Length, formatOptions);
            return units;
        }

        public static bool IsLengthMMUnit(this Autodesk.Revit.DB.Document doc)
        {
            //尺寸单位
            Autodesk.Revit.DB.Units units = doc.GetUnits();
            FormatOptions formatOptions = units.GetFormatOptions(UnitType.UT_Length);

            // Only the display unit is compared; rounding and accuracy settings of the length
            // format play no part.
            return formatOptions.DisplayUnits == DisplayUnitType.DUT_MILLIMETERS;
        }

        public static bool IsElevationMeterUnit(Autodesk.Revit.DB.Document doc)
        {
            List<LevelType> LTMList = doc.GetLevelTypes();
            LevelType ltm = LTMList.FirstOrDefault();
            Element el = ltm.GetParameterElement("符号");
            Autodesk.Revit.DB.Document familyDoc = doc.EditFamily(el.GetFamily());

            FamilyManager familyManager = familyDoc.FamilyManager;
            var unit = familyManager.get_Parameter("立面");
            var s = unit.DisplayUnitType;

            return false;
        }

        /// <summary>
        /// Returns false when either grid named "1" or "A" is missing; otherwise the result is
        /// whether their curves' intersection equals XYZ.Zero.
        /// </summary>
        public static bool CheckGridOrigin(Autodesk.Revit.DB.Document doc)
        {
            List<Grid> grids = doc.GetElements<Grid>();
            var nm1Grid = grids.FirstOrDefault(t => t.Name == "1");
            var grId = grids.FirstOrDefault(t => t.Name == "A");
            bool result = false;
            if (nm1Grid != null && grId != null)
            {
                var curve1 = nm1Grid.GetCurve();
                var curveid = grId.GetCurve();

                XYZ pt = curveid.GetIntersection(curve1);
                result = pt.IsEqual2(XYZ.Zero, 0);
            }
            return result;
        }

        /// <summary>
        /// A list with zero or one grid returns true. Every other grid's curve must be parallel to
        /// the first grid's curve, and its midpoint must coincide with its own projection onto the
        /// first curve. The loop stops at the first grid that fails.
        /// </summary>
        public static bool IsSameSetGrid(List<Grid> grids)
        {
            //玫瑰结构图网格要求完全重叠
            int count = grids.Count;
            bool result = true;
            if (count >= 2)
            {
                Curve curve1 = grids[0].Curve;
                for (int i = 1; i < count; i++)
                {
                    Curve curve = grids[i].Curve;
                    if (!curve1.IsParallel(curve, 0))
                    {
                        result = false;
                        break;
                    }
                    var mid = curve.MiddlePoint();
                    if (!curve1.GetProjectPt(mid, true).IsEqual2(mid, 0))
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }
    }
}
