/*
 * Maps data from the vendor library business layer into the app's models. Each method takes a
 * singleton from BllFactory, makes one call on StationVenderBll, or on ProjectBll for sync, and
 * copies the returned item fields into new model objects. Manufacturers are fetched by family
 * code; suppliers, maintenance dealers and insurers by project; supply and insurance contracts by
 * project and vendor.
 */
using Com.FirmLib.Bll;
using Com.FirmLib.Entity;
using WelraTec.DataFramework;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.WinView.ModeInfoMaintenance;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace QUAVADOR.RALVANO.DataArrange
{
    /// <summary>
    /// 厂商库接口数据交互
    /// </summary>
    public class DalManufacturerLibrary
    {
        /// <summary>
        /// 获取厂商信息（暂时用于新增厂商时的厂商选择）
        /// </summary>
        /// <returns></returns>
        public static List<MManufacturer> GetMManufacturers(string familyCode)
        {
            var lst = new List<MManufacturer>();
            // One MManufacturer is built per product item, so a vendor offering several products
            // appears several times with the same Id.
            List<ProductTypeDetailItem> models = BllFactory<StationVenderBll>.Instance.GetProductItems(familyCode);
            foreach (ProductTypeDetailItem item in models)
            {
                var model = new MManufacturer();
                // Id and VenderId both take the vendor Id.
                model.Id = item.VenderId;
                model.VenderId = item.VenderId;
                model.Name = item.VenderName;
                model.Brand = item.BrandName;
                model.BrandId = item.BrandId;
                model.ProductId = item.ProductId;
                model.ProductTypeId = item.ProductTypeId;
                model.ModeNumber = item.ProductTypeName;
                // Parameters is copied into a new list, so adding or removing entries on the model
                // does not change item.Parameters, though the ParameterItem objects are shared.
                model.Parameters = new List<ParameterItem>(item.Parameters);
                // MaintainPeriod and ServiceLife come from the parameter whose Code matches and
                // stay null when none does; e.g. parameters holding only ServiceLife = 10 give
                // MaintainPeriod null and ServiceLife 10.
                model.MaintainPeriod = item.Parameters.FirstOrDefault(c => c.Code == "MaintainPeriod")?.Value;
                model.ServiceLife = item.Parameters.FirstOrDefault(c => c.Code == "ServiceLife")?.Value;
                lst.Add(model);
            }
            return lst;
        }

        /// <summary>
        /// Builds one MSupply per seller linker item of the project, mapping the linker name and
        /// phone to Negotiator and PhoneNumber.
        /// </summary>
        public static List<MSupply> GetSupplies(string projectId)
        {
            var result = new List<MSupply>();
            List<VenderLinkItem> venderLinkerItems = BllFactory<StationVenderBll>.Instance.GetSellerLinkerItems(projectId);
            var contract = new ObservableCollection<MSupplyContract>();
            contract.Add(new MSupplyContract() { ContractNO = "11114244527", ProcurementPrice = "1780.1" });
            contract.Add(new MSupplyContract() { ContractNO = "712222244527", ProcurementPrice = "2780.1" });
            contract.Add(new MSupplyContract() { ContractNO = "22344244527", ProcurementPrice = "89230.1" });
            foreach (VenderLinkItem item in venderLinkerItems)
            {
                result.Add(new MSupply() { Id = item.VenderId, Name = item.VenderName, Negotiator = item.LinkerName, PhoneNumber = item.LinkerPhone, SupplyContractList = contract });
            }
            return result;
        }

        /// <summary>
        /// 获维修服务商信息
        /// </summary>
        /// <param name="projectId">项目Id</param>
        /// <returns></returns>
        public static List<MMaintenanceDealer> GetMaintenanceDealers(string projectId)
        {
            // Same field mapping as the supplier list, but from the maintainer linker items and
            // without contracts.
            List<VenderLinkItem> maintainerLinkItems = BllFactory<StationVenderBll>.Instance.GetMaintainerLinkerItems(projectId);
            var result = new List<MMaintenanceDealer>();
            foreach (VenderLinkItem item in maintainerLinkItems)
            {
                result.Add(new MMaintenanceDealer() { Id = item.VenderId, Name = item.VenderName, Negotiator = item.LinkerName, PhoneNumber = item.LinkerPhone });
            }
            return result;
        }

        /// <summary>
        /// 获取保险公司
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<MInsuer> GetInsuer(string projectId)
        {
            // Uses the insurer linker items with the same field mapping as the maintenance
            // dealers.
            List<VenderLinkItem> maintainerLinkItems = BllFactory<StationVenderBll>.Instance.GetInsuerLinkerItems(projectId);
            var result = new List<MInsuer>();
            foreach (VenderLinkItem item in maintainerLinkItems)
            {
                result.Add(new MInsuer() { Id = item.VenderId, Name = item.VenderName, Negotiator = item.LinkerName, PhoneNumber = item.LinkerPhone });
            }
            return result;
        }

        /// <summary>
        /// 供应合同编号
        /// </summary>
        /// <param name="venderId">供应商</param>
        /// <returns></returns>
        public static List<MSupplyContract> GetSupplyContracts(string projectId, string venderId)
        {
            List<SupplyContractItem> supplyContracts = BllFactory<StationVenderBll>.Instance.GetSupplyContractItems(projectId, venderId, RALVANOConst.ProjectSecret);
            var res = new List<MSupplyContract>();
            foreach (SupplyContractItem item in supplyContracts)
            {
                // Only the contract Id is mapped from the item, so ProcurementPrice is set to an
                // empty string.
                res.Add(new MSupplyContract() { ContractNO = item.ContractId, ProcurementPrice = "" });
            }
            return res;
        }

        /// <summary>
        /// 获取保险合同
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="venderId"></param>
        /// <returns></returns>
        public static List<MInsuerContract> GetInsuerContracts(string projectId, string venderId)
        {
            var res = new List<MInsuerContract>();
            List<InsuerPolicyItem> supplyContracts = BllFactory<StationVenderBll>.Instance.GetInsuerContractItems(projectId, venderId, RALVANOConst.ProjectSecret);
            foreach (InsuerPolicyItem item in supplyContracts)
            {
                var model = new MInsuerContract();
                model.ContractNO = item.ContranctId;
                model.FileKey = item.ContranctFileKey;
                // FileName comes from a separate FileBll call on the file key, so each contract
                // costs one extra business layer call.
                model.FileName = BllFactory<FileBll>.Instance.GetSuffix(model.FileKey);
                res.Add(model);
            }
            return res;
        }

        /// <summary>
        /// 厂商库项目同步
        /// </summary>
        /// <param name="projectId"></param>
        public static void ProjectSync(string projectId)
        {
            // Delegates the whole sync to ProjectBll; nothing is returned to the caller.
            BllFactory<ProjectBll>.Instance.ProjectSync(projectId);
        }
    }
}
