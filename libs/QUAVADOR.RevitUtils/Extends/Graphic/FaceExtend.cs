using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QUAVADOR.RevitUtils.Extends.Graphic
{
    public static class FaceExtend
    {
        /// <summary>
        /// The planar faces of the element's solids that face the given direction (e.g. XYZ.BasisZ: the tops).
        /// </summary>
        public static IEnumerable<Face> GetOriginalFaces(this Element element, XYZ normal)
        {
            var geometry = element.get_Geometry(new Options());
            if (geometry == null) return Enumerable.Empty<Face>();
            return geometry.OfType<Solid>().SelectMany(s => s.Faces.Cast<Face>()).OfType<PlanarFace>()
                .Where(f => f.FaceNormal.DistanceTo(normal) < 1e-9).ToList();
        }

        /// <summary>
        /// The curves of the face's edge loops, loop by loop.
        /// </summary>
        public static IList<Curve> GetCurves(this Face face)
        {
            return face.GetEdgesAsCurveLoops().SelectMany(loop => loop).ToList();
        }
    }
}
