/*
 * Revit external command that shows the equipment list page in the shared WinBrowser window. Its
 * URL is Html5ScanLocalHost plus the deviceList route with projId, the shared project secret and
 * userId. The window is then sized to 1530 by 854 and placed at (320, 190). Errors go to
 * MessageShow and return Result.Failed, and availability is always true.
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
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class EquipmentListCommand : ExternalCommand
    {
        #region 执行命令
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Reading ProjectCur.Id or ManageInfo.Person_Id throws if either object is null;
                // that lands in the catch block and the page is not opened.
                var url = $"{RALVANOConst.Html5ScanLocalHost}deviceList?projId={RALVANOControl.ProjectCur.Id}&secret={RALVANOConst.ProjectSecret}&userId={RALVANOControl.ManageInfo.Person_Id}";
                CEFSharpWpf.WinBrowser win = CEFSharpWpf.WinBrowser.Instance;
                win.Show(url, "设备清单");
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
