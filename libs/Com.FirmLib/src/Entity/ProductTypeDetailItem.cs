using System.Collections.Generic;

namespace Com.FirmLib.Entity
{
    /// <summary>
    /// A product type (model) of a manufacturer, with its brand and product, for the equipment
    /// family FamilyCode.
    /// </summary>
    public class ProductTypeDetailItem
    {
        public string VenderId { get; set; }
        public string VenderName { get; set; }
        public string BrandId { get; set; }
        public string BrandName { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductTypeId { get; set; }
        public string ProductTypeName { get; set; }
        public string FamilyCode { get; set; }
        public List<ParameterItem> Parameters { get; set; } = new List<ParameterItem>();
    }
}
