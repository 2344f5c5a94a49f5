using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RevitUtils.Utils
{
    /// <summary>
    /// A closed outline: its corners in order.
    /// </summary>
    public class Polygon : List<XYZ>
    {
        /// <summary>
        /// Throws when given fewer than three corners.
        /// </summary>
        public Polygon(List<XYZ> points) : base(points)
        {
            if (Count < 3) throw new ArgumentException("A polygon needs at least three points.", nameof(points));
        }
    }

    /// <summary>
    /// An outline with holes.
    /// </summary>
    public class Annular
    {
        public Annular(Polygon outPolygon)
        {
            OutPolygon = outPolygon;
        }

        public Polygon OutPolygon { get; }

        public List<Polygon> InPolygons { get; } = new List<Polygon>();
    }

    public static class PolygonUtil
    {
        /// <summary>
        /// Whether the two outlines overlap in plan: their edges cross or touch, or one lies inside the other.
        /// </summary>
        public static bool IsIntersection(Polygon a, Polygon b)
        {
            for (int i = 0; i < a.Count; i++)
            {
                for (int j = 0; j < b.Count; j++)
                {
                    if (SegmentsMeet(a[i], a[(i + 1) % a.Count], b[j], b[(j + 1) % b.Count])) return true;
                }
            }
            return b.Any(p => p.PointInPolygonByRay(a) >= 0) || a.Any(p => p.PointInPolygonByRay(b) >= 0);
        }

        private static bool SegmentsMeet(XYZ p1, XYZ p2, XYZ q1, XYZ q2)
        {
            double Cross(XYZ o, XYZ a, XYZ b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
            bool Within(XYZ o, XYZ a, XYZ p) =>
                Math.Min(o.X, a.X) <= p.X && p.X <= Math.Max(o.X, a.X) && Math.Min(o.Y, a.Y) <= p.Y && p.Y <= Math.Max(o.Y, a.Y);
            var d1 = Cross(q1, q2, p1);
            var d2 = Cross(q1, q2, p2);
            var d3 = Cross(p1, p2, q1);
            var d4 = Cross(p1, p2, q2);
            if (d1 * d2 < 0 && d3 * d4 < 0) return true;
            return d1 == 0 && Within(q1, q2, p1) || d2 == 0 && Within(q1, q2, p2)
                || d3 == 0 && Within(p1, p2, q1) || d4 == 0 && Within(p1, p2, q2);
        }
    }
}
