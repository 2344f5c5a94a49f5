using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace QUAVADOR.RevitUtils.Extends
{
    /// <summary>
    /// Element queries of a document and of a collector.
    /// </summary>
    public static class DocumentExtend
    {
        public static List<T> GetElements<T>(this Document doc) where T : Element
        {
            return doc.FilterElements<T>().ToList();
        }

        public static List<T> GetElements<T>(this Document doc, BuiltInCategory category) where T : Element
        {
            return new FilteredElementCollector(doc).FilterElements<T>(category).ToList();
        }

        public static List<Element> GetElements(this Document doc, Type type)
        {
            return new FilteredElementCollector(doc).OfClass(type).ToList();
        }

        public static IEnumerable<Element> GetElements(this Document doc, ElementFilter filter)
        {
            return new FilteredElementCollector(doc).WherePasses(filter);
        }

        /// <summary>
        /// All elements; element types (symbols, wall types...) only when includeTypes.
        /// </summary>
        public static List<Element> GetAllElements(this Document doc, bool includeTypes)
        {
            return new FilteredElementCollector(doc).Where(e => includeTypes || !(e is ElementType)).ToList();
        }

        public static IEnumerable<T> FilterElements<T>(this Document doc) where T : Element
        {
            return new FilteredElementCollector(doc).FilterElements<T>();
        }

        public static IEnumerable<T> FilterElements<T>(this Document doc, Func<T, bool> predicate) where T : Element
        {
            return doc.FilterElements<T>().Where(predicate);
        }

        public static IEnumerable<T> FilterElements<T>(this FilteredElementCollector collector) where T : Element
        {
            return collector.OfClass(typeof(T)).OfType<T>();
        }

        public static IEnumerable<T> FilterElements<T>(this FilteredElementCollector collector, BuiltInCategory category) where T : Element
        {
            return collector.OfCategory(category).OfClass(typeof(T)).OfType<T>();
        }

        /// <summary>
        /// A new collector over the elements this one passes now, so that filters added to it leave this one as it is
        /// (a collector's filters narrow the collector itself). An empty collector is returned as it is.
        /// </summary>
        public static FilteredElementCollector Clone(this FilteredElementCollector collector)
        {
            var elements = collector.ToList();
            if (elements.Count == 0) return collector;
            return new FilteredElementCollector(elements[0].Document, elements.Select(e => e.Id).ToList());
        }

        /// <summary>
        /// The element of that id number, or null.
        /// </summary>
        public static Element GetElement(this Document doc, int id)
        {
            return doc.GetElement(new ElementId(id));
        }

        /// <summary>
        /// The levels from the lowest up.
        /// </summary>
        public static List<Level> GetLevels(this Document doc)
        {
            return doc.FilterElements<Level>().OrderBy(l => l.Elevation).ToList();
        }

        public static List<LevelType> GetLevelTypes(this Document doc)
        {
            return doc.GetElements<LevelType>();
        }

        public static IEnumerable<Family> GetFamilys(this Document doc)
        {
            return doc.FilterElements<Family>();
        }

        public static IEnumerable<MechanicalSystemType> GetMechanicalSystemTypes(this Document doc)
        {
            return doc.FilterElements<MechanicalSystemType>();
        }

        public static IEnumerable<PipingSystemType> GetPipingSystemTypes(this Document doc)
        {
            return doc.FilterElements<PipingSystemType>();
        }

        /// <summary>
        /// The floor plan the add-in works in: the first whose name ends with "-quavador" (e.g. "F1-quavador"); null if none.
        /// </summary>
        public static ViewPlan GetUseView(this Document doc)
        {
            return doc.FilterElements<ViewPlan>().FirstOrDefault(v => v.ViewType == ViewType.FloorPlan
                && v.Name != null && v.Name.EndsWith("-quavador", StringComparison.Ordinal));
        }

        public static void MoveElement(Document doc, ElementId id, XYZ translation)
        {
            doc.GetElement(id).Location.Move(translation);
        }
    }

    public static class SpaceExtend
    {
        public static List<Space> GetSpaces(this Document doc)
        {
            return doc.FilterElements<SpatialElement>().OfType<Space>().ToList();
        }

        /// <summary>
        /// True for a space without area: not placed, not enclosed or redundant.
        /// </summary>
        public static bool IsDeleteSpace(this Space space)
        {
            return Math.Abs(space.Area) < 1e-9;
        }

        /// <summary>
        /// The corners of each boundary loop (the outer loop first): each segment's points but its last, which the
        /// next segment starts at.
        /// </summary>
        public static List<List<XYZ>> GetBoundaryVertexes(this SpatialElement space)
        {
            return space.GetBoundarySegments(new SpatialElementBoundaryOptions())
                .Select(loop => loop.SelectMany(s =>
                {
                    var points = s.GetCurve().Tessellate();
                    return points.Take(points.Count - 1);
                }).ToList())
                .ToList();
        }
    }

    public static class FamilyExtend
    {
        /// <summary>
        /// The family of an instance, a symbol, an element whose type is a symbol, or the family itself; otherwise null.
        /// </summary>
        public static Family GetFamily(this Element element)
        {
            switch (element)
            {
                case Family family: return family;
                case FamilySymbol symbol: return symbol.Family;
                case FamilyInstance instance: return instance.Symbol?.Family;
                default: return (element?.Document.GetElement(element.GetTypeId()) as FamilySymbol)?.Family;
            }
        }

        public static IEnumerable<FamilySymbol> GetFamilySymbols(this Family family)
        {
            return family.GetFamilySymbolIds().OrderBy(id => id.IntegerValue)
                .Select(id => family.Document.GetElement(id)).OfType<FamilySymbol>();
        }

        /// <summary>
        /// The preview of the family's first symbol, or null.
        /// </summary>
        public static System.Drawing.Bitmap GetPreviewImage(this Family family, System.Drawing.Size size)
        {
            return family.GetFamilySymbols().FirstOrDefault()?.GetPreviewImage(size);
        }
    }

    public static class FamilySymbolExtend
    {
        /// <summary>
        /// The active first symbol of that category of the family loaded from the file, loading the family when no
        /// family of the file's name is loaded yet. Needs an open transaction.
        /// </summary>
        public static FamilySymbol GetFamilySymbol(Document doc, string familyFilePath, BuiltInCategory category)
        {
            var name = Path.GetFileNameWithoutExtension(familyFilePath);
            var family = doc.GetFamilys().FirstOrDefault(f => f.Name == name);
            if (family == null && !doc.LoadFamily(familyFilePath, out family)) return null;
            var symbol = family.GetFamilySymbols().FirstOrDefault(s => s.Category?.Id.IntegerValue == (int)category);
            if (symbol != null && !symbol.IsActive) symbol.Activate();
            return symbol;
        }
    }
}
