using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace QUAVADOR.RevitUtils.Extends
{
    /// <summary>
    /// Selection in the active document.
    /// </summary>
    public static class UIApplicationExtend
    {
        /// <summary>
        /// Lets the user pick an element (that the filter allows, if given); null when the pick is cancelled.
        /// </summary>
        public static Element PickElement(this UIApplication uiApp, string prompt, ISelectionFilter filter, ObjectType objectType)
        {
            var uiDoc = uiApp.ActiveUIDocument;
            try
            {
                var reference = uiDoc.Selection.PickObject(objectType, filter, prompt);
                return uiDoc.Document.GetElement(reference.ElementId);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// The first selected element, or null.
        /// </summary>
        public static Element GetSelectedElement(this UIApplication uiApp)
        {
            var uiDoc = uiApp.ActiveUIDocument;
            var id = uiDoc?.Selection.GetElementIds().FirstOrDefault();
            return id == null ? null : uiDoc.Document.GetElement(id);
        }

        /// <summary>
        /// Selects the elements.
        /// </summary>
        public static void SetShowElements(this UIApplication uiApp, IEnumerable<Element> elements)
        {
            uiApp.ActiveUIDocument.Selection.SetElementIds(elements.Select(e => e.Id).ToList());
        }

        /// <summary>
        /// Shows the element: selects it alone, when select.
        /// </summary>
        public static void SetShowElements(this UIApplication uiApp, Element element, bool select)
        {
            if (element != null && select) uiApp.SetShowElements(new[] { element });
        }
    }

    public static class ExceptionExtend
    {
        /// <summary>
        /// Shows the error in a message box (MessageShow), with its stack when showDetail.
        /// </summary>
        public static void Show(this Exception ex, bool showDetail = false)
        {
            MessageShow.Show(ex, showDetail);
        }
    }
}
