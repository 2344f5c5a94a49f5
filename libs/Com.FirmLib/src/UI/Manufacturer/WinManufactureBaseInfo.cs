/*
 * Builds the manufacturer page with one product-type tab, whose rows are ProductRow wrappers over
 * the items ManufacturerBll returns.
 */
using System.Linq;
using Com.FirmLib.Bll;
using WelraTec.DataFramework;

namespace Com.FirmLib.UI.Manufacturer
{
    /// <summary>
    /// The manufacturers and their product types.
    /// </summary>
    public class WinManufactureBaseInfo : VenderPage
    {
        public WinManufactureBaseInfo() : base(BllFactory<ManufacturerBll>.Instance, "ManufactureId")
        {
            var bll = BllFactory<ManufacturerBll>.Instance;
            AddTab("产品型号", "WinProductType", v => bll.GetVenderProducts(v.VenderId).Select(p => new ProductRow(p)), (v, row) =>
            {
                // Each wrapped item is stamped with the selected manufacturer's id and name before
                // saving, so a newly added row belongs to that manufacturer.
                row.Item.VenderId = v.VenderId;
                row.Item.VenderName = v.VenderName;
                bll.SaveProduct(row.Item);
            }, out _, ("BrandName", "品牌"), ("ProductName", "产品"), ("ProductTypeName", "型号"),
                ("FamilyCode", "设备族编码"), ("MaintainPeriod", "保养周期"), ("ServiceLife", "使用年限"));
        }
    }
}
