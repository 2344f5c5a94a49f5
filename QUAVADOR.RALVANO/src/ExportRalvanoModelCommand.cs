/*
 * Asks whether to export the whole project and branches on the answer. Yes builds a context for
 * each floor that has a file and passes the list to the project-wide update. No runs the export on
 * the active document and uploads the info under its file name. Any other answer does nothing and
 * still returns Succeeded, and any exception is shown and returns Failed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.RevitExport;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Interaction;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.RALVANO.DataArrange;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 导出模型
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ExportRalvanoModelCommand : ExternalCommand, IExternalCommandAvailability
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                switch (MessageShowBase.Question2("是否是整个项目导出"))
                {
                    //整个项目导出，跳转到模型列表绑定楼层处理
                    case System.Windows.Forms.DialogResult.Yes:
                        // Only floors that have a file get a context.
                        var uploadFloors = DalUploadFloor.GetHasFileFloors();
                        var calcs = new List<CalcContext>();
                        foreach (var flr in uploadFloors)
                        {
                            calcs.Add(new CalcContext(flr.MFloor));
                        }
                        RALVANOModelInfoUpload.UpdateRalvanoInfo(calcs);
                        break;
                    //当前模型导出
                    case System.Windows.Forms.DialogResult.No:
                        RalvanoElementManager.ExecuteExport(ExternalDataWrapper.Current.Doc);
                        //上传模型信息
                        var fileName = ExternalDataWrapper.Current.Doc.PathName.GetFileName();
                        // The upload is keyed by the file name alone, taken from the document's
                        // path after the export above has run.
                        RALVANOModelInfoUpload.UploadRalvanoInfo(fileName);
                        break;
                }
            }
            catch (Exception ex)
            {
                ex.Show();
                return Result.Failed;
            }
            return Result.Succeeded;
        }
    }
}
