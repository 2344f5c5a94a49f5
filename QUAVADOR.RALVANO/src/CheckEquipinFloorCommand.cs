/*
 * Asks the user to confirm, then runs the equipment-to-floor relationship check for all floors
 * through UpdateRelationEquipinFloor.OperateAll. Any exception is shown to the user, and Revit is
 * told Cancelled.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.ToolsData;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CheckEquipinFloorCommand : ExternalCommand
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                bool tag = MessageShow.Question("确定要执行所有楼层设备所在楼层关系检查？");
                // Declining the prompt skips the check, but the command still returns Succeeded
                // below.
                if (tag)
                    UpdateRelationEquipinFloor.OperateAll();
            }
            catch (System.Exception ex)
            {
                MessageShow.Show(ex, false);
                // The error has already been displayed, so the exception is not rethrown and the
                // message parameter stays unset.
                return Result.Cancelled;
            }
            return Result.Succeeded;
        }

        public override bool IsCommandAvailable(Autodesk.Revit.UI.UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
