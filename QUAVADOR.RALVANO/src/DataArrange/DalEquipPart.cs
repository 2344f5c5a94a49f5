/*
 * Converts Revit equipment-part elements into MEquipmentPart objects, and GetEquipPartQueryId also
 * fills in their cloud info through EquipmentPartConvert. Conversion uses the same family-code
 * check as DalEquip and also attaches the parent equipment, which is converted with
 * DalEquip.GetEquipment.
 */
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.Models;
using QUAVADOR.RevitUtils.Extends;
using System.Windows;
using System.Windows.Controls;

namespace QUAVADOR.RALVANO.DataArrange
{
    public class DalEquipPart
    {
        /// <summary>
        /// 种id查询
        /// </summary>
        public static MEquipmentPart GetEquipPartQueryId(Element elem)
        {
            var eqpart = GetEquipPart(elem);
            if (eqpart == null) return null;
            EquipmentPartConvert.QueryEquipPartInfo(eqpart);
            return eqpart;
        }

        /// <summary>
        /// 判断是否是设备构件，并转换为武器设备构件
        /// </summary>
        public static MEquipmentPart GetEquipPart(Element elem)
        {
            // Returns null when the element is not an equipment part or its family code has no
            // family model.
            if (!elem.IsEquipmentPart()) return null;

            var equipClassCode = elem.GetFamilyCode();
            var familyModel = CommonTool.GetEquipFamily(equipClassCode);
            if (familyModel == null) return null;
            var fileOwnner = elem.Document.PathName.GetFileName();//文件所有者
            var bimid = elem.GetCloudBIMId();
            var eqpart = new MEquipmentPart(fileOwnner, bimid);
            eqpart.EquipClassCode = equipClassCode;
            eqpart.Family = familyModel;
            eqpart.PreviewImage = elem.GetFamilyImage();
            // The parent is null when the part has no parent element or when that parent fails the
            // equipment conversion.
            eqpart.MEquipment = GetPartParentElement(elem);
            eqpart.ReadRevitParamter(elem, false);
            return eqpart;
        }

        /// <summary>
        /// 将revit 族 转换为设备构件 的父元素设备构件
        /// </summary>
        public static MEquipment GetPartParentElement(Element element)
        {
            var parentElem = element.GetEquipPartParent();
            if (parentElem == null) return null;
            var eque = DalEquip.GetEquipment(parentElem);
            return eque;
        }
    }
}
