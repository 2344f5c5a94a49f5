/*
 * Turns a space separation line into a RalvanoVirtualWall holding the points of its curve and adds
 * it to the db. Elements that are not model curves, or whose parsing throws, are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.RevitExport.ParseElement
{
    /// <summary>
    /// 解析虚拟壁
    /// </summary>
    [LoadParse]
    public class ParseVirtualWall : IParseRevitElement
    {
        public bool Match(RevitElementWrapper wrapper)
        {
            return wrapper.Category == RalvanoElementCategory.VirtualWall;
        }

        public void Parse(RevitElementWrapper wrapper, ExportDb db)
        {
            try
            {
                //图元实例化
                if (!(wrapper.RefElement is ModelCurve))
                {
                    return;
                }

                // The collector gathered CurveElement instances, so only those that are ModelCurve
                // get past the check above.
                var modelCurve = wrapper.RefElement as ModelCurve;

                var ralvanoModel = new RalvanoVirtualWall();

                //Id
                ralvanoModel.Id = modelCurve.Id.ToString();

                //点集合
                var curve = modelCurve.GetCurve();
                // Points keep the order GetPoints yields them in, each converted by FromApi.
                var points = curve.GetPoints().Select(xyz => xyz.FromApi());
                ralvanoModel.Points.AddRange(points);

                db.AddVirtualWall(ralvanoModel);
            }
            catch (Exception)
            {
            }
        }
    }
}
