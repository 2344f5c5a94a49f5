using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Geometry;

namespace QUAVADOR.RevitUtils.Extends
{
    /// <summary>
    /// Locations, boxes, curves and heights of elements. Lengths are Revit's (feet).
    /// </summary>
    public static class GeometryExtend
    {
        /// <summary>
        /// The location point, or null for an element located by a curve or not at all.
        /// </summary>
        public static XYZ GetLocationPoint(this Element element)
        {
            return (element.Location as LocationPoint)?.Point;
        }

        /// <summary>
        /// The centre of the bounding box, or null without one.
        /// </summary>
        public static XYZ GetBoxCenter(this Element element)
        {
            var box = element.get_BoundingBox(null);
            return box == null ? null : (box.Min + box.Max) * 0.5;
        }

        /// <summary>
        /// The location curve, or a grid's curve; null otherwise.
        /// </summary>
        public static Curve GetCurve(this Element element)
        {
            return (element.Location as LocationCurve)?.Curve ?? (element as Grid)?.Curve;
        }

        /// <summary>
        /// The bottom of the element's box; 0 without a box.
        /// </summary>
        public static double GetBaseStaticHeight(this Element element)
        {
            return element.get_BoundingBox(null)?.Min.Z ?? 0;
        }

        /// <summary>
        /// The top of the element's box; 0 without a box.
        /// </summary>
        public static double GetTopStaticHeight(this Element element)
        {
            return element.get_BoundingBox(null)?.Max.Z ?? 0;
        }

        /// <summary>
        /// The built-in category, cast from the category id; -1 for an element without a category.
        /// </summary>
        public static BuiltInCategory GetCategory(this Element element)
        {
            return (BuiltInCategory)(element.Category?.Id.IntegerValue ?? -1);
        }

        /// <summary>
        /// An architectural or a structural column.
        /// </summary>
        public static bool IsAllColumn(this Element element)
        {
            var category = element.GetCategory();
            return category == BuiltInCategory.OST_Columns || category == BuiltInCategory.OST_StructuralColumns;
        }

        public static bool IsCurtaiWall(this Wall wall)
        {
            return wall.WallType?.Kind == WallKind.Curtain;
        }

        public static bool IsEqual(this ElementId a, ElementId b)
        {
            return a == b;
        }

        public static XYZ GetPoint(this Location location)
        {
            return (location as LocationPoint)?.Point;
        }

        public static Curve GetLine(this Location location)
        {
            return (location as LocationCurve)?.Curve;
        }
    }

    public static class CurveExtend
    {
        public static XYZ StartPoint(this Curve curve)
        {
            return curve.GetEndPoint(0);
        }

        public static XYZ EndPoint(this Curve curve)
        {
            return curve.GetEndPoint(1);
        }

        public static XYZ MiddlePoint(this Curve curve)
        {
            return curve.Evaluate(0.5, true);
        }

        public static List<XYZ> GetPoints(this Curve curve)
        {
            return curve.Tessellate().ToList();
        }

        /// <summary>
        /// Whether the two curves' directions (start to end) are parallel: the sine of their angle is within tolerance.
        /// </summary>
        public static bool IsParallel(this Curve curve, Curve other, double tolerance)
        {
            var a = Direction(curve);
            var b = Direction(other);
            var cross = new XYZ(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
            return cross.DistanceTo(XYZ.Zero) <= tolerance;
        }

        /// <summary>
        /// The point of the curve nearest to point; with extend, of the whole line through the curve.
        /// </summary>
        public static XYZ GetProjectPt(this Curve curve, XYZ point, bool extend)
        {
            var start = curve.StartPoint();
            var d = curve.EndPoint() - start;
            var lengthSquared = Dot(d, d);
            if (lengthSquared == 0) return start;
            var t = Dot(point - start, d) / lengthSquared;
            if (!extend) t = Math.Max(0, Math.Min(1, t));
            return start + d * t;
        }

        /// <summary>
        /// Where the two curves cross in plan (at the first curve's height there); null when they do not meet.
        /// </summary>
        public static XYZ GetIntersection(this Curve curve, Curve other)
        {
            const double eps = 1e-9;
            var p = curve.StartPoint();
            var r = curve.EndPoint() - p;
            var q = other.StartPoint();
            var s = other.EndPoint() - q;
            var denominator = r.X * s.Y - r.Y * s.X;
            if (Math.Abs(denominator) < eps) return null;
            var qp = q - p;
            var t = (qp.X * s.Y - qp.Y * s.X) / denominator;
            var u = (qp.X * r.Y - qp.Y * r.X) / denominator;
            if (t < -eps || t > 1 + eps || u < -eps || u > 1 + eps) return null;
            return p + r * t;
        }

        private static XYZ Direction(Curve curve)
        {
            var d = curve.EndPoint() - curve.StartPoint();
            var length = d.DistanceTo(XYZ.Zero);
            return length == 0 ? d : d * (1 / length);
        }

        private static double Dot(XYZ a, XYZ b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }
    }

