/*
 * Opens the space-creation window modelessly, with no document check, and reports any exception
 * from building or showing it as a Failed result.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using QUAVADOR.RevitUtils;
using System;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.WinView.Space;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 内建功能（内建）：空间建模
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CreateSpaceCommand : ExternalCommand
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var win = new WinCreateSpaces();
                // The window stays open after Execute returns; Succeeded only means it was shown.
                win.Show();
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex);
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        public override bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Returns true for every application state and selection.
            return true;
        }
    }
}
