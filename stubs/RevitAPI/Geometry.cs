// Stands in for Autodesk Revit: points, straight curves, locations and bounding boxes. Lengths are in feet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double DistanceTo(XYZ p) => Math.Sqrt((X - p.X) * (X - p.X) + (Y - p.Y) * (Y - p.Y) + (Z - p.Z) * (Z - p.Z));

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(XYZ a, double k) => new XYZ(a.X * k, a.Y * k, a.Z * k);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);

        internal double[] ToArray() => new[] { X, Y, Z };
        internal static XYZ Of(double[] a) => a == null ? null : new XYZ(a[0], a[1], a.Length > 2 ? a[2] : 0);
    }

    public abstract class Curve
    {
        public abstract XYZ GetEndPoint(int index);
        /// <summary>Point at a parameter; normalized runs 0..1 from start to end, otherwise 0..length.</summary>
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract IList<XYZ> Tessellate();
    }

    public class Line : Curve
    {
        private readonly XYZ m_Start, m_End;

        private Line(XYZ start, XYZ end) { m_Start = start; m_End = end; }

        /// <summary>
        /// Any two points are accepted, even equal ones, while Revit throws when the line is
        /// shorter than its short-curve tolerance.
        /// </summary>
        public static Line CreateBound(XYZ start, XYZ end) => new Line(start, end);

        /// <summary>
        /// Any index other than 0 gives the end point here, while Revit throws for an index that is
        /// not 0 or 1.
        /// </summary>
        public override XYZ GetEndPoint(int index) => index == 0 ? m_Start : m_End;

        public override XYZ Evaluate(double parameter, bool normalized)
        {
            var length = m_Start.DistanceTo(m_End);
            var t = normalized ? parameter : (length == 0 ? 0 : parameter / length);
            return m_Start + (m_End - m_Start) * t;
        }

        public override IList<XYZ> Tessellate() => new List<XYZ> { m_Start, m_End };
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
    }

    public abstract class Location
    {
        internal Element Owner;

        /// <summary>Moves the element (its point or curve, and its box) by the given vector.</summary>
        public bool Move(XYZ translation)
        {
            var doc = Owner.Document;
            doc.CheckModifiable();
            var d = Owner.Data;
            d.Point = Shift(d.Point, translation);
            if (d.Curve != null) d.Curve = new[] { Shift(d.Curve[0], translation), Shift(d.Curve[1], translation) };
            if (d.Box != null) d.Box = new[] { Shift(d.Box[0], translation), Shift(d.Box[1], translation) };
            // True is returned even when the element has no point, curve or box to shift, while
            // Revit's return value reports whether the element was moved.
            return true;
        }

        private static double[] Shift(double[] p, XYZ v) => p == null ? null : (XYZ.Of(p) + v).ToArray();
    }

    public class LocationPoint : Location
    {
        public XYZ Point => XYZ.Of(Owner.Data.Point);
    }

    public class LocationCurve : Location
    {
        public Curve Curve => Element.LineOf(Owner.Data.Curve);
    }

    /// <summary>
    /// Options carries no settings here, so detail level, view or reference computation cannot
    /// change the geometry, as they can in Revit.
    /// </summary>
    public class Options { }

    public abstract class GeometryObject { }

    /// <summary>An element's geometry: here one box solid.</summary>
    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> m_Objects;

        internal GeometryElement(params GeometryObject[] objects) { m_Objects = objects.ToList(); }

        public IEnumerator<GeometryObject> GetEnumerator() => m_Objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Solid : GeometryObject
    {
        private Solid(List<Face> faces) { Faces = new FaceArray(faces); }

        public FaceArray Faces { get; }

        /// <summary>The six planar faces of an axis-aligned box, each loop running counter-clockwise seen from outside.</summary>
        internal static Solid Box(XYZ min, XYZ max)
        {
            XYZ P(int x, int y, int z) => new XYZ(x == 0 ? min.X : max.X, y == 0 ? min.Y : max.Y, z == 0 ? min.Z : max.Z);
            return new Solid(new List<Face>
            {
                new PlanarFace(new XYZ(0, 0, -1), P(0, 0, 0), P(0, 1, 0), P(1, 1, 0), P(1, 0, 0)),
                new PlanarFace(XYZ.BasisZ, P(0, 0, 1), P(1, 0, 1), P(1, 1, 1), P(0, 1, 1)),
                new PlanarFace(new XYZ(-1, 0, 0), P(0, 0, 0), P(0, 0, 1), P(0, 1, 1), P(0, 1, 0)),
                new PlanarFace(new XYZ(1, 0, 0), P(1, 0, 0), P(1, 1, 0), P(1, 1, 1), P(1, 0, 1)),
                new PlanarFace(new XYZ(0, -1, 0), P(0, 0, 0), P(1, 0, 0), P(1, 0, 1), P(0, 0, 1)),
                new PlanarFace(new XYZ(0, 1, 0), P(0, 1, 0), P(0, 1, 1), P(1, 1, 1), P(1, 1, 0)),
            });
        }
    }

    public class FaceArray : IEnumerable
    {
        private readonly List<Face> m_Faces;

        internal FaceArray(List<Face> faces) { m_Faces = faces; }

        public int Size => m_Faces.Count;
        public Face get_Item(int index) => m_Faces[index];

        public IEnumerator GetEnumerator() => m_Faces.GetEnumerator();
    }

    public abstract class Face
    {
        internal List<CurveLoop> Loops = new List<CurveLoop>();

        public IList<CurveLoop> GetEdgesAsCurveLoops() => Loops.ToList();
    }

    public class PlanarFace : Face
    {
        /// <summary>A face bounded by one loop of lines through the corners.</summary>
        internal PlanarFace(XYZ normal, params XYZ[] corners)
        {
            FaceNormal = normal;
            Loops.Add(new CurveLoop(corners.Select((c, i) => (Curve)Line.CreateBound(c, corners[(i + 1) % corners.Length]))));
        }

        public XYZ FaceNormal { get; }
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> m_Curves;

        internal CurveLoop(IEnumerable<Curve> curves) { m_Curves = curves.ToList(); }

        public IEnumerator<Curve> GetEnumerator() => m_Curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
