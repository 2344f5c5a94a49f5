/*
 * Shows a Yes/No/Cancel prompt, then refreshes the properties read from the Revit model. Yes runs
 * CorrectPropertyReadFromRevitHandler.OperateAll for every floor, and No runs OperateCurFloor for
 * the current floor only. Any exception is displayed and reported to Revit as Cancelled.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.ToolsData;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using System.Windows.Forms;

namespace QUAVADOR.RALVANO
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CorrectPropertyReadFromRevitCommand : ExternalCommand
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                DialogResult result = DotNetUtils.Others.MessageShowBase.Question2("确定要更新岗位从模型中获取的信息点？\r\n是：修正全部楼层\r\n否：修正当前楼层\r\n取消：取消修正。");
                // Only Yes and No have cases, so Cancel matches none and the command still returns
                // Succeeded without calling either handler.
                switch (result)
                {
                    case DialogResult.Yes:
                        CorrectPropertyReadFromRevitHandler.OperateAll();
                        break;
                    case DialogResult.No:
                        CorrectPropertyReadFromRevitHandler.OperateCurFloor();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Errors from either handler end up here after the work has started, so it may
                // have been partly done on some floors.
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
