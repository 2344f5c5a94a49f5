/*
 * Opens the upload management dialog once all floors are closed. When some floor is still open, or
 * IsNeedUpdataFile reports true, the command ends with Succeeded and shows nothing. Otherwise
 * PrepareUploadFloors builds the view model, and a non-null result is bound to a
 * WinUploadModeManage shown modally. Exceptions are displayed and give Failed.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 内建命令上下文菜单功能：上传设置
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class UploadModeCommand : ExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// 内建命令实现
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="message"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // 判断是否可以刷新
                if (DalUploadFloor.IsAllFloorClosed())
                {
                    if (DalUploadFloor.IsNeedUpdataFile())
                        return Result.Succeeded;
                    // 更新文件 刷新数据
                    var vm = DalUploadFloor.PrepareUploadFloors();
                    // A null view model ends the command without a dialog.
                    if (vm != null)
                    {
                        // 更新视图
                        var win = new WinUploadModeManage
                        {
                            DataContext = vm,
                        };
                        // ShowDialog blocks until the user closes the window, unlike the modeless
                        // windows of the other commands.
                        win.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex);
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// 内建命令判断
        /// </summary>
        /// <param name="applicationData"></param>
        /// <param name="selectedCategories"></param>
        /// <returns></returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // As the IExternalCommandAvailability answer, returning true keeps the command enabled
            // in any context.
            return true;
        }
    }
}
