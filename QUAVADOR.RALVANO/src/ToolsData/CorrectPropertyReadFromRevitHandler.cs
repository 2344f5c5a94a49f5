/*
 * Re-reads element parameters from the Revit model into a floor's cloud records and uploads them
 * again. This runs for the current floor or for every floor that has a file. Operate runs Check
 * and then RebuildCloudData. Check opens the floor's document through a CalcContext, downloads the
 * floor's cloud records and collects the ones it can match to model elements, and it closes the
 * document before returning. Any exception for a floor is shown to the user and ends work on that
 * floor only.
 */
using System;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.ToolsData
{
    public class CorrectPropertyReadFromRevitHandler
    {
        /// <summary>
        /// Floors are processed in order. Operate catches its own errors, so a failure on one floor
        /// does not stop the floors after it.
        /// </summary>
        public static void OperateAll()
        {
            var floors = DalUploadFloor.GetHasFileFloors();
            foreach (UploadFloor floor in floors)
            {
                Operate(floor.MFloor);
            }
        }

        /// <summary>
        /// 操作当前楼层
        /// </summary>
        public static void OperateCurFloor()
        {
            // Nothing happens when the active document maps to no floor.
            var floor = ExternalDataWrapper.Current.Doc.GetCurMFloor();
            if (floor != null)
                Operate(floor);
        }

        static void Operate(MFloor floor)
        {
            try
            {
                var context = Check(floor);
                RebuildCloudData(context);
            }
            catch (Exception ex)
            {
                ex.Show();
            }
        }

        /// <summary>
        /// Only records with a BIM id whose element still exists in the model are marked Update
        /// and added; the rest are left as stored in the cloud.
        /// </summary>
        static CalcContext Check(MFloor floor)
        {
            CalcContext context = new CalcContext(floor);
            context.OpenDocument();
            var doc = context.RevitDoc;

            try
            {
                var datas = DalCommon.DownLoadCouldData(floor.Id);

                foreach (var data in datas)
                {
                    var s = data.BimID;
                    // Records with no BIM id cannot be matched to an element and are skipped.
                    if (s.IsNullOrEmpty())
                        continue;
                    var id = s.GetBIMID();
                    var el = doc.GetElement(id);
                    if (el == null)//如果文档中已删除,依然是以数据库显示
                        continue;
                    // Marking the record Update and reading the element's current parameters (with
                    // false as the second argument) is what makes Upload send the model's values
                    // for it.
                    data.Operator = DocumentChangedOperator.Update;
                    data.ReadRevitParamter(el, false);
                    context.Add(data);
                }
            }
            catch (Exception)
            {

                throw;
            }
            finally
            {
                // The document is closed in finally, so it is closed even when the download or the
                // parameter reading throws. The rethrown exception then reaches Operate's handler,
                // and nothing is uploaded.
                doc.CloseDoc();
            }
            return context;
        }

        static void RebuildCloudData(CalcContext context)
        {
            context.Upload();
        }
    }
}
