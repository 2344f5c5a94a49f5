// Stands in for Autodesk Revit: element collectors and filters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>The elements of a document (or of the given ids) that pass every filter added so far. Unlike Revit,
    /// it may be enumerated with no filter.</summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document m_Document;
        private readonly HashSet<ElementId> m_Ids;
        private readonly List<ElementFilter> m_Filters = new List<ElementFilter>();

        public FilteredElementCollector(Document document) { m_Document = document; }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            m_Document = document;
            // An empty id collection gives a collector that yields no elements here, while Revit
            // throws for an empty collection.
            m_Ids = new HashSet<ElementId>(elementIds);
        }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));

        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            m_Filters.Add(filter);
            return this;
        }

        public IEnumerator<Element> GetEnumerator() =>
            m_Document.Elements.Where(e => (m_Ids == null || m_Ids.Contains(e.Id)) && m_Filters.All(f => f.PassesFilter(e)))
                .ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly BuiltInCategory m_Category;

        public ElementCategoryFilter(BuiltInCategory category) { m_Category = category; }

        public override bool PassesFilter(Element element) => element.Category?.Id.IntegerValue == (int)m_Category;
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        private readonly ICollection<BuiltInCategory> m_Categories;

        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { m_Categories = categories; }

        public override bool PassesFilter(Element element) =>
            element.Category != null && m_Categories.Any(c => (int)c == element.Category.Id.IntegerValue);
    }

    /// <summary>Passes elements of the class or a class derived from it.</summary>
    public class ElementClassFilter : ElementFilter
    {
        private readonly Type m_Type;

        public ElementClassFilter(Type type) { m_Type = type; }

        public override bool PassesFilter(Element element) => m_Type.IsInstanceOfType(element);
    }

    public class LogicalOrFilter : ElementFilter
    {
        private readonly IList<ElementFilter> m_Filters;

        public LogicalOrFilter(IList<ElementFilter> filters) { m_Filters = filters; }

        public override bool PassesFilter(Element element) => m_Filters.Any(f => f.PassesFilter(element));
    }

    /// <summary>Passes other elements whose bounding box overlaps the given element's box.</summary>
    public class ElementIntersectsElementFilter : ElementFilter
    {
        private readonly Element m_Element;

        public ElementIntersectsElementFilter(Element element) { m_Element = element; }

        /// <summary>
        /// Boxes that only touch at a face, edge or corner count as overlapping, since each test
        /// uses &lt;=. Revit's filter tests the elements' solid geometry rather than their boxes.
        /// </summary>
        public override bool PassesFilter(Element element)
        {
            var a = m_Element.get_BoundingBox(null);
            var b = element.get_BoundingBox(null);
            return a != null && b != null && element.Id != m_Element.Id
                && a.Min.X <= b.Max.X && b.Min.X <= a.Max.X
                && a.Min.Y <= b.Max.Y && b.Min.Y <= a.Max.Y
                && a.Min.Z <= b.Max.Z && b.Min.Z <= a.Max.Z;
        }
    }
}
