/*
 * Pulls names from the platform into the Revit models of floors the current user has locked. While
 * a waiting view is displayed, every floor with a file is checked and a CalcContext is built for
 * each floor locked by self. The collected contexts are then passed in one call to
 * SyncPlatformToRevit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Interaction;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 同步数据名称
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SyncLocalNameCommand : ExternalCommand
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // 等待窗口
                var win = new WaitingView();
                win.Start();
                ObservableCollection<UploadFloor> files = DalUploadFloor.GetHasFileFloors();
                List<CalcContext> ccs = new List<CalcContext>();
                // For example, five floors with files of which two are locked by self give two
                // contexts; floors locked by others or unlocked are skipped.
                foreach (var file in files)
                {
                    //如果是自己锁定 加入同步列表
                    if (file.MFloor.FloorLock.LockState == Model.MFloorLockState.LockBySelf)
                    {
                        CalcContext cc = new CalcContext(file.MFloor);
                        ccs.Add(cc);
                    }
                }

                RALVANOModelInfoManager.SyncPlatformToRevit(ccs);
                // The waiting view is closed only after the sync call returns.
                win.Close();
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex);
                return Result.Failed;
            }
        }

        public override bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Returns true for every application state and selection.
            return true;
        }
    }
}
