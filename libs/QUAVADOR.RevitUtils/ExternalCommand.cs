using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RevitUtils
{
    /// <summary>
    /// Base of the add-in's commands. Revit calls the interface's Execute, which first makes the command's
    /// UIApplication the current one (ExternalDataWrapper.Current), so the command and the modeless windows it
    /// opens read the application and the active document from there.
    /// </summary>
    public abstract class ExternalCommand : IExternalCommand, IExternalCommandAvailability
    {
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ExternalDataWrapper.Current = new ExternalDataWrapper(commandData.Application);
            return Execute(commandData, ref message, elements);
        }

        public abstract Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);

        /// <summary>
        /// Available by default.
        /// </summary>
        public virtual bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
