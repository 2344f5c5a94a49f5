/*
 * Confirms with the user, then hands the whole repair of duplicated BIM ids to
 * CheckDuplicationBIMId.CorrectAll and reports success.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.ToolsData;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using MessageBox = System.Windows.Forms.MessageBox;

namespace QUAVADOR.RALVANO
{
    [Transaction(TransactionMode.Manual),
     Regeneration(RegenerationOption.Manual)]
    public class CorrectBIMIDDutyCommand : ExternalCommand
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                bool result1 = MessageShow.Question("是否开始修正BIMID重复问题？\r\n本功能将会保留信息点最全的岗位，删除其它岗位\r\n是：开始修正全部建筑\r\n取消：取消修正。");
                if (result1)
                {
                    // One call covers every building; the success box appears only if it returns
                    // without throwing.
                    CheckDuplicationBIMId.CorrectAll();
                    MessageBox.Show("修正成功");
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is shown to the user and turned into Cancelled instead of reaching
                // Revit.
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
