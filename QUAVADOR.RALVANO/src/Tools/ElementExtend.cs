/*
 * Classifies Revit elements by their family name and derives identifiers, positions, type codes
 * and containing spaces for them. The family name from GetFamily drives most methods. IsEquipment
 * and IsEquipmentPart match uppercase prefixes of four or six letters followed by a hyphen, and
 * GetFamilyCode returns the text before the first hyphen. GetEquipPartParent joins these rules: it
 * finds an intersecting element whose code equals the first four characters of the part's family
 * name. Positions are bounding-box centres, written as millimetre strings by
 * GetLocationPointRALVANO and read back by ToXyz. GetReferenceSpace uses the instance's own Space
 * and falls back to a point-in-space search.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RALVANO.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.Tools
{
    public static class ElementExtend
    {

        /// <summary>
        /// 判断是否设备
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool IsEquipment(this Element element)
        {
            bool res = false;
            if (element is FamilyInstance familyInstanc)
            {
                string FamilyName = familyInstanc.GetFamilyName();
                // Exactly four capital letters at the start must be followed directly by optional
                // spaces and a hyphen. "ABCD - X" matches, but "ABCDEF-X" does not, because a
                // letter follows the fourth one instead of a hyphen.
                res = System.Text.RegularExpressions.Regex.IsMatch(FamilyName, $@"{@"^[A-Z]{4}\s*-\s*\S*"}");
            }
            return res;
        }

        /// <summary>
        /// 判断是设备构件
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static bool IsEquipmentPart(this Element element)
        {
            bool res = false;
            if (element is FamilyInstance familyInstanc)
            {
                string FamilyName = familyInstanc.GetFamilyName();
                // Six letters here, so "ABCDEF-X" matches this pattern; a name can match at most
                // one of the two patterns.
                res = System.Text.RegularExpressions.Regex.IsMatch(FamilyName, $@"{@"^[A-Z]{6}\s*-\s*\S*"}");
            }
            return res;
        }

        public static bool IsRalvanoEquipment(this Element element)
        {
            return element.IsEquipment() || element.IsEquipmentPart();
        }

        /// <summary>
        /// 是否二维码
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static bool IsBeacon(this Element elem)
        {
            string FamilyName = elem.GetFamilyName();
            // The family name must be exactly "Beacon" (case-sensitive); a null name gives false.
            return FamilyName != null && System.Text.RegularExpressions.Regex.IsMatch(FamilyName, $@"^Beacon$");
        }
        public static bool IsSpace(this Element elem,bool ischeckzero=true)
        {
            bool res = false;
            // Elements that are not a Space always give false.
            if (elem is Space space)
            {
                res = true;
                // By default, spaces for which IsDeleteSpace is true are rejected; passing false
                // skips that check.
                if (ischeckzero)
                    res = !space.IsDeleteSpace();
                //指第一期的地块相关
                if (res)
                {
                    // A space that passes must also satisfy PhaseUtil.IsPhase1Space.
                    res = res && QUAVADOR.RALVANO.PhaseUtil.IsPhase1Space(space);
                }
            }
            return res;
        }
        /// <summary>
        /// 获取虚拟构件Id
        /// </summary>
        public static string GetCloudBIMId(this Element elem)
        {
            var doc = elem.Document;
            var FileName = doc.PathName;

            var fileName = FileName.GetFileName();
            var id = elem.Id.ToString();
            // The id is built from the document's file name and the element id string.
            return CommonTool.GetCloudBIMId(fileName, id);
        }

        public static XYZ GetLocationPointMBIXYZ(this Element element)
        {
            // Uses the bounding-box centre rather than a location point, so it also works for
            // elements without a point location.
            XYZ XYZres = element.GetBoxCenter();
            return XYZres;
        }
        public static string GetLocationPointRALVANO(this Element element)
        {
            // With no box centre, the result keeps the three-field comma shape with empty fields.
            string strres = ",,";
            XYZ XYZres = GetLocationPointMBIXYZ(element);
            if (XYZres != null)
            {
                // Converts from Revit internal units to millimetres before formatting.
                strres = XYZres.FromApi(DisplayUnitType.DUT_MILLIMETERS).ToString(null);
            }
            return strres;
        }
        public static XYZ ToXyz(this string xyzstr)
        {
            XYZ XYZres = null;
            string[] xyz = xyzstr.Split(',');
            // Any string that does not split into exactly three comma-separated parts gives null.
            if (xyz.Length == 3)
            {
                XYZres = new XYZ(xyz[0].ToDouble(), xyz[1].ToDouble(), xyz[2].ToDouble());
            }
            return XYZres;
        }

        /// <summary>
        /// 读取型号值(V2022新增)
        /// </summary>
        /// <returns></returns>
        public static string GetFamilyCode(this Element element)
        {
            string code = "";
            if (element is FamilyInstance familyInstanc)
            {
                string FamilyName = familyInstanc.GetFamilyName();

                if (FamilyName == null) return code;

                // For example, "ABCD - Pump" has its hyphen at index 5, so the code is "ABCD "
                // trimmed to "ABCD". A name without a hyphen, or one ending in a hyphen, gives "".
                int locat = FamilyName.IndexOf('-');
                if (locat != -1 && locat + 1 != FamilyName.Length)
                    code = FamilyName.Substring(0, FamilyName.IndexOf('-'));

                code = code.Trim();
            }

            return code;
        }

        /// <summary>
        /// 获取型号对应的族
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static string GetFamilyName(this Element element)
        {
            return element.GetFamily()?.Name;
        }

        /// <summary>
        /// 获取族预览图片
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Bitmap GetFamilyImage(this Element element)
        {
            var family = element.GetFamily();
            // The preview is 200 by 200 pixels; the result is null when the element has no family.
            return family?.GetPreviewImage(new Size(200, 200));
        }
        /// <summary>
        /// 读取参照的空间(V2022新增)
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Space GetReferenceSpace(this Element element, List<Space> spaces = null)
        {
            Space space = null;
            if (element is FamilyInstance fi)
            {
                // The instance's own Space property is tried first; the point search runs only
                // when it is null.
                space = fi.Space;
                if (space != null) return space;

                // Pass a precollected list when resolving many elements, so spaces are not
                // gathered again for each call.
                if (spaces == null) spaces = fi.Document.GetSpaces().Where(t => t.IsValidObject).ToList();

                XYZ xyz = fi.GetLocationPointMBIXYZ();
                //判断点是否在空间内
                foreach (var item in spaces)
                {
                    // The first space in list order that contains the box centre wins.
                    if (item.IsPointInSpace(xyz))
                    {
                        space = item;
                        break;
                    }
                }
            }
            else if (element is Wall wall)
            {
                if (wall.IsCurtaiWall()) //剔除幕墙
                    space = null;
            }
            // Elements that are neither family instances nor walls, and all walls, return null.
            return space;
        }
        public static Element GetEquipPartParent(this Element element)
        {
            // Takes the first four characters of the part's family name; for "ABCDEF - X" this is
            // "ABCD", the same length as an equipment prefix.
            string code = element?.GetFamily().Name.Substring(0,4);

            if (StringExt.IsNullOrEmpty(code)) return null;

            // Searches elements whose geometry intersects the part, skips the part itself, and
            // returns the first one whose GetFamilyCode equals the prefix, or null.
            var equipment = element.Document.GetElements(new ElementIntersectsElementFilter(element)).FirstOrDefault(t => !t.Id.IsEqual(element.Id) && t.GetFamilyCode() == code);
            return equipment;
        }
    }
}
