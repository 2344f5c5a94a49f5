/*
 * Revit external commands for the system list page and for model files. SystemListCommand opens
 * its page in the shared WinBrowser window like the other list commands. OpenModeFileCommand and
 * EditModeFileCommand show WPF windows for opening and managing model files, the latter only when
 * DalUploadFloor reports every floor closed. LockFloorCommand passes the active document's file
 * name and true to DalLock.LockFloor. Each command catches exceptions, shows them with MessageShow
 * and returns Result.Failed.
 */
using System;
using System.Diagnostics;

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
    public class SystemListCommand : ExternalCommand
    {
        #region 执行命令
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // The query carries projId, the shared secret constant and userId, in the same
                // order as the asset and equipment list URLs.
                var url = $"{RALVANOConst.Html5ScanLocalHost}systemList?projId={RALVANOControl.ProjectCur.Id}&secret={RALVANOConst.ProjectSecret}&userId={RALVANOControl.ManageInfo.Person_Id}";
                CEFSharpWpf.WinBrowser win = CEFSharpWpf.WinBrowser.Instance;
                win.Show(url, "系统清单");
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


    // ------------------------------------------------------------
    // 打开模型
    // ------------------------------------------------------------
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class OpenModeFileCommand : ExternalCommand, IExternalCommandAvailability
    {
        #region 执行命令
        /// <summary>
        /// 执行指令
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // ShowWindow is a method of WinOpenFile, not WPF's Show or ShowDialog, so whether
                // Execute waits for the window depends on that method.
                var win = new WinOpenFile();
                win.ShowWindow();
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
        #endregion 执行命令
    }


    #region 模型文件管理

    // ------------------------------------------------------------
    // Command：模型管理
    // ------------------------------------------------------------
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class EditModeFileCommand : ExternalCommand, IExternalCommandAvailability
    {
        #region 执行命令
        /// <summary>
        /// 执行指令
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Start and end are logged at debug level; the end line is skipped when an
                // exception is thrown.
                DotNetUtils.Logger.Log4Net.Debug("开始命令：模型文件管理");

                //检查
                if (DataArrange.DalUploadFloor.IsAllFloorClosed())
                {
                    // Reached only when IsAllFloorClosed returns true. Otherwise the command shows
                    // nothing and still returns Result.Succeeded.
                    Login.WinModeFileManage win = new Login.WinModeFileManage();
                    // ShowDialog blocks until the window closes, so the end log line is written
                    // only after the user is done with it.
                    win.ShowDialog();
                }

                DotNetUtils.Logger.Log4Net.Debug("结束命令：模型文件管理");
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
        #endregion 执行命令
    }
    #endregion 模型文件管理


    // ------------------------------------------------------------
    // Command：锁定
    // ------------------------------------------------------------
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class LockFloorCommand : ExternalCommand
    {
        #region 执行命令
        /// <summary>
        /// 执行指令
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // With no current document, the command returns Result.Failed without showing any
                // message.
                var doc = ExternalDataWrapper.Current.Doc;
                if (doc == null)
                    return Result.Failed;

                // The name passed to LockFloor is derived from the document's saved path through
                // FilePathExt.GetFileName.
                var mode_name = DotNetUtils.Extend.FilePathExt.GetFileName(doc.PathName);

                DataArrange.DalLock.LockFloor(mode_name, true);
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
            // Returns false, unlike every other IsCommandAvailable in these files.
            return false;
        }
        #endregion 执行命令
    }
}
