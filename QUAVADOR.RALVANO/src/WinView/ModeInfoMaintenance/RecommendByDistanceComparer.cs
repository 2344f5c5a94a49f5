using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    /// <summary>
    /// Orders asset records nearest first by their plan distance from the origin, the same
    /// measure RecommendFMData's nearness check uses: Location "x,y,z", or X and Y when it has
    /// none. Without an origin every record is equally far.
    /// </summary>
    public class RecommendByDistanceComparer : IComparer<MEquipFM>
    {
        private readonly XYZ m_Origin;

        public RecommendByDistanceComparer(XYZ origin)
        {
            m_Origin = origin;
        }

        public int Compare(MEquipFM x, MEquipFM y)
        {
            return GetDistance(x).CompareTo(GetDistance(y));
        }

        private double GetDistance(MEquipFM equipFm)
        {
            if (m_Origin == null) return 0d;
            var location = equipFm.Location?.ToXyz() ?? new XYZ(equipFm.X, equipFm.Y, 0);
            var dx = location.X - m_Origin.X;
            var dy = location.Y - m_Origin.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
