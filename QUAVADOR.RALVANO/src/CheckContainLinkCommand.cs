/*
 * Opens the model of each floor that has a file, runs the export on it, and collects the file
 * names of the models that hold at least one Revit link instance. Each context is opened, checked
 * and closed in turn, so only one floor document is open at a time. The collected names are shown
 * in one message joined by semicolons, or a fixed notice is shown when no name was collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using QUAVADOR.RevitUtils.MEP;
using System.Windows;
using Autodesk.Revit.DB.Plumbing;
using QUAVADOR.RALVANO.RevitExport;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.WinView.Upload;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 检测是否有连接模型
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CheckContainLinkCommand : ExternalCommand, IExternalCommandAvailability
    {
        //检测是否有连接模型
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //获取当前项目的楼层信息
            var uploadFloors = DalUploadFloor.GetHasFileFloors();
            var calcs = new List<CalcContext>();
            foreach (var flr in uploadFloors)
            {
                calcs.Add(new CalcContext(flr.MFloor));
            }
            // Only the keys are read later. Every value stored is false, and a file name seen
            // twice stays a single key.
            var info = new Dictionary<string, bool>();
            foreach (var calc in calcs)
            {
                if (calc == null)
                    continue;
                try
                {
                    calc.OpenDocument();
                    var doc = calc.RevitDoc;
                    // The export runs before the link check, so an exception here also skips the
                    // check for this floor and leaves no record for it.
                    RalvanoElementManager.ExecuteExport(doc);
                    var fileName = doc.PathName.GetFileName();
                    var links = doc.FilterElements<RevitLinkInstance>();
                    if(links.Any())
                    {
                        info[fileName] = false;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // This runs whether or not the steps above threw, so each floor document is
                    // closed before the next one is opened.
                    calc.CloseDocument();
                }
            }
            if (info.Any())
            {
                MessageShow.Infomation(string.Join(";",info.Keys));
            }
            else
            {
                MessageShow.Infomation("任何楼层，均不含连接模型");
            }
            return Result.Succeeded;
        }

        public override bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
