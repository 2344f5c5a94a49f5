/*
 * Lets the user connect a picked pipe to a picked element through their piping connectors. The
 * pipe is picked first, through a filter that admits only pipes. The second pick runs inside a
 * transaction with no filter. The first free piping connector of each element is then joined.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using QUAVADOR.RevitUtils;
using QUAVADOR.RevitUtils.Extends;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using QUAVADOR.RevitUtils.MEP;

namespace QUAVADOR.RALVANO
{
    /// <summary>
    /// 更新水管类型
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class UpdatePipeSystemCommand : ExternalCommand
    {
        public class PipeFilter : ISelectionFilter
        {
            /// <summary>
            /// Rejects every element that is not a Pipe. AllowReference accepts any reference, so
            /// all filtering rests on this method.
            /// </summary>
            public bool AllowElement(Element elem)
            {
                return elem is Pipe;
            }

            public bool AllowReference(Reference reference, XYZ position)
            {
                return true;
            }
        }
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var selecter = ExternalDataWrapper.Current.UiApp.PickElement("请选择水管", new PipeFilter(), ObjectType.Element);
                //选择水管为空，退出
                if (selecter == null)
                    return Result.Succeeded;
                using (var ts = new Transaction(ExternalDataWrapper.Current.Doc, "连接"))
                {
                    try
                    {
                        ts.Start();
                        //选择连接的设备
                        var equips = ExternalDataWrapper.Current.UiApp.PickElement("选择设备", null, ObjectType.Element);

                        // Takes the first unconnected piping connector. If either element has
                        // none, nothing is joined and the transaction is still committed with no
                        // change.
                        var pcs = selecter.GetConnectors(Domain.DomainPiping).FirstOrDefault(c => !c.IsConnected);
                        var ecs = equips.GetConnectors(Domain.DomainPiping).FirstOrDefault(c => !c.IsConnected);
                        if (pcs != null && ecs != null)
                        {
                            pcs.ConnectTo(ecs);
                        }
                        ts.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any error while picking or connecting is shown and the transaction is
                        // rolled back. The command still returns Succeeded because the exception
                        // is caught here.
                        ex.Show();
                        ts.RollBack();
                    }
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
