/*
 * Collects the Revit elements of the equipment that the missing-location list reports for the
 * active document, and hands them to SetShowElements. The WinMissFMList is built from the
 * document's file name but never shown here; only its MissFMEquips collection is read. Any
 * exception is displayed and the command fails.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 内建命令上下文菜单功能：查看未定位的模型
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class HeightLightMissFMListCommand : ExternalCommand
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
                var doc = ExternalDataWrapper.Current.Doc;
                // No active document means Failed before the list is built.
                if (doc == null) return Result.Failed;
                var ddlFileName = doc.PathName.GetFileName();
                // 创建窗口
                var win = new WinMissFMList(ddlFileName);
                // Each equipment's BimID is converted with GetBIMID and looked up in this
                // document. Ids that resolve to no element here give null and are dropped, so the
                // list may be shorter than MissFMEquips.
                var list = win.MissFMEquips.Select(t => doc.GetElement(t.Equipment.BimID.GetBIMID())).Where(tt => tt != null).ToList();
                ExternalDataWrapper.Current.UiApp.SetShowElements(list);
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
            return false;
        }
    }
}
