using System;

namespace QUAVADOR.DotNetUtils.Geometry
{
    public struct PointD
    {
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public static class Geometry2D
    {
        const double Tolerance = 1e-9;

        /// <summary>
        /// Where the point lies against the polygon (its corners in order, closed or not):
        /// 0 inside, 1 on an edge, 2 outside.
        /// </summary>
        public static int InSidePolygon(PointD[] polygon, PointD p)
        {
            // For the square (0,0) (2,0) (2,2) (0,2), point (1,1) gives 0, (2,1) gives 1 and (3,1)
            // gives 2. An empty polygon gives 2.
            bool inside = false;
            // j trails i, so the last edge joins the last corner back to the first.
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                var a = polygon[i];
                var b = polygon[j];
                // A zero cross product puts p on the line through a and b. The box test then keeps
                // p within the segment.
                var cross = (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);
                if (Math.Abs(cross) <= Tolerance
                    && p.X >= Math.Min(a.X, b.X) - Tolerance && p.X <= Math.Max(a.X, b.X) + Tolerance
                    && p.Y >= Math.Min(a.Y, b.Y) - Tolerance && p.Y <= Math.Max(a.Y, b.Y) + Tolerance)
                    return 1;
                // This casts a ray to the right. The unequal-sides test rules out horizontal
                // edges, so there is no division by zero, and a repeated closing corner never
                // counts.
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside ? 0 : 2;
        }
    }
}
