using System;
using System.Collections.Generic;
using System.Linq;

namespace WelraTec.Graphics
{
    public class GraphicsUtils
    {
        /// <summary>
        /// 判断点是否在区域内，区域坐标集需闭合
        /// 射线法
        /// </summary>
        /// <param name="vertexes">区域的边界坐标点集，</param>
        /// <param name="checkPoint">判断的点坐标</param>
        /// <returns>是否在区域内</returns>
        public static bool InRegion(List<XYZ> vertexes, XYZ checkPoint)
        {
            bool re = false;

            // Even-odd rule: count the crossings of the horizontal line through the point to its
            // right; an odd total means inside.
            int count = 0;
            double y = checkPoint.Y;
            for (int i = 0; i < vertexes.Count; i++)
            {
                XYZ workPoint1 = vertexes[i];
                // The modulo joins the last vertex back to the first, so every edge of the polygon
                // is tested.
                XYZ workPoint2 = vertexes[(i + 1) % vertexes.Count];
                // Edges lying entirely above or entirely below the point's horizontal line cannot
                // cross it.
                if ((workPoint1.Y < y && workPoint2.Y < y) || (workPoint1.Y > y && workPoint2.Y > y))
                    continue;
                //在边上,此点在被检验的多边形内
                if (InLine(workPoint1, workPoint2, checkPoint))
                {
                    re = true;
                    break;
                }
                // A vertex on the line counts only for the edge that leaves it upwards, so a
                // boundary passing through it counts once and a tip touching it twice or never.
                if (workPoint1.Y == y && workPoint2.Y != y) //当前点水平,下个点不水平
                {
                    if (checkPoint.X < workPoint1.X && workPoint2.Y > y)
                        count++;
                }
                else if (workPoint1.Y != y && workPoint2.Y == y) //当前点不水平,下个点水平
                {
                    if (checkPoint.X < workPoint2.X && workPoint1.Y > y)
                        count++;
                }
                else if (workPoint1.Y == y && workPoint2.Y == y) //两个点都水平
                {
                    // An edge lying on the line adds 2, which leaves the parity unchanged.
                    if (checkPoint.X < Math.Max(workPoint1.X, workPoint2.X))
                        count += 2;
                }
                else if (checkPoint.X < workPoint1.X + (y - workPoint1.Y) * (workPoint2.X - workPoint1.X) / (workPoint2.Y - workPoint1.Y))
                    count++; //跨过水平线的边,交点在右侧

            }
            if (re)
                return true;

            re = (count % 2) == 1;
            return re;
        }

        /// <summary>
        /// 创建边界框
        /// </summary>
        /// <param name="vertexes"></param>
        /// <returns></returns>
        public static bool CreateBoundBox(List<XYZ> vertexes)
        {
            // Always returns false.
            bool re = false;
            return re;
        }

        /// <summary>
        /// 点checkPoint否处于线段first,second之间
        /// 处于两点的线段之间，但是不等于这个线段的直线上
        /// </summary>
        /// <param name="first">线段的其中一个端点</param>
        /// <param name="second">线段的另外一个端点</param>
        /// <param name="checkPoint">需要判断的点</param>
        /// <returns>处于点处于两点之间的线段不等于线段上的直线</returns>
        public static bool InLine(XYZ first, XYZ second, XYZ checkPoint)
        {
            const double tolerance = 1e-9;
            var dx = second.X - first.X;
            var dy = second.Y - first.Y;
            // On the line through both ends (cross product zero), and between them (dot product).
            var cross = dx * (checkPoint.Y - first.Y) - dy * (checkPoint.X - first.X);
            if (Math.Abs(cross) > tolerance * Math.Max(1, Math.Abs(dx) + Math.Abs(dy)))
                return false;
            var dot = (checkPoint.X - first.X) * dx + (checkPoint.Y - first.Y) * dy;
            return dot >= -tolerance && dot <= dx * dx + dy * dy + tolerance;
        }
    }
}
