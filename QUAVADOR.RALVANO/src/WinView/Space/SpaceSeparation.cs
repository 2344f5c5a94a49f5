/*
 * Immutable pair of Revit XYZ points marking the two ends of a space separation line.
 */
using Autodesk.Revit.DB;

namespace QUAVADOR.RALVANO.WinView.Space
{
    /// <summary>
    /// 空间分割线：两端点（Revit坐标）
    /// </summary>
    public class SpaceSeparation
    {
        public SpaceSeparation(XYZ p0, XYZ p1)
        {
            Start = p0;
            End = p1;
        }

        public XYZ Start { get; }

        public XYZ End { get; }
    }
}
