/*
 * Turns a Revit space into a RalvanoSpace with its name, ids, location and one point path per
 * boundary loop, and adds it to the db. Spaces failing IsSpace(true) or having no boundary loops
 * are skipped, as is any space whose parsing throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.RevitExport.ParseElement
{
    /// <summary>
    /// 解析空间
    /// </summary>
    [LoadParse]
    public class ParseSpace : IParseRevitElement
    {
        public bool Match(RevitElementWrapper wrapper)
        {
            return wrapper.Category == RalvanoElementCategory.Space;
        }

        public void Parse(RevitElementWrapper wrapper, ExportDb db)
        {
            try
            {
                //图元实例化
                if (!(wrapper.RefElement is Space))
                {
                    return;
                }

                var space=wrapper.RefElement as Space;


                //忽略非实例空间
                if (!space.IsSpace(true))
                {
                    return;
                }


                //获取边缘点
                List<List<XYZ>> borders = space.GetBoundaryVertexes();
                // An empty boundary list returns before a model is built, so no space without
                // paths reaches the db.
                if (!borders.Any()) return;
                    //解析
                var ralvanoModel = new RalvanoSpace();

                ralvanoModel.Name = space.Name;
                ralvanoModel.Id = space.Id.ToString();
                for (int i = 0; i < borders.Count; i++)
                {
                    var border = borders[i];
                    ralvanoModel.PointPaths.Add(border.Select(xyz => xyz.FromApi()).ToList());
                }

                // BimId holds the integer value of the element id as text, alongside the ElementId
                // string in Id.
                ralvanoModel.BimId = space.Id.IntegerValue.ToString();

                // Location is null when GetLocationPoint returns null; the space is still added.
                ralvanoModel.Location = space.GetLocationPoint()?.FromApi();

                db.AddSpace(ralvanoModel);
            }
            catch (Exception)
            {
            }
        }
    }
}
