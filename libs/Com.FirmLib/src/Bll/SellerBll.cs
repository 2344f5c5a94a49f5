/*
 * Seller vendors, plus their supply contracts, which are listed by VenderId and saved on the
 * venders-dp/contract route.
 */
using System.Collections.Generic;
using Com.FirmLib.Entity;

namespace Com.FirmLib.Bll
{
    public class SellerBll : VenderBll
    {
        private SellerBll() : base("seller")
        {
        }

        public List<SupplyContractItem> GetContractItems(string venderId)
        {
            return Dao.Query<SupplyContractItem>("venders-dp/contract", "VenderId", venderId);
        }

        public void SaveContract(SupplyContractItem item)
        {
            Dao.Save("venders-dp/contract", item);
        }
    }
}
