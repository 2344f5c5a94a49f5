/*
 * Runs the data check in three steps: it gets the DataCheck items, lets the user set them up in a
 * settings window, then executes them with the context that window builds.
 */
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.ToolsData.DataCheck;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO
{
    [Transaction(TransactionMode.Manual),
     Regeneration(RegenerationOption.Manual)]
    public class JunkDataCheckCommand : ExternalCommand, IExternalCommandAvailability
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                CheckType enType = CheckType.DataCheck;
                // The same list instance goes to the settings window and later to Execute.
                List<ICheckBase> checkItems = CheckOperation.GetCheckItems(enType);
                //弹出设置窗口
                WinDataCheckSetting win = new WinDataCheckSetting(checkItems, CheckType.DataCheck);
                bool? result = win.ShowDialog();
                // A closed or cancelled dialog (false or null) ends the command before any check
                // runs.
                if (result != true) return Result.Cancelled;
                //执行并处理结果
                CheckOperation.Execute(checkItems, win.GetCheckContext());
            }
            catch (System.Exception ex)
            {
                // Stops the check progress bar before showing the error, so it is not left running
                // after an exception.
                CheckProgressBarClient.Stop();
                MessageShow.Show(ex);
                return Result.Cancelled;
            }

            return Result.Succeeded;
        }

        /// <see cref="IExternalCommandAvailability"/>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
