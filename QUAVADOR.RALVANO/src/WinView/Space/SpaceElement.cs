/*
 * Shape that draws a space: the outline and each hole in InPolygons become closed figures of one
 * geometry, which is rebuilt on every read of DefiningGeometry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace QUAVADOR.RALVANO.WinView.Space
{
    /// <summary>
    /// 画布上的空间：外轮廓加内部孔洞（InPolygons），孔洞不填充
    /// </summary>
    public class SpaceElement : Shape
    {
        private readonly PointCollection m_Outline;

        public SpaceElement(List<Point> outline)
        {
            m_Outline = new PointCollection(outline);
        }

        /// <summary>
        /// 内轮廓
        /// </summary>
        public List<PointCollection> InPolygons { get; } = new List<PointCollection>();

        protected override Geometry DefiningGeometry
        {
            get
            {
                // EvenOdd leaves the area inside a hole unfilled, whatever the winding of its
                // points.
                var geometry = new StreamGeometry { FillRule = FillRule.EvenOdd };
                using (var context = geometry.Open())
                {
                    // Polygons without points are skipped, since polygon[0] would throw for them.
                    foreach (var polygon in new[] { m_Outline }.Concat(InPolygons).Where(p => p.Count > 0))
                    {
                        context.BeginFigure(polygon[0], true, true);
                        context.PolyLineTo(polygon.Skip(1).ToList(), true, false);
                    }
                }
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
