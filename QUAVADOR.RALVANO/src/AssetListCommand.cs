/*
 * Revit external commands that each open one page of the scan web front end in a shared embedded
 * browser window. Every Execute builds a URL from RALVANOConst.Html5ScanLocalHost, a page route,
 * and query parameters taken from the current project (RALVANOControl.ProjectCur) and the
 * logged-in person (RALVANOControl.ManageInfo). It shows that URL in WinBrowser.Instance with a
 * title, then sets a fixed size and position. Any exception, including one raised because no
 * project or login is set, is reported through MessageShow and becomes Result.Failed. Every
 * availability check here returns true.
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
    // 资产清单
    // ------------------------------------------------------------
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class AssetListCommand : ExternalCommand
    {
        #region 执行命令
        /// <summary>
        /// Opens the asset list page with projId, the shared secret constant and userId. No Revit
        /// document is read and no Transaction is opened, even though the class is marked for
        /// manual transactions.
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // The route is appended straight after Html5ScanLocalHost, so that constant has to
                // end with the path separator. For a project whose Id is 12, the query begins
                // ?projId=12&secret=.
                var url = $"{RALVANOConst.Html5ScanLocalHost}assetsList?projId={RALVANOControl.ProjectCur.Id}&secret={RALVANOConst.ProjectSecret}&userId={RALVANOControl.ManageInfo.Person_Id}";
                // All commands in these files go through the same Instance property, so whatever
                // window it returns is shared between them and takes the latest URL and title.
                CEFSharpWpf.WinBrowser win = CEFSharpWpf.WinBrowser.Instance;
                win.Show(url, "资产清单");
                // Size and position are set after Show. Each run therefore puts the window back at
                // 1530 by 854 device-independent units with its top-left corner at (320, 190),
                // even if the user moved or resized it.
                win.Height = 854;
                win.Width = 1530;
                win.Left = 320;
                win.Top = 190;
            }
            catch (System.Exception ex)
            {
                // The exception is shown to the user and Result.Failed is returned instead of
                // letting it propagate into Revit. The second argument is false in every command
                // here.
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
            // Returns true whatever the selection or active document, so this check never disables
            // the command.
            return true;
        }
        #endregion 命令可用性
    }


    #region 扫楼记录

    /// <summary>
    /// Opens the scan log page (route buildLog). Unlike the asset list, its URL carries only projId
    /// and userId, with no secret. The class implements IExternalCommandAvailability itself with a
    /// non-override IsCommandAvailable instead of overriding the base method.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ScanLogsCommand : ExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// 执行指令
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var url = $"{RALVANOConst.Html5ScanLocalHost}buildLog?projId={RALVANOControl.ProjectCur.Id}&userId={RALVANOControl.ManageInfo.Person_Id}";
                CEFSharpWpf.WinBrowser win = CEFSharpWpf.WinBrowser.Instance;
                win.Show(url, "扫楼日志");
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

        /// <summary>
        /// 设置可用性
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
    #endregion Log

    #region 扫楼数据整理

    /// <summary>
    /// Opens the scan data page (route buildData) with projId and userId only. Window layout, error
    /// handling and availability match the other commands.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ScanDataCommand : ExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// 执行指令
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var url = $"{RALVANOConst.Html5ScanLocalHost}buildData?projId={RALVANOControl.ProjectCur.Id}&userId={RALVANOControl.ManageInfo.Person_Id}";
                CEFSharpWpf.WinBrowser win = CEFSharpWpf.WinBrowser.Instance;
                win.Show(url, "扫楼数据整理");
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

        /// <summary>
        /// 设置可用性
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
    #endregion 同步扫楼记录


    #region 扫楼用户管理

    /// <summary>
    /// Opens the scan user management page (route buildUser), again with projId and userId and no
    /// secret.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ScanUserCommand : ExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// 执行指令
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var url = $"{RALVANOConst.Html5ScanLocalHost}buildUser?projId={RALVANOControl.ProjectCur.Id}&userId={RALVANOControl.ManageInfo.Person_Id}";
                CEFSharpWpf.WinBrowser win = CEFSharpWpf.WinBrowser.Instance;
                win.Show(url, "扫楼用户管理");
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

        /// <summary>
        /// 设置可用性
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
    #endregion 同步扫楼记录

    #region 扫楼异常资产
    /// <summary>
    /// Opens the abnormal-asset page (route buildAssets) with projId, userId and a secret. The
    /// Journaling attribute keeps Revit from recording command data for it in the journal.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class ScanExceptionFMCommand : ExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// 执行指令
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Secret here comes from the current project's password, not from
                // RALVANOConst.ProjectSecret as in the list commands.
                var url = $"{RALVANOConst.Html5ScanLocalHost}buildAssets?projId={RALVANOControl.ProjectCur.Id}&userId={RALVANOControl.ManageInfo.Person_Id}&secret={RALVANOControl.ProjectCur.Password}";
                CEFSharpWpf.WinBrowser win = CEFSharpWpf.WinBrowser.Instance;
                win.Show(url, "扫楼异常资产");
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

        /// <summary>
        /// 设置可用性
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
    #endregion
    #region 扫楼设置手机点位信息
    /// <summary>
    /// Opens the page for setting the phone collection points (route buildFamily). Like the
    /// abnormal-asset command, it sends ProjectCur.Password as the secret.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class SetCollectInfosCommand : ExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// 执行指令
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var url = $"{RALVANOConst.Html5ScanLocalHost}buildFamily?projId={RALVANOControl.ProjectCur.Id}&userId={RALVANOControl.ManageInfo.Person_Id}&secret={RALVANOControl.ProjectCur.Password}";
                CEFSharpWpf.WinBrowser win = CEFSharpWpf.WinBrowser.Instance;
                win.Show(url, "扫楼设置App信息点");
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

        /// <summary>
        /// 设置可用性
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
    #endregion
    #region 楼层平面图管理
    /// <summary>
    /// Opens floor plan management (route buildGraphy) with projId, userId and a secret, using the
    /// same window geometry and error path as the rest.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class FloorPlanManageCommand : ExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// 执行指令
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Secret here is RALVANOConst.ProjectSecret rather than the project password.
                var url = $"{RALVANOConst.Html5ScanLocalHost}buildGraphy?projId={RALVANOControl.ProjectCur.Id}&userId={RALVANOControl.ManageInfo.Person_Id}&secret={RALVANOConst.ProjectSecret}";
                CEFSharpWpf.WinBrowser win = CEFSharpWpf.WinBrowser.Instance;
                win.Show(url, "楼层平面图管理");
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

        /// <summary>
        /// 设置可用性
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
    #endregion
}
