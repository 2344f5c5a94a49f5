/*
 * Turns a Revit wall into a RalvanoWall holding the points of its location curve and adds it to
 * the db. A non-wall element, or any exception, skips it with nothing added.
 */
using System;
using Autodesk.Revit.DB;
using QUAVADOR.RALVANO.RevitExport;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.RevitExport.ParseElement
{
    /// <summary>
    /// 解析墙
    /// </summary>
    [LoadParse]
    public class ParseWall : IParseRevitElement
    {
        public bool Match(RevitElementWrapper wrapper)
        {
            return wrapper.Category == RalvanoElementCategory.Wall;
        }

        public void Parse(RevitElementWrapper wrapper,ExportDb db)
        {
            try
            {
                //图元实例化
                if (!(wrapper.RefElement is Wall))
                {
                    return;
                }

                var wall = wrapper.RefElement as Wall;

                var ralvanoModel = new RalvanoWall();

                //Id
                ralvanoModel.Id = wall.Id.ToString();
               

                //点集合
                var curve = wall.GetCurve();
                // Points keep the order GetPoints returns them in, each converted with FromApi.
                var points = curve.GetPoints();
                foreach (var point in points)
                {
                    ralvanoModel.Points.Add(point.FromApi());
                }

                // The wall is added only after every point converts, so a failure partway leaves
                // no half-built wall in the db.
                db.AddWall(ralvanoModel);
            }
            catch (Exception)
            {
            }
        }
    }
}
