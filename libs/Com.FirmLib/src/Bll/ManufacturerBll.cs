using System.Collections.Generic;
using System.Linq;
using Com.FirmLib.Entity;

namespace Com.FirmLib.Bll
{
    public class ManufacturerBll : VenderBll
    {
        private ManufacturerBll() : base("manufacturer")
        {
        }

        public List<ProductTypeDetailItem> GetVenderProducts(string venderId)
        {
            return Dao.Query<ProductTypeDetailItem>("venders/product", "VenderId", venderId);
        }

        /// <summary>
        /// Saves a product type of the manufacturer item.VenderId. Missing ids are filled: the
        /// brand and the product take the ids they already have under that manufacturer (matched
        /// by name), else new ones, and the product type a new one.
        /// </summary>
        public ProductTypeDetailItem SaveProduct(ProductTypeDetailItem item)
        {
            var known = GetVenderProducts(item.VenderId);
            if (string.IsNullOrEmpty(item.BrandId))
                item.BrandId = known.FirstOrDefault(p => p.BrandName == item.BrandName)?.BrandId ?? NewId();
            if (string.IsNullOrEmpty(item.ProductId))
                item.ProductId = known.FirstOrDefault(p => p.BrandId == item.BrandId && p.ProductName == item.ProductName)?.ProductId ?? NewId();
            if (string.IsNullOrEmpty(item.ProductTypeId))
                item.ProductTypeId = NewId();
            return Dao.Save("venders/product", item);
        }
    }
}