    /// <summary>
    /// Points: comparisons, plan distances and unit conversion between Revit's feet and millimetres.
    /// </summary>
    public static class XyzExtend
    {
        private const double MmPerFoot = 304.8;
        private const double Tolerance = 1e-6;

        /// <summary>
        /// The distance in plan (X and Y only).
        /// </summary>
        public static double FindDistance2(XYZ a, XYZ b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        public static bool IsEqual(this XYZ a, XYZ b)
        {
            return a.DistanceTo(b) <= Tolerance;
        }

        /// <summary>
        /// Equal in plan: X and Y each within tolerance.
        /// </summary>
        public static bool IsEqual2(this XYZ a, XYZ b, double tolerance = Tolerance)
        {
            return Math.Abs(a.X - b.X) <= tolerance && Math.Abs(a.Y - b.Y) <= tolerance;
        }

        /// <summary>
        /// The point at height 0; null stays null.
        /// </summary>
        public static XYZ NewZ(this XYZ point)
        {
            return point == null ? null : new XYZ(point.X, point.Y, 0);
        }

        /// <summary>
        /// Feet to millimetres.
        /// </summary>
        public static XYZ FromApi(this XYZ point)
        {
            return point * MmPerFoot;
        }

        /// <summary>
        /// Feet to the given unit.
        /// </summary>
        public static XYZ FromApi(this XYZ point, DisplayUnitType unit)
        {
            return point * FromApi(1d, unit);
        }

        /// <summary>
        /// Millimetres to feet.
        /// </summary>
        public static XYZ ConvertToApi(this XYZ point)
        {
            return point * (1 / MmPerFoot);
        }

        /// <summary>
        /// Feet to millimetres.
        /// </summary>
        public static double FromApi(this double value)
        {
            return value * MmPerFoot;
        }

        /// <summary>
        /// Millimetres to feet.
        /// </summary>
        public static double ToApi(this double value)
        {
            return value / MmPerFoot;
        }

        /// <summary>
        /// "x,y,z", each written with format (null: the general form) in the invariant culture.
        /// </summary>
        public static string ToString(this XYZ point, string format)
        {
            return string.Join(",", new[] { point.X, point.Y, point.Z }.Select(d => d.ToString(format, CultureInfo.InvariantCulture)));
        }

        public static System.Windows.Point ToW2DPoint(this XYZ point)
        {
            return new System.Windows.Point(point.X, point.Y);
        }

        public static PointD ToPointD(this XYZ point)
        {
            return new PointD(point.X, point.Y);
        }

        /// <summary>
        /// Where the point lies in plan against the polygon (its corners in order): 1 inside, -1 outside, 0 on an edge.
        /// </summary>
        public static int PointInPolygonByRay(this XYZ point, List<XYZ> polygon)
        {
            const double eps = 1e-9;
            var inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                var a = polygon[i];
                var b = polygon[j];
                var cross = (b.X - a.X) * (point.Y - a.Y) - (b.Y - a.Y) * (point.X - a.X);
                if (Math.Abs(cross) < eps
                    && Math.Min(a.X, b.X) - eps <= point.X && point.X <= Math.Max(a.X, b.X) + eps
                    && Math.Min(a.Y, b.Y) - eps <= point.Y && point.Y <= Math.Max(a.Y, b.Y) + eps)
                    return 0;
                if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside ? 1 : -1;
        }

        private static double FromApi(double feet, DisplayUnitType unit)
        {
            return unit == DisplayUnitType.DUT_MILLIMETERS ? feet * MmPerFoot : feet;
        }
    }
}
