/*
 * Pairs a Revit element with the export category that picks its parser; the element is fixed at
 * construction, while the category is set afterwards.
 */
using Autodesk.Revit.DB;

namespace QUAVADOR.RALVANO.RevitExport
{
    /// <summary>
    /// Revit元素包装
    /// </summary>
    public class RevitElementWrapper
    {
        public RevitElementWrapper(Element element)
        {
            RefElement = element;
        }

        /// <summary>
        /// 引用到Revit元素
        /// </summary>
        public Element RefElement { get; private set; }

        /// <summary>
        /// 元素类别
        /// </summary>
        public RalvanoElementCategory Category { get; set; }
    }
}
