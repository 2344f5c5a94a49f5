/*
 * Shows a Yes/No/Cancel prompt, then updates which space each piece of equipment lies in. Yes runs
 * UpdateRelationEquipinSpace.OperateAll for all floors, and No runs OperateCurFloor for the
 * current floor. Cancel calls neither method and returns Succeeded. Exceptions are shown and
 * return Cancelled.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.ToolsData;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using System.Windows.Forms;

namespace QUAVADOR.RALVANO
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class UpdateEquipinSpaceCommand : ExternalCommand
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // This Question2 is the same MessageShowBase helper that
                // CorrectPropertyReadFromRevitCommand names in full, reached here through the
                // DotNetUtils.Others using.
                DialogResult result = MessageShowBase.Question2("确定要更新设备所在空间关系？\r\n是：修正全部楼层\r\n否：修正当前楼层\r\n取消：取消修正。");
                switch (result)
                {
                    case DialogResult.Yes:
                        UpdateRelationEquipinSpace.OperateAll();
                        break;
                    case DialogResult.No:
                        UpdateRelationEquipinSpace.OperateCurFloor();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                MessageShow.Show(ex, false);
                return Result.Cancelled;
            }
            return Result.Succeeded;
        }
        public override bool IsCommandAvailable(Autodesk.Revit.UI.UIApplication applicationData, CategorySet selectedCategories)
        {
            // Always available, whatever the selection or view.
            return true;
        }
    }
}
