/*
 * Adds records for spaces that exist in the current floor's Revit model but are missing from the
 * floor's downloaded space list. After the user confirms, the floor's data is downloaded into a
 * CalcContext and its document is opened. Each qualifying space is then matched to
 * CalcContext.MSpaces by its cloud BIM id. Each unmatched space is built from the model, marked as
 * an add and saved. Two message boxes then report how many spaces were unmatched and which element
 * ids failed to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using Document = Autodesk.Revit.DB.Document;
using MessageBox = System.Windows.Forms.MessageBox;

namespace QUAVADOR.RALVANO
{
    [Transaction(TransactionMode.Manual),
     Regeneration(RegenerationOption.Manual)]
    public class AddSiSpaceCommand : ExternalCommand
    {
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            List<string> errId = new List<string>();

            List<string> changIdList = new List<string>();
            try
            {
                if (MessageShow.Question("确认增加缺失元空间信息"))
                {
                    var mfloor = DocExtend.GetCurMFloor(ExternalDataWrapper.Current.Doc);
                    if (mfloor != null)
                    {
                        CalcContext calcContext = DalCommon.DownLoadFloorDataByBIMFloorInfo(mfloor);
                        calcContext.OpenDocument();
                        Document doc = calcContext.RevitDoc;
                        List<Space> spaces = doc.GetSpaces();
                        var siSpaces = calcContext.MSpaces;
                        foreach (Space space in spaces)
                        {
                            // IsSpace(true) filters spaces out before matching; skipped spaces are
                            // neither counted nor added.
                            if (!space.IsSpace(true))
                                continue;

                            var spaceid = space.GetCloudBIMId();
                            // Matching is by BimID alone, so a space whose id is already in
                            // MSpaces is left untouched even if its other data differs.
                            var si = siSpaces.FirstOrDefault(t => t.BimID == spaceid);
                            if (si == null)
                            {
                                // Counted before the save, so the total shown later also includes
                                // spaces whose AddObject returned false.
                                changIdList.Add(space.Id.ToString());
                                si = DalSpace.GetSpace(space);
                                si.Operator = DocumentChangedOperator.Add;
                                if (!si.AddObject())
                                {
                                    errId.Add(space.Id.ToString());
                                }
                            }
                        }
                    }

                    // Reached even when no current floor is found, in which case the total is 0
                    // and the error list is empty.
                    MessageBox.Show(@"总共修改：" + changIdList.Count);

                    MessageBox.Show(@"错误Ids：" + string.Join(";", errId));
                }
            }
            catch (Exception ex)
            {
                MessageShow.Show(ex);
                return Result.Cancelled;
            }

            return Result.Succeeded;
        }

        /// <see cref="IExternalCommandAvailability"/>
        public override bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
