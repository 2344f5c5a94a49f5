/*
 * Collects the elements of a Revit document, or of a chosen subset, into one ExportData sorted by
 * kind. Both other overloads funnel into the collector version, which wraps each hit with its
 * RalvanoElementCategory and then appends every kind into All. That category tag is what the
 * parsers later match on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.RevitExport
{
    /// <summary>
    /// 导出的数据
    /// </summary>
    public class ExportDataBuilder
    {
        /// <summary>
        /// 创建导出数据
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static ExportData CreateExportData(Document doc)
        {
            var exportData = new ExportData();

            var collector = new FilteredElementCollector(doc);


            exportData= CreateExportData(collector);

            return exportData;
        }

        /// <summary>
        /// 创建导出数据
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static ExportData CreateExportData(List<Element> elements)
        {
            var exportData = new ExportData();

            // Null or empty input returns a fresh ExportData and never touches a document.
            if (elements == null || !elements.Any()) return exportData;

            // The document is taken from the first element, so all elements are expected to belong
            // to it; the collector is limited to their ids.
            var doc = elements[0].Document;
            var collector =
                new FilteredElementCollector(doc, elements.Select(e => e.Id).ToList());

            exportData = CreateExportData(collector);

            return exportData;
        }

        /// <summary>
        /// 创建导出数据
        /// </summary>
        /// <param name="collector"></param>
        /// <returns></returns>
        public static ExportData CreateExportData(FilteredElementCollector collector)
        {
            // Each kind below queries its own Clone of the collector, since Revit collector
            // filters narrow the collector they are applied to. Sharing one collector would leave
            // each later kind searching only the previous kind's hits.
            var exportData = new ExportData();


            //所有收集的元素集合
            exportData.All = new List<RevitElementWrapper>();

            //墙
            exportData.Walls.AddRange(collector.Clone().FilterElements<Wall>().Select(e=> new RevitElementWrapper(e) { Category=RalvanoElementCategory.Wall}));
            //虚拟墙
            exportData.VirtualWalls.AddRange(collector.Clone().FilterElements<CurveElement>(BuiltInCategory.OST_MEPSpaceSeparationLines).Select(e => new RevitElementWrapper(e) { Category = RalvanoElementCategory.VirtualWall }));

            //空间
            var allCollector = collector.Clone();

            // Spaces are first narrowed by PhaseUtil.GetUseSpaces and then ordered by
            // SpaceSortUtils.Sort, and that order is kept in both Spaces and All.
            var useSpaces = PhaseUtil.GetUseSpaces(allCollector);

            var spaces = SpaceSortUtils.Sort(useSpaces);//排序

            exportData.Spaces.AddRange(spaces.Select(e => new RevitElementWrapper(e) { Category = RalvanoElementCategory.Space }));

            //机械设备,柱
            var esCollector = collector.Clone();
            var es = esCollector.FilterElements<FamilyInstance>();
            // Every family instance that is not a column becomes equipment here; ParseEquipment
            // later drops those that fail IsRalvanoEquipment.
            foreach (var inst in es)
            {
                //柱
                var catId = inst.Category.Id.IntegerValue;
                // Architectural and structural column categories both count as columns; any other
                // category, including mechanical equipment, falls through to Equipments.
                if (catId == (int)BuiltInCategory.OST_Columns ||  catId == (int)BuiltInCategory.OST_StructuralColumns)
                {
                    exportData.Columns.Add(new RevitElementWrapper(inst) {Category = RalvanoElementCategory.Column});
                    continue;
                }

                //机械设备
                exportData.Equipments.Add(new RevitElementWrapper(inst) {Category = RalvanoElementCategory.Equipment});
            }

            //全部
            exportData.All.AddRange(exportData.Walls);
            exportData.All.AddRange(exportData.VirtualWalls);
            exportData.All.AddRange(exportData.Spaces);
            exportData.All.AddRange(exportData.Columns);
            exportData.All.AddRange(exportData.Equipments);

            // All now lists walls, virtual walls, spaces, columns and equipment in that order, and
            // the export later parses elements in that order.
            return exportData;
        }
    }
}
