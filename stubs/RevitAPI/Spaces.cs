// Stands in for Autodesk Revit: space separation lines and the placing of spaces in the closed regions of a level.
// The regions are the faces of the plan that the level's walls and space separation lines draw (their location
// lines, in plan). NewSpaces2 first gives every space of the level and phase the region that holds its point (what
// Revit does on regeneration): a space whose region is already taken, or that lies in none, is left without a
// boundary and so without area. Then it places a new space in each region left empty. Elements whose record names
// no level count as on every level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public class SketchPlane : Element
    {
        /// <summary>The horizontal sketch plane of the level.</summary>
        public static SketchPlane Create(Document document, ElementId levelId) =>
            (SketchPlane)document.AddElement(new ElementData { Class = nameof(SketchPlane), Level = levelId.IntegerValue });
    }

    public class CurveArray : IEnumerable
    {
        internal readonly List<Curve> Curves = new List<Curve>();

        public void Append(Curve curve) { Curves.Add(curve); }

        public IEnumerator GetEnumerator() => Curves.GetEnumerator();
    }

    public class ModelCurveArray : IEnumerable
    {
        internal readonly List<ModelCurve> Curves = new List<ModelCurve>();

        public IEnumerator GetEnumerator() => Curves.GetEnumerator();
    }

    public partial class Document
    {
        /// <summary>Upper limit of a new space above its level (feet).</summary>
        private const double NewSpaceHeight = 8;

        internal Element AddElement(ElementData data) => Add(data);

        /// <summary>One model line of the space separation lines category per curve, on the sketch plane's level.</summary>
        internal ModelCurveArray NewSpaceBoundaryLines(SketchPlane sketchPlane, CurveArray curves)
        {
            var lines = new ModelCurveArray();
            foreach (var curve in curves.Curves)
                lines.Curves.Add((ModelCurve)Add(new ElementData
                {
                    Class = nameof(ModelLine),
                    Category = nameof(BuiltInCategory.OST_MEPSpaceSeparationLines),
                    Level = sketchPlane.Data.Level,
                    Curve = new[] { curve.GetEndPoint(0).ToArray(), curve.GetEndPoint(1).ToArray() },
                }));
            return lines;
        }

        internal ICollection<ElementId> NewSpaces2(Level level, Phase phase)
        {
            if (level == null) throw new ArgumentNullException(nameof(level));
            if (phase == null) throw new ArgumentNullException(nameof(phase));
            CheckModifiable();
            bool OnLevel(Element e) => e.Data.Level == 0 || e.Data.Level == level.Data.Id;
            var all = m_Elements.Values.ToList();
            var regions = PlanRegions.Find(all.Where(e => OnLevel(e) && e.Data.Curve != null
                    && (e is Wall || e is CurveElement && e.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_MEPSpaceSeparationLines))
                .Select(e => new PlanSegment(XYZ.Of(e.Data.Curve[0]), XYZ.Of(e.Data.Curve[1]), e.Data.Id)).ToList());
            var z = level.Elevation;
            var taken = new HashSet<PlanRegion>();
            var phaseId = phase.Id.ToString();
            foreach (var space in all.OfType<Space>().Where(s => OnLevel(s) && s.FindParam(BuiltInParameter.ROOM_PHASE_ID, null)?.Value == phaseId))
            {
                var point = XYZ.Of(space.Data.Point) ?? PlanRegions.InsidePoint(space.Loops());
                if (point == null) continue;
                space.Data.Point = new XYZ(point.X, point.Y, z).ToArray();
                var region = regions.FirstOrDefault(r => r.Contains(point));
                space.Data.Boundary = region != null && taken.Add(region) ? region.Boundary(z) : null;
            }

            var number = all.OfType<Space>().Select(s => int.TryParse(s.FindParam(BuiltInParameter.ROOM_NUMBER, null)?.Value,
                NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0).DefaultIfEmpty(0).Max();
            var category = (int)BuiltInCategory.OST_MEPSpaces;
            var created = new List<ElementId>();
            foreach (var region in regions.Where(r => !taken.Contains(r)))
            {
                var point = region.InsidePoint();
                created.Add(Add(new ElementData
                {
                    Class = nameof(Space),
                    Category = nameof(BuiltInCategory.OST_MEPSpaces),
                    Level = level.Data.Id,
                    Height = NewSpaceHeight,
                    Point = new[] { point.X, point.Y, z },
                    Boundary = region.Boundary(z),
                    Params = new List<ParamData>
                    {
                        // The name a Chinese Revit gives a new space.
                        new ParamData { BuiltIn = nameof(BuiltInParameter.ROOM_NAME), Storage = StorageType.String, Value = "空间" },
                        new ParamData { BuiltIn = nameof(BuiltInParameter.ROOM_NUMBER), Storage = StorageType.String, Value = (++number).ToString(CultureInfo.InvariantCulture) },
                        new ParamData { BuiltIn = nameof(BuiltInParameter.ROOM_PHASE_ID), Storage = StorageType.ElementId, Value = phaseId, ReadOnly = true },
                    }.Concat((m_Model.Bindings ?? new List<ParamData>())
                        .Where(b => b.Categories == null || b.Categories.Any(c => GetCategory(c).Id.IntegerValue == category))
                        .Select(b => new ParamData { Name = b.Name, BuiltIn = b.BuiltIn, Storage = b.Storage })).ToList(),
                }).Id);
            }
            return created;
        }
    }

    internal class PlanSegment
    {
        internal PlanSegment(XYZ a, XYZ b, int element)
        {
            A = new XYZ(a.X, a.Y, 0);
            B = new XYZ(b.X, b.Y, 0);
            Element = element;
        }

        internal readonly XYZ A, B;
        /// <summary>Id of the wall or line it comes from.</summary>
        internal readonly int Element;
    }

    /// <summary>A closed region: its outer loop, then the loops of what stands inside it. Each point carries the
    /// element of the segment that starts there.</summary>
    internal class PlanRegion
    {
        internal readonly List<List<KeyValuePair<XYZ, int>>> Loops = new List<List<KeyValuePair<XYZ, int>>>();

        private IEnumerable<List<XYZ>> Points => Loops.Select(l => l.Select(p => p.Key).ToList());

        /// <summary>Even-odd over all loops.</summary>
        internal bool Contains(XYZ p) => PlanRegions.Inside(Points, p);

        internal XYZ InsidePoint() => PlanRegions.InsidePoint(Points.ToList());

        internal List<List<SegmentData>> Boundary(double z) => Loops.Select(loop => loop.Select((p, i) => new SegmentData
        {
            Curve = new[] { new[] { p.Key.X, p.Key.Y, z }, new[] { loop[(i + 1) % loop.Count].Key.X, loop[(i + 1) % loop.Count].Key.Y, z } },
            Element = p.Value,
        }).ToList()).ToList();
    }

    internal static class PlanRegions
    {
        /// <summary>Points closer than this (feet) are one point.</summary>
        private const double Tolerance = 1e-4;

        /// <summary>The bounded faces of the plan the segments draw: segments are cut where they cross or touch,
        /// dangling ends are dropped, and each face is walked with the face on the left.</summary>
        internal static List<PlanRegion> Find(List<PlanSegment> segments)
        {
            segments = segments.Where(s => s.A.DistanceTo(s.B) > Tolerance).ToList();
            var points = new List<XYZ>();
            int VertexOf(XYZ p)
            {
                var i = points.FindIndex(q => q.DistanceTo(p) <= Tolerance);
                if (i >= 0) return i;
                points.Add(p);
                return points.Count - 1;
            }

            var edges = new Dictionary<(int, int), int>();
            foreach (var s in segments)
            {
                var cuts = new List<double> { 0, 1 };
                foreach (var o in segments.Where(o => o != s)) cuts.AddRange(Cuts(s, o));
                var vertices = cuts.OrderBy(t => t).Select(t => VertexOf(s.A + (s.B - s.A) * t)).ToList();
                for (int i = 0; i + 1 < vertices.Count; i++)
                {
                    var key = Key(vertices[i], vertices[i + 1]);
                    if (key.Item1 != key.Item2 && !edges.ContainsKey(key)) edges[key] = s.Element;
                }
            }

            var next = points.Select(_ => new HashSet<int>()).ToList();
            foreach (var (v, w) in edges.Keys)
            {
                next[v].Add(w);
                next[w].Add(v);
            }
            var loose = new Stack<int>(Enumerable.Range(0, points.Count).Where(v => next[v].Count == 1));
            while (loose.Count > 0)
            {
                var v = loose.Pop();
                if (next[v].Count != 1) continue;
                var w = next[v].First();
                next[v].Clear();
                next[w].Remove(v);
                if (next[w].Count == 1) loose.Push(w);
            }

            // Which connected part of the plan each point belongs to.
            var root = Enumerable.Range(0, points.Count).ToArray();
            int Root(int v) { while (root[v] != v) v = root[v] = root[root[v]]; return v; }
            for (int v = 0; v < points.Count; v++) foreach (var w in next[v]) root[Root(v)] = Root(w);

            // Neighbours counterclockwise; from the edge a->b the walk goes on to b's neighbour just clockwise of a.
            // Faces come out counterclockwise, the outer edge of each connected part clockwise.
            var around = next.Select((n, v) => n.OrderBy(w => Math.Atan2(points[w].Y - points[v].Y, points[w].X - points[v].X)).ToList()).ToList();
            var seen = new HashSet<(int, int)>();
            var faces = new List<(PlanRegion Region, double Area, int Part)>();
            var outers = new List<List<int>>();
            for (int v = 0; v < points.Count; v++)
                foreach (var w in around[v])
                {
                    if (!seen.Add((v, w))) continue;
                    var loop = new List<int>();
                    int a = v, b = w;
                    do
                    {
                        loop.Add(a);
                        var n = around[b];
                        var c = n[(n.IndexOf(a) + n.Count - 1) % n.Count];
                        a = b;
                        b = c;
                    } while (seen.Add((a, b)));
                    var area = SignedArea(loop.Select(i => points[i]).ToList());
                    if (area > Tolerance * Tolerance)
                    {
                        var region = new PlanRegion();
                        region.Loops.Add(Loop(loop, points, edges));
                        faces.Add((region, area, Root(v)));
                    }
                    else if (area < 0) outers.Add(loop);
                }

            // A part standing free inside a face (a shaft, the walls round a column) is a hole of the smallest face
            // of another part around it.
            foreach (var outer in outers)
            {
                var p = points[outer[0]];
                var holder = faces.Where(f => f.Part != Root(outer[0]) && Inside(new[] { f.Region.Loops[0].Select(q => q.Key).ToList() }, p))
                    .OrderBy(f => f.Area).Select(f => f.Region).FirstOrDefault();
                holder?.Loops.Add(Loop(outer, points, edges));
            }
            return faces.Select(f => f.Region).ToList();
        }

        private static (int, int) Key(int v, int w) => (Math.Min(v, w), Math.Max(v, w));

        private static List<KeyValuePair<XYZ, int>> Loop(List<int> loop, List<XYZ> points, Dictionary<(int, int), int> edges) =>
            loop.Select((v, i) => new KeyValuePair<XYZ, int>(points[v], edges[Key(v, loop[(i + 1) % loop.Count])])).ToList();

        /// <summary>Where on s (0 at A, 1 at B) the other segment's ends lie on it, or the other crosses it.</summary>
        private static IEnumerable<double> Cuts(PlanSegment s, PlanSegment o)
        {
            var r = s.B - s.A;
            var length = s.A.DistanceTo(s.B);
            foreach (var p in new[] { o.A, o.B })
            {
                var t = Dot(p - s.A, r) / (length * length);
                if (t >= -Tolerance / length && t <= 1 + Tolerance / length && Math.Abs(Cross(r, p - s.A)) / length <= Tolerance)
                    yield return Math.Max(0, Math.Min(1, t));
            }
            var d = o.B - o.A;
            var den = Cross(r, d);
            if (Math.Abs(den) <= 1e-12 * length * o.A.DistanceTo(o.B)) yield break;
            var q = o.A - s.A;
            var ts = Cross(q, d) / den;
            var u = Cross(q, r) / den;
            if (ts > 0 && ts < 1 && u > 0 && u < 1) yield return ts;
        }

        private static double Dot(XYZ a, XYZ b) => a.X * b.X + a.Y * b.Y;
        private static double Cross(XYZ a, XYZ b) => a.X * b.Y - a.Y * b.X;

        private static double SignedArea(List<XYZ> loop)
        {
            double sum = 0;
            for (int i = 0; i < loop.Count; i++)
                sum += Cross(loop[i], loop[(i + 1) % loop.Count]);
            return sum / 2;
        }

        internal static bool Inside(IEnumerable<List<XYZ>> loops, XYZ p)
        {
            var inside = false;
            foreach (var loop in loops)
                for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
                {
                    var a = loop[i];
                    var b = loop[j];
                    if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                        inside = !inside;
                }
            return inside;
        }

        /// <summary>The middle of the widest inside stretch of the lines halfway between the loops' heights; null
        /// for no loops.</summary>
        internal static XYZ InsidePoint(List<List<XYZ>> loops)
        {
            var ys = loops.SelectMany(l => l).Select(p => p.Y).Distinct().OrderBy(y => y).ToList();
            XYZ best = null;
            double width = 0;
            for (int i = 0; i + 1 < ys.Count; i++)
            {
                var y = (ys[i] + ys[i + 1]) / 2;
                var xs = new List<double>();
                foreach (var loop in loops)
                    for (int k = 0, j = loop.Count - 1; k < loop.Count; j = k++)
                        if ((loop[k].Y > y) != (loop[j].Y > y))
                            xs.Add(loop[k].X + (y - loop[k].Y) * (loop[j].X - loop[k].X) / (loop[j].Y - loop[k].Y));
                xs.Sort();
                for (int k = 0; k + 1 < xs.Count; k += 2)
                    if (xs[k + 1] - xs[k] > width)
                    {
                        width = xs[k + 1] - xs[k];
                        best = new XYZ((xs[k] + xs[k + 1]) / 2, y, 0);
                    }
            }
            return best;
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        /// <summary>Space separation lines along the curves, on the sketch plane's level.</summary>
        public ModelCurveArray NewSpaceBoundaryLines(SketchPlane sketchPlane, CurveArray curves, View pView) =>
            m_Document.NewSpaceBoundaryLines(sketchPlane, curves);

        /// <summary>Refreshes the boundaries of the level's spaces of that phase and places a space in every closed
        /// region that has none; returns the new spaces. No tags are made.</summary>
        public ICollection<ElementId> NewSpaces2(Level level, Phase phase, View view) => m_Document.NewSpaces2(level, phase);
    }
}
