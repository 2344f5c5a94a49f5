/*
 * Runs the model-specification check. It fetches the check items for CheckType.ModeCheck and shows
 * them in a settings window. If the window closes with true, it runs CheckOperation.Execute with
 * those same items and the context the window builds. The same itemInfos list goes to both the
 * window and the run.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using System;
using System.Collections.Generic;

namespace QUAVADOR.RALVANO
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ModeSpecificationCheckCommand : ExternalCommand, IExternalCommandAvailability
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                CheckType type = CheckType.ModeCheck;
                List<ICheckBase> itemInfos = CheckOperation.GetCheckItems(type);
                WinModeCheckSetting winCheckSetting = new WinModeCheckSetting(itemInfos, type);
                // ShowDialog returns a nullable bool, and both null and false cancel before any
                // check runs.
                bool? dialogResult = winCheckSetting.ShowDialog();
                if (dialogResult != true)
                    return Result.Cancelled;
                // GetCheckContext is read only after the dialog has returned true.
                CheckOperation.Execute(itemInfos, winCheckSetting.GetCheckContext());
            }
            catch (Exception ex)
            {
                // The progress display is stopped first because the exception may come from
                // Execute after checking has begun.
                CheckProgressBarClient.Stop();
                MessageShow.Show(ex, false);
                return Result.Cancelled;
            }
            return Result.Succeeded;
        }
        /// <summary>
        /// This command implements IExternalCommandAvailability directly instead of overriding, and
        /// it always reports the command as available.
        /// </summary>
        public bool IsCommandAvailable(Autodesk.Revit.UI.UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
