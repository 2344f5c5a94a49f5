/*
 * Turns a column family instance into a RalvanoColumn holding its location point and the outline
 * of its first face found along the Z axis, then stores it in the db. Because the add comes last,
 * any exception leaves the db unchanged for that element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using QUAVADOR.RALVANO.RevitExport;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.Extends.Graphic;

namespace QUAVADOR.RALVANO.RevitExport.ParseElement
{
    /// <summary>
    /// 解析柱子
    /// </summary>
    [LoadParse]
    public class ParseColumn : IParseRevitElement
    {
        public bool Match(RevitElementWrapper wrapper)
        {
            return wrapper.Category == RalvanoElementCategory.Column;
        }

        public void Parse(RevitElementWrapper wrapper, ExportDb db)
        {
            try
            {
                //图元实例化
                if (!(wrapper.RefElement is FamilyInstance))
                {
                    return;
                }

                var column = wrapper.RefElement as FamilyInstance;

                //解析
                var ralvanoModel = new RalvanoColumn();

                //Id
                ralvanoModel.Id = column.Id.ToString();

                //点集合
                var point = column.GetLocationPoint();
                // Points holds only the location point; the outline goes to Path.
                ralvanoModel.Points.Add(point.FromApi());

                //获取边缘点
                var points = new List<XYZ>();



                var plantModelFaces = column.GetOriginalFaces(XYZ.BasisZ);
                var firstFace = plantModelFaces.FirstOrDefault();
                // Only the first face is used; when no face is found, Path stays empty but the
                // column is still added.
                if (firstFace != null)
                {
                    var curves = firstFace.GetCurves();
                    for (int i = 0; i < curves.Count; i++)
                    {
                        var curve = curves[i];
                        var ps = curve.GetPoints();
                        // Each curve's last point is dropped before appending, so where one curve
                        // ends at the next one's start, that point appears only once in Path.
                        ps.RemoveAt(ps.Count - 1);
                        points.AddRange(ps);
                    }
                }

                ralvanoModel.Path.AddRange(points.Select(p => p.FromApi()));


                db.AddColumn(ralvanoModel);
            }
            catch (Exception)
            {
            }
        }
    }
}
