/*
 * Times two ways of telling which equipment elements of the active document lie in a space, then
 * reports both times and hit counts. The first pass asks each element for its reference space. The
 * second pass tests each element's location point in 2D against the first boundary loop of every
 * space. A shared list starts with the elements the first pass placed and loses each one the
 * second pass finds, so the ids listed at the end are those that only the first pass put in a
 * space.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Geometry;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 测试设备获取空间速度 2019.03.31
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class EquipInSpaceSpeedTest : ExternalCommand, IExternalCommandAvailability
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var doc = commandData.View.Document;
                var spaces = SpaceExtend.GetSpaces(doc).Where(t => t.IsValidObject).ToList();
                //获取所有的设备，设备族 isEquipments
                var mEquipments = doc.GetRalvanoElements().Where(t => t.IsEquipmentPart() || t.IsEquipment());
                //空间的边界列表
                var spaceBounds = spaces.Select(t => t.GetBoundaryVertexes()).ToList();
                //设备的定位点列表
                var epXyzs = mEquipments.Select(t => new KeyValuePair<Element, XYZ>(t, t.GetLocationPointMBIXYZ())).ToList();

                var notin = new List<KeyValuePair<Element, XYZ>>();
                long t1 = 0l;
                long t2 = 0l;
                //第一个循环使用Revit方法执行
                int t1Yes = 0;
                int t2Yes = 0;
                // The equipment list, the boundaries and the location points were all materialized
                // above with ToList before this stopwatch starts, so neither timing includes
                // collecting them.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                foreach (var ep in epXyzs)
                {
                    var eqp =ep.Key;
                    var space = eqp.GetReferenceSpace(spaces);
                    if (space != null)
                    {
                        t1Yes++;
                        notin.Add(ep);
                    }
                }
                sw.Stop();
                t1 = sw.ElapsedMilliseconds;
                // This is built after the first stop and before the reset, so taking the first
                // boundary loop of each space is counted in neither time.
                var spxyzs = spaceBounds.Select(t => t.FirstOrDefault()).ToList();
                sw.Reset();
                sw.Start();
                foreach (var ep in epXyzs)
                {
                    var epxyz = ep.Value;
                    var epz = epxyz.Z;
                    var eppd = epxyz.ToPointD();
                    foreach (var spBound in spxyzs)
                    {
                        // Spaces that have no boundary loop are skipped.
                        if (spBound == null)
                            continue;
                        var min = spBound.Min(t => t.Z);
                        var max = spBound.Max(t => t.Z);
                        var isin = Geometry2D.InSidePolygon(spBound.Select(t => t.ToPointD()).ToArray(), eppd);
                        // Any result other than 2 counts as inside. The element is then removed
                        // from the shared list and the remaining spaces are skipped, so each
                        // element is counted at most once.
                        if (isin != 2)
                        {
                            t2Yes++;
                            notin.Remove(ep);
                            break;
                        }
                    }
                }
                sw.Stop();
                t2 = sw.ElapsedMilliseconds;
                MessageShow.Infomation($"Revit计算耗时{t1}，共识别出{t1Yes}个空间" + "\r\n" +
                    $"Geometry计算耗时{t2}，共识别出{t2Yes}个空间" + "\r\n" +
                    $"{string.Join(",", notin.Select(t => t.Key.Id))}");
            }
            catch (Exception ex)
            {
                ex.Show();
                return Result.Failed;
            }
            return Result.Succeeded;
        }
    }
}
