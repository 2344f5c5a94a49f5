/*
 * Repairs missing duties either for all floors or for the current floor only. It maps the answer
 * from a three-button question onto CorrectLossDuty.OperateAll or OperateCurFloor.
 */
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.ToolsData;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using DialogResult = System.Windows.Forms.DialogResult;

namespace QUAVADOR.RALVANO
{
    [Transaction(TransactionMode.Manual),
     Regeneration(RegenerationOption.Manual)]
    public class CorrectLossDutyCommand : ExternalCommand
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                DialogResult result1 = MessageShowBase.Question2("是否开始修正岗位缺失问题？\r\n本功能会删除找不到对应模型的岗位和重新创建有模型没有岗位的数据。\r\n是：修正全部楼层\r\n否：修正当前楼层\r\n取消：取消修正。");
                // Yes runs every floor and No runs the current floor. Any other answer, such as
                // Cancel, matches no case and the command still returns Succeeded.
                switch (result1)
                {
                    case DialogResult.Yes:
                        CorrectLossDuty.OperateAll();
                        break;
                    case DialogResult.No:
                        CorrectLossDuty.OperateCurFloor();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // An exception from either correction is shown and ends the command as Cancelled.
                MessageShow.Show(ex);
                return Result.Cancelled;
            }

            return Result.Succeeded;
        }

        /// <see cref="IExternalCommandAvailability"/>
        public override bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
