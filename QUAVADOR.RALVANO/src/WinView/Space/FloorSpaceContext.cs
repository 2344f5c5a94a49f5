using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.WinView.Space
{
    /// <summary>
    /// 楼层空间建模：打开楼层模型，写入空间分割线，在楼层视图标高的封闭区域生成空间
    /// </summary>
    public class FloorSpaceContext
    {
        /// <summary>
        /// Opens the floor's model file as CalcContext.OpenDocument does; a document already open from that path is
        /// the one used.
        /// </summary>
        public FloorSpaceContext(MFloor floor)
        {
            Floor = floor;
            Document = ExternalDataWrapper.Current.UiApp.Application.OpenDocumentFile(floor.FullPath);
        }

        public MFloor Floor { get; }

        public Document Document { get; }

        /// <summary>
        /// 生成空间：in its own transaction, places a space of the usable phase (阶段1) in every closed region of the
        /// floor view's level that has none; Revit refreshes the boundaries of the spaces already there. False, with
        /// nothing changed, when the floor view or the phase is missing or Revit refuses.
        /// </summary>
        public bool CreateSpaces()
        {
            var view = Document.GetUseView();
            var phase = Document.GetUsePhase();
            if (view?.GenLevel == null || phase == null) return false;
            using (Transaction transaction = new Transaction(Document, "生成空间"))
            {
                try
                {
                    transaction.Start();
                    Document.Create.NewSpaces2(view.GenLevel, phase, view);
                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    // Disposing the transaction rolls it back.
                    Log4Net.Debug(ex.StackTrace + "\r\n" + ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// 平台上已有的本楼层空间中，对应给定Revit空间的（BIMID冒号后为这些元素Id之一）
        /// </summary>
        public List<MISpace> GetPhysicalSpaces(List<string> revitElementIds)
        {
            return SpaceConvert.GetFloorSpaceInfos(Floor.Id).OfType<MISpace>()
                .Where(s => revitElementIds.Contains(s.BimID.GetBIMID().ToString()))
                .ToList();
        }

        /// <summary>
        /// 更新空间分割线：in one transaction, deletes the lines of the given ids that still exist and draws the new
        /// separation lines on the floor view's level. A line whose ends meet (a point clicked twice) is left out.
        /// </summary>
        public void UpdateSpaceSeqaration(List<SpaceSeparation> separations, List<int> deletedIds)
        {
            var view = Document.GetUseView();
            if (view?.GenLevel == null) throw new InvalidOperationException("无法找到名称以-saga结尾的视图！");
            var level = view.GenLevel;
            using (Transaction transaction = new Transaction(Document, "更新空间分割线"))
            {
                transaction.Start();
                var deleted = deletedIds.Select(id => new ElementId(id)).Where(id => Document.GetElement(id) != null).ToList();
                if (deleted.Any()) Document.Delete(deleted);

                var curves = new CurveArray();
                foreach (var separation in separations)
                {
                    // The points are plan points: they are put at the level's elevation.
                    var start = new XYZ(separation.Start.X, separation.Start.Y, level.Elevation);
                    var end = new XYZ(separation.End.X, separation.End.Y, level.Elevation);
                    if (start.DistanceTo(end) > ShortLine) curves.Append(Line.CreateBound(start, end));
                }
                if (curves.Cast<Curve>().Any())
                    Document.Create.NewSpaceBoundaryLines(SketchPlane.Create(Document, level.Id), curves, view);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Lines shorter than this (feet) are not drawn.
        /// </summary>
        private const double ShortLine = 1e-3;
    }
}
