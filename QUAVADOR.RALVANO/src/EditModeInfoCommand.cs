/*
 * Shows the model-information maintenance window. On first showing, it refreshes the edited
 * instance and subscribes IdlingEditInstance.EditInstance_Idling to the application's Idling
 * event, so that handler runs on Revit's idle cycles. If anything throws, the handler is
 * unsubscribed and the command fails.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 内建命令上下文菜单功能：编辑修改模型信息
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class EditModeInfoCommand : ExternalCommand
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
                // 创建窗口
                var win = WinModeInfoMaintenance.GetWindow();
                // 判断是否已经显示
                if (win.Visibility != System.Windows.Visibility.Visible)
                {
                    // 显示窗口
                    win.Show();
                    // 需要刷新框选设备集中的第一个
                    IdlingEditInstance.RefrushInstance();
                    // 绑定事件
                    ExternalDataWrapper.Current.UiApp.Idling += IdlingEditInstance.EditInstance_Idling; ;
                }
            }
            catch (System.Exception ex)
            {
                MessageShow.Show(ex);
                // 解除绑定
                ExternalDataWrapper.Current.UiApp.Idling -= IdlingEditInstance.EditInstance_Idling; ;
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Returns false whatever application state or selection is passed in.
            return false;
        }
    }
}
