/*
 * Opens the list of models not yet placed for the active document. The window is built from the
 * document's file name and shown modelessly, with the start and end logged. A missing document or
 * any exception fails the command.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 内建命令上下文菜单功能：显示没有定位的模型清单
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ShowMissFMListCommand : ExternalCommand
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
                Log4Net.Debug(@"开始命令：未实体化模型清单");
                var doc = ExternalDataWrapper.Current.Doc;
                // Failing here keeps PathName from being read on a null document.
                if (doc == null) return Result.Failed;
                var ddlFileName = doc.PathName.GetFileName();
                // 创建窗口
                var win = new WinMissFMList(ddlFileName);
                // Execute returns while the list window stays open, so the end log entry marks the
                // window being shown, not closed.
                win.Show();
                Log4Net.Debug(@"结束命令：未实体化模型清单");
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
