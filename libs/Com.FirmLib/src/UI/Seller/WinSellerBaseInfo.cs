/*
 * Builds the seller page from a contacts tab and a supply-contract tab, both read and stored
 * through SellerBll.
 */
using Com.FirmLib.Bll;
using Com.FirmLib.Entity;
using WelraTec.DataFramework;

namespace Com.FirmLib.UI.Seller
{
    /// <summary>
    /// The sellers, their contacts in projects and their supply contracts.
    /// </summary>
    public class WinSellerBaseInfo : VenderPage
    {
        public WinSellerBaseInfo() : base(BllFactory<SellerBll>.Instance, "SellerId")
        {
            var bll = BllFactory<SellerBll>.Instance;
            AddLinkerTab("WinSellerInfo");
            AddTab<SupplyContractItem>("供应合同", "WinSellerProjectContract", v => bll.GetContractItems(v.VenderId), (v, row) =>
            {
                // Every row, whether new or loaded, gets the selected seller's id before
                // SaveContract.
                row.VenderId = v.VenderId;
                bll.SaveContract(row);
            }, out _, ("ProjectId", "项目"), ("ContractId", "合同编号"));
        }
    }
}
