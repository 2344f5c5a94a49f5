using System.Collections.Generic;
using Com.FirmLib.Entity;

namespace Com.FirmLib.Bll
{
    /// <summary>
    /// What a project reads from the vendor library: the product types of an equipment family,
    /// the vendors taken into the project, and their contracts and policies there. The project goes
    /// as projectId, and with the project's secret for contracts and policies, as in the backend's
    /// other project calls.
    /// </summary>
    public class StationVenderBll
    {
        public List<ProductTypeDetailItem> GetProductItems(string familyCode)
        {
            return VenderBll.Dao.Query<ProductTypeDetailItem>("venders/product", "FamilyCode", familyCode);
        }

        public List<VenderLinkItem> GetSellerLinkerItems(string projectId)
        {
            return GetLinkerItems(projectId, "seller");
        }

        public List<VenderLinkItem> GetMaintainerLinkerItems(string projectId)
        {
            return GetLinkerItems(projectId, "maintainer");
        }

        public List<VenderLinkItem> GetInsuerLinkerItems(string projectId)
        {
            return GetLinkerItems(projectId, "insurer");
        }

        public List<SupplyContractItem> GetSupplyContractItems(string projectId, string venderId, string secret)
        {
            return VenderBll.Dao.Query<SupplyContractItem>("venders-dp/contract",
                "projectId", projectId, "VenderId", venderId, "secret", secret);
        }

        public List<InsuerPolicyItem> GetInsuerContractItems(string projectId, string venderId, string secret)
        {
            return VenderBll.Dao.Query<InsuerPolicyItem>("venders-dp/policy",
                "projectId", projectId, "VenderId", venderId, "secret", secret);
        }

        private static List<VenderLinkItem> GetLinkerItems(string projectId, string type)
        {
            return VenderBll.Dao.Query<VenderLinkItem>("venders-dp/linker", "projectId", projectId, "Type", type);
        }
    }
}
