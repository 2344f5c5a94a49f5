/*
 * Snaps a canvas point onto the nearest segment of the other polylines. ConvertOnLinePoint
 * measures every segment with GetPointToLineLenght, which counts only perpendicular feet strictly
 * inside a segment, then places the point with Project on that segment's line.
 */
using QUAVADOR.DotNetUtils.Extend;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace QUAVADOR.RALVANO.WinView.Space
{
   public  class GeometryHelper
    {
        /// <summary>
        /// 获取点到线的距离
        /// </summary>
        /// <param name="pf"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static  double GetPointToLineLenght(Point pf, Point p1, Point p2)
        {
            // Either endpoint, within 0.0001 per axis, counts as on the segment.
            if (IsEqual(pf , p1) || IsEqual(pf, p2))
                return 0;
            var a = (p2.X - p1.X) * (pf.X - p1.X) + (p2.Y - p1.Y) * (pf.Y - p1.Y);

                // a ≤ 0 puts the foot at or before p1, ruling the segment out; a zero-length
                // segment also lands here, so b is never zero below.
                if (a <= 0)
                    return double.MaxValue;
            var b = (p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y);

                // b is the squared length; a ≥ b puts the foot at or past p2.
                if (a >= b)
                return double.MaxValue;

            // Example: p1 (0,0), p2 (10,0), pf (4,3) give a 40, b 100, cc 0.4, foot (4,0),
            // distance 3.
            var cc = a / b;
            var x = p1.X + (p2.X - p1.X) * cc;
            var y = p1.Y + (p2.Y - p1.Y) * cc;
            return Math.Sqrt((pf.X - x) * (pf.X - x) + (y - pf.Y) * (y - pf.Y));
        }

        /// <summary>
        /// 投影点
        /// </summary>
        /// <param name="line1"></param>
        /// <param name="line2"></param>
        /// <param name="toProject"></param>
        /// <returns></returns>
        public static Point Project(Point line1, Point line2, Point toProject)
        {
            // A vertical line would divide by zero in the slope.
            if (line2.X == line1.X)
                return new Point(line1.X, toProject.Y);
            if (line2.Y == line1.Y)
                return new Point(toProject.X, line1.Y);
            var k = (line2.Y - line1.Y) / (line2.X - line1.X);//直线斜率   
            var b = line1.Y - k * line1.X;//直线截距
            // For line y = x and point (2,0) this gives (1,1).
            var x = (k * toProject.Y + toProject.X - k * b * 1.0F) / (k * k + 1);
            var y = (k * k * toProject.Y + k * toProject.X + b) / (k * k + 1);
            return new Point(x, y);
        }

        /// <summary>
        /// 进行吸附
        /// </summary>
        /// <param name="point"></param>
        /// <param name="canvas"></param>
        /// <param name="polyline"></param>
        /// <returns></returns>
        public static Point ConvertOnLinePoint(Point point,System.Windows.Controls.Canvas canvas,Polyline polyline)
        {
            double minLen = double.MaxValue;
            var min_p1 = new Point(0, 0);
            var min_p2 = new Point(0, 0);
            Polyline minLine = null;
            foreach (var item in canvas.Children)
            { 
                if (item is Polyline p) 
                {
                    // The polyline being drawn and those tagged with a Revit Space are skipped.
                    if (p== polyline || p.Tag is Autodesk.Revit.DB.Mechanical.Space)
                    {
                        continue;
                    }
                    for (int i = 0; i < p.Points.Count-1; i++)
                    {
                        var cc = GetPointToLineLenght(point, p.Points[i],p.Points[i+1]);
                        // A point already on a segment returns unchanged at once.
                        if(DoubleExt.IsEqual(cc,0,1e-5)==true)
                            return point;
                        if (minLen> cc)
                        {
                            minLen = cc;
                            min_p1 = p.Points[i];
                            min_p2 = p.Points[i+1];
                            minLine = p;
                        }
                    }  
                }
            }
            // Brushes.Blue is compared by reference; a blue polyline's Tag must hold a Point.
            if (minLine != null && minLine.Stroke == Brushes.Blue) //墙捕捉
            {
                return (Point)minLine.Tag;
            }
            // MaxValue remains when no foot fell inside any segment; otherwise the nearest segment
            // wins with no distance limit.
            if (minLen == double.MaxValue)
                return point;
            else
                return Project(min_p1, min_p2, point);
        }

        public static bool IsEqual(Point point, Point point1)
        {
            return point.X.IsEqual(point1.X, 0.0001) && point.Y.IsEqual(point1.Y, 0.0001);
        }
    }
}
