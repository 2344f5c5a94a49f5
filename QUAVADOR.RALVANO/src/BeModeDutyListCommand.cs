/*
 * Opens the pending-model list window for the active document. When a document is open, it builds
 * a VMBeModeDutyList, binds it as the DataContext of a WinBeModeDutyList and shows that window
 * modelessly, logging the start and end. Any exception is shown to the user and turns into a
 * Failed result.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.WinView.BeModingDutyList;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 内建命令上下文菜单功能：待建模型清单
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class BeModeDutyListCommand : ExternalCommand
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
                Log4Net.Debug(@"开始命令：待建模型清单");
                var doc = ExternalDataWrapper.Current.Doc;
                // With no active document the command fails before any window is built.
                if (doc == null) return Result.Failed;
                // 确定数据
                var vm = new VMBeModeDutyList();
                //// 创建窗口
                var win = new WinBeModeDutyList
                {
                    DataContext = vm,
                };
                // Show is modeless, so Execute returns while the window stays open.
                win.Show();
                Log4Net.Debug(@"结束命令：待建模型清单");
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex);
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
