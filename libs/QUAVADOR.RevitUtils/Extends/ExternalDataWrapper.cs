using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace QUAVADOR.RevitUtils.Extends
{
    /// <summary>
    /// The Revit application the last command ran in. It stays set after the command, for the windows it left open.
    /// </summary>
    public class ExternalDataWrapper
    {
        public ExternalDataWrapper(UIApplication uiApp)
        {
            UiApp = uiApp;
        }

        public static ExternalDataWrapper Current { get; set; }

        public UIApplication UiApp { get; }

        public Application App => UiApp.Application;

        /// <summary>
        /// The active document now; null while none is active.
        /// </summary>
        public Document Doc => UiApp.ActiveUIDocument?.Document;
    }
}
