/*
 * Opens the positioning beacon window modelessly for the active document, passing it the name
 * derived from the document path with GetFileName. A missing document or any exception makes the
 * command fail.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.WinView.PositionBeaconModeling;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 内建功能（内建）：定位模型窗口
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class PositionBeaconModelingCommand : ExternalCommand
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
                // 本地楼栋
                var doc = ExternalDataWrapper.Current.Doc;
                // Checked before PathName is read, since a null document would otherwise throw
                // there.
                if (doc == null) return Result.Failed;
                var ddlFileName = doc.PathName.GetFileName();
                // 创建窗口
                var win = new WinBeacon(ddlFileName);
                // Execute returns while the window remains open.
                win.Show();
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
