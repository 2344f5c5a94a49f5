/*
 * Deletes the Revit spaces that the IsDeleteSpace extension flags and returns how many it found.
 * This runs for the current floor or for every floor with a file. Operate loads the floor's cloud
 * data into a context, opens the floor's document and deletes all flagged spaces in one
 * transaction. It closes the document in finally.
 */
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.Upload;
using QUAVADOR.RevitUtils.Extends;
using System;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.RALVANO.Calc;

namespace QUAVADOR.RALVANO.ToolsData
{
    //删除无必要的空间
    public class DelZeroSpace
    {
        /// <summary>
        /// The result is the sum of the counts that Operate returns for each floor with a file.
        /// </summary>
        public static int OperateAll()
        {
            int operatedCount = 0;
            var floors = DalUploadFloor.GetHasFileFloors();
            foreach (UploadFloor floor in floors)
            {
                operatedCount += Operate(floor.MFloor);
            }
            return operatedCount;
        }

        /// <summary>
        /// 操作当前楼层
        /// </summary>
        public static int OperateCurFloor()
        {
            int operatedCount = 0;
            // Returns 0 when the active document maps to no floor.
            var floor = ExternalDataWrapper.Current.Doc.GetCurMFloor();
            if (floor != null)
                operatedCount = Operate(floor);
            return operatedCount;
        }

        static int Operate(MFloor floor)
        {
            int operatedCount = 0;
            var context = DalCommon.DownLoadCouldData(floor);
            context.OpenDocument();
      
            try
            {
                var doc = context.RevitDoc;
                // All of the floor's deletions share one transaction. If anything inside it
                // throws, the whole transaction is rolled back and the exception is swallowed.
                using (var trans = new Autodesk.Revit.DB.Transaction(doc, "删除"))
                {
                    trans.Start();
                    try
                    {
                        var list = doc.GetSpaces().Where(t =>t.IsDeleteSpace()).ToList();
                        operatedCount = list.Count;
                        doc.Delete(list.Select(t => t.Id).ToList());
                        trans.Commit();
                    }
                    catch (System.Exception)
                    {
                        trans.RollBack();
                    }
                }
            }
            catch (Exception e)
            {
                e.Show();
            }
            finally
            {
                // Closing happens in finally, whether the deletion committed, rolled back or
                // threw.
                DocExtend.CloseDoc(context.RevitDoc);
            }
            return operatedCount;
        }
    }
}
