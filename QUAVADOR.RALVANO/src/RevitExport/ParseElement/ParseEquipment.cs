/*
 * Turns a family instance tagged as equipment into a RalvanoEquipment named after its family,
 * placed at its bounding box centre or along its curve. Instances failing IsRalvanoEquipment are
 * dropped here, and any exception skips the element without adding it.
 */
using System;
using Autodesk.Revit.DB;
using QUAVADOR.RALVANO.RevitExport;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.RevitExport.ParseElement
{
    /// <summary> 
    /// 解析机械设备
    /// </summary>
    [LoadParse]
    public class ParseEquipment : IParseRevitElement
    {
        public bool Match(RevitElementWrapper wrapper)
        {
            return wrapper.Category == RalvanoElementCategory.Equipment;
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

                var inst = wrapper.RefElement as FamilyInstance;

                //获取族类型
                var fmly = inst.GetFamily();
                var fmlyName = fmly.Name;
                // Family instances that fail IsRalvanoEquipment are not exported.
                if (!inst.IsRalvanoEquipment())
                {
                    return;
                }

                //解析
                var ralvanoModel = new RalvanoEquipment();

                ralvanoModel.Id = inst.Id.ToString();
                // Name is the family name, not the instance or type name.
                ralvanoModel.Name = fmlyName;

                //xyz集合
                var xyz = inst.GetLocationPoint();
                // A location point only selects this branch; the stored point is the bounding box
                // centre, not the location point itself.
                if (xyz != null)
                {
                    //取包围盒中心
                    xyz = inst.GetBoxCenter();
                    ralvanoModel.Points.Add(xyz.FromApi());
                }
                else
                {
                    //直接转线
                    var curve = inst.GetCurve();
                    // Without a location point, the curve's start and end become two points; with
                    // neither, the equipment is still added with no points.
                    if (curve != null)
                    {
                        ralvanoModel.Points.Add(curve.StartPoint().FromApi());
                        ralvanoModel.Points.Add(curve.EndPoint().FromApi());
                    }
                }

                db.AddEquipment(ralvanoModel);
            }
            catch (Exception)
            {
            }
        }
    }
}
