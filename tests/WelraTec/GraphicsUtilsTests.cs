/*
 * Tests two-dimensional point checks over XYZ points using only X and Y: whether a point lies
 * inside a polygon given as an ordered vertex list, and whether it lies on a segment between its
 * endpoints.
 */
using System.Collections.Generic;
using WelraTec.Graphics;
using Xunit;

namespace RALVANO.Tests.WelraTec
{
    public class GraphicsUtilsTests
    {
        /// <summary>
        /// Builds a point in the plane and leaves Z at its default.
        /// </summary>
        static XYZ P(double x, double y) => new XYZ { X = x, Y = y };

        [Fact]
        public void PointInPolygonCountsCrossingsAndEdges()
        {
            var square = new List<XYZ> { P(0, 0), P(10, 0), P(10, 10), P(0, 10) };
            Assert.True(GraphicsUtils.InRegion(square, P(5, 5)));
            Assert.False(GraphicsUtils.InRegion(square, P(15, 5)));
            Assert.False(GraphicsUtils.InRegion(square, P(-1, 5)));
            // A point on an edge counts as inside.
            Assert.True(GraphicsUtils.InRegion(square, P(10, 5)));

            // A concave L: the notch is outside; a scan line through a vertex counts once.
            var l = new List<XYZ> { P(0, 0), P(10, 0), P(10, 5), P(5, 5), P(5, 10), P(0, 10) };
            Assert.False(GraphicsUtils.InRegion(l, P(7, 7)));
            // (2,5) has the same y as the vertices (10,5) and (5,5), yet it is still reported
            // inside.
            Assert.True(GraphicsUtils.InRegion(l, P(2, 5)));
            var diamond = new List<XYZ> { P(5, 0), P(10, 5), P(5, 10), P(0, 5) };
            // The horizontal line through the centre passes exactly through the vertices (10,5)
            // and (0,5).
            Assert.True(GraphicsUtils.InRegion(diamond, P(5, 5)));
        }

        [Fact]
        public void InLineIsTrueOnlyBetweenTheEndpoints()
        {
            Assert.True(GraphicsUtils.InLine(P(0, 0), P(10, 10), P(5, 5)));
            Assert.False(GraphicsUtils.InLine(P(0, 0), P(10, 10), P(11, 11)));
            // A point on the same line but beyond the end is false, and so is a point 1 unit off
            // the line.
            Assert.False(GraphicsUtils.InLine(P(0, 0), P(10, 10), P(5, 6)));
        }
    }
}
