/*
 * Revit external command that shows the business space list page in the shared WinBrowser window
 * at 1530 by 854, positioned at (320, 190). Errors are reported through MessageShow and end as
 * Result.Failed, and the availability check always returns true.
 */
using System;

using QUAVADOR.DotNetUtils.Extend;

using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;

using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.WinView.Login;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Windows;
using System.Windows.Controls;


using Newtonsoft.Json;
using Autodesk.Revit.DB.Architecture;
using System.Windows.Threading;


namespace QUAVADOR.RALVANO
{
    // ------------------------------------------------------------
    // 业务空间清单
    // ------------------------------------------------------------
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class SpaceListCommand : ExternalCommand
    {
        #region 执行命令
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Unlike the other list pages, this URL carries only projId and the shared secret,
                // with no userId, so it does not read ManageInfo at all.
                var url = $"{RALVANOConst.Html5ScanLocalHost}businessSpace?projId={RALVANOControl.ProjectCur.Id}&secret={RALVANOConst.ProjectSecret}";
                CEFSharpWpf.WinBrowser win = CEFSharpWpf.WinBrowser.Instance;
                win.Show(url, "业务空间清单");
                win.Height = 854;
                win.Width = 1530;
                win.Left = 320;
                win.Top = 190;
            }
            catch (System.Exception ex)
            {
                MessageShow.Show(ex, false);
                return Result.Failed;
            }
            return Result.Succeeded;
        }
        #endregion

        #region 命令可用性
        /// <summary>
        /// 设置可用性
        /// </summary>
        public override bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
        #endregion 命令可用性
    }
}
