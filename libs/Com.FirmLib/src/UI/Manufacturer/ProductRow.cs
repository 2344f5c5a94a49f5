/*
 * Wraps a ProductTypeDetailItem so a grid can edit it column by column. The name properties pass
 * straight through to the item. MaintainPeriod and ServiceLife read or write the entry of
 * Parameters whose Code equals the property's own name. The wrapped item is what gets saved.
 */
using System.Linq;
using Com.FirmLib.Entity;

namespace Com.FirmLib.UI.Manufacturer
{
    /// <summary>
    /// A product type as a grid row: MaintainPeriod and ServiceLife are its parameters of those
    /// codes.
    /// </summary>
    public class ProductRow
    {
        /// <summary>
        /// The grid needs this parameterless constructor to add a new row; the row starts with an
        /// empty item and no parameters.
        /// </summary>
        public ProductRow() : this(new ProductTypeDetailItem())
        {
        }

        public ProductRow(ProductTypeDetailItem item)
        {
            Item = item;
        }

        internal ProductTypeDetailItem Item { get; }

        public string BrandName { get => Item.BrandName; set => Item.BrandName = value; }

        public string ProductName { get => Item.ProductName; set => Item.ProductName = value; }

        public string ProductTypeName { get => Item.ProductTypeName; set => Item.ProductTypeName = value; }

        public string FamilyCode { get => Item.FamilyCode; set => Item.FamilyCode = value; }

        public string MaintainPeriod { get => Get(nameof(MaintainPeriod)); set => Set(nameof(MaintainPeriod), value); }

        public string ServiceLife { get => Get(nameof(ServiceLife)); set => Set(nameof(ServiceLife), value); }

        private string Get(string code)
        {
            // Returns null when no parameter has that code; with duplicate codes, the first one
            // wins.
            return Item.Parameters.FirstOrDefault(p => p.Code == code)?.Value;
        }

        private void Set(string code, string value)
        {
            // The entry is created on the first write, so a new row gains at most two parameters.
            // Writing null keeps the entry with a null value.
            var parameter = Item.Parameters.FirstOrDefault(p => p.Code == code);
            if (parameter == null)
                Item.Parameters.Add(parameter = new ParameterItem { Code = code });
            parameter.Value = value;
        }
    }
}
