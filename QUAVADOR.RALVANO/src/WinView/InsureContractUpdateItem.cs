/*
 * Concrete update items for insurance contracts, manufacturers, maintainers, insurers, supply
 * contracts and suppliers. Each one reads its fields from a server JSON object in PraseJsonObject.
 * All but SupplyUpdateItem write back through BaseUpdateItem.CreateJsonObject, using their UseJson
 * marks and RelationMap names. Properties without UseJson, such as names, web sites and phones,
 * are not sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.FirmLib;
using WelraTec.DataFramework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;

namespace QUAVADOR.RALVANO.WinView
{
    public class InsureContractUpdateItem : BaseUpdateItem
    {
        private string m_FileKey;
        [UseJson]
        public string FileKey {
            get => m_FileKey;
            // Setting the key also refreshes FileName from the file service; a null or empty key
            // leaves FileName as it was.
            set
            {
                m_FileKey= value;
                ParseFileKey( value);
            }
        }
        [UseJson]
        public string ContractNo { get; set; } = "";

        /// <summary>
        /// Not marked UseJson, so it is never sent; its value is derived from FileKey.
        /// </summary>
        public string FileName { get; set; } = "";
        private void ParseFileKey(string fileKey)
        {
            if (string.IsNullOrEmpty(fileKey)) return;
            FileName = BllFactory<Com.FirmLib.Bll.FileBll>.Instance.GetSuffix(fileKey);
        }

        protected override void InitRelationMap()
        {
            RelationMap.Add("ContractNo", "InsuranceNum");
            RelationMap.Add("FileKey", "InsuranceFile");
        }

        /// <summary>
        /// FileKey is assigned through its setter, so FileName is refreshed during parsing.
        /// </summary>
        public override void PraseJsonObject(JObject jobject)
        {
            ContractNo = jobject.GetValueEx("InsuranceNum");
            FileKey = jobject.GetValueEx("InsuranceFile");
        }
        public override JObject CreateJsonObject()
        {
            return base.CreateJsonObject();
        }
    }
    /// <summary>
    /// Only VenderId and ProductTypeId are sent, as DPManufacturerID and DPSpecificationID; the
    /// other fields are for display.
    /// </summary>
    public class ManufacturerUpdateItem : BaseUpdateItem
    {
        [UseJson]
        public string VenderId { get; set; } = "";

        public string VenderName { get; set; } = "";

        public string BrandId { get; set; } = "";

        public string BrandName { get; set; } = "";

        public string ProductId { get; set; } = "";

        public string ProductName { get; set; } = "";

        [UseJson]
        public string ProductTypeId { get; set; } = "";

        public string ProductTypeName { get; set; } = "";


        protected override void InitRelationMap()
        {
            RelationMap.Add("VenderId", "DPManufacturerID");
            RelationMap.Add("ProductTypeId", "DPSpecificationID");
        }
        /// <summary>
        /// BrandId, ProductId and ProductName are not filled from the reply.
        /// </summary>
        public override void PraseJsonObject(JObject jobject)
        {
            VenderId = jobject.GetValueEx("DPManufacturerID");
            ProductTypeId = jobject.GetValueEx("DPSpecificationID");
            VenderName = jobject.GetValueEx("Manufacturer");
            BrandName = jobject.GetValueEx("Brand");
            ProductTypeName= jobject.GetValueEx("Specification");
        }
        /// <summary>
        /// 创建基本数据
        /// </summary>
        /// <returns></returns>
        public static JObject CreateParameterInfos(List<Com.FirmLib.Entity.ParameterItem> items,string familyCode)
        {
            JObject jObj = new JObject();

            return jObj;

        }
    }
    /// <summary>
    /// Shared shape of the maintainer and insurer items. Only VenderId is sent, and it carries
    /// VenderUpdateTime as its time. This class adds no RelationMap entry, so its subclasses supply
    /// the JSON name.
    /// </summary>
    public class MIUpdateItem : BaseUpdateItem
    {
        [UseJson]
        public string VenderId { get; set; } = "";

        public string VenderName { get; set; } = "";

        public string WebSite { get; set; } = "";

        public string Contactor { get; set; } = "";

        public string Phone { get; set; } = "";

        public string VenderUpdateTime { get; set; }
        /// <summary>
        /// Returns VenderUpdateTime for VenderId and the base result, null, for any other property.
        /// </summary>
        public override string GetValueTime(string propertyName)
        {
            if (propertyName == "VenderId") return VenderUpdateTime;
            return base.GetValueTime(propertyName);
        }
    }

    public class MaintainerUpdateItem : MIUpdateItem
    {
        /// <summary>
        /// VenderId is sent as DPMaintainerID.
        /// </summary>
        protected override void InitRelationMap()
        {
            RelationMap.Add("VenderId", "DPMaintainerID");
        }

        public override void PraseJsonObject(JObject jobject)
        {
            VenderId = jobject.GetValueEx("DPMaintainerID");
            VenderName = jobject.GetValueEx("Maintainer");
            WebSite = jobject.GetValueEx("MaintainerWeb");
            Contactor = jobject.GetValueEx("MaintainerContactor");
            Phone = jobject.GetValueEx("MaintainerPhone");
        }
    }

    public class InsurerUpdateItem : MIUpdateItem
    {
        /// <summary>
        /// VenderId is sent as DPInsurerID.
        /// </summary>
        protected override void InitRelationMap()
        {
            RelationMap.Add("VenderId", "DPInsurerID");
        }

        public override void PraseJsonObject(JObject jobject)
        {
            VenderId = jobject.GetValueEx("DPInsurerID");
            VenderName = jobject.GetValueEx("Insurer");
            WebSite = jobject.GetValueEx("InsurerWeb");
            Contactor = jobject.GetValueEx("InsurerContactor");
            Phone = jobject.GetValueEx("InsurerPhone");
        }
    }

    /// <summary>
    /// Both fields are sent, and PurchasePrice keeps its own name as the JSON key.
    /// </summary>
    public class SupplyContractUpdateItem : BaseUpdateItem
    {
        [UseJson]
        public string ContractNo { get; set; } = "";
        
        /// <summary>
        /// 供应商采购价格
        /// </summary>
        [UseJson]
        public string PurchasePrice { get; set; } = "";

        protected override void InitRelationMap()
        {
            RelationMap.Add("ContractNo", "SupplierContractID");
            RelationMap.Add("PurchasePrice", "PurchasePrice");
        }

        public override void PraseJsonObject(JObject jobject)
        {
            ContractNo = jobject.GetValueEx("SupplierContractID");
            PurchasePrice = jobject.GetValueEx("PurchasePrice");
        }
        public override JObject CreateJsonObject()
        {
            return base.CreateJsonObject();
        }
    }

    /// <summary>
    /// Uses JsonProperty names instead of UseJson and RelationMap, so only VenderId is sent, as
    /// DPSupplierID.
    /// </summary>
    public class SupplyUpdateItem : BaseUpdateItem
    {
        [JsonProperty("DPSupplierID")]
        public string VenderId { get; set; } = "";

        public string VenderName { get; set; } = "";

        public string WebSite { get; set; } = "";

        public string Contactor { get; set; } = "";

        public string Phone { get; set; } = "";

        public override void PraseJsonObject(JObject jobject)
        {
            VenderId =jobject.GetValueEx("DPSupplierID");
            VenderName = jobject.GetValueEx("Supplier");
            WebSite = jobject.GetValueEx("SupplierWeb");
            Contactor = jobject.GetValueEx("SupplierContactor");
            Phone = jobject.GetValueEx("SupplierPhone");
        }

        /// <summary>
        /// Builds the object on its own: each property with JsonPropertyAttribute becomes a key
        /// named by that attribute, and its value (an empty string when null) is passed to
        /// GetPropertyJArray without a time. IgnoreProperties and GetValueTime are not consulted.
        /// </summary>
        public override JObject CreateJsonObject()
        {
            JObject jobject = new JObject();
            Type type = GetType();
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                object[] customs = property.GetCustomAttributes(typeof(JsonPropertyAttribute), false);
                if (customs.Any())
                {
                    string jsonName = (customs[0] as JsonPropertyAttribute).PropertyName;
                    string propertyValue = property.GetValue(this)?.ToString() ?? string.Empty;
                    JArray propertyJArray = CommonTool.GetPropertyJArray( propertyValue);
                    jobject.Add(jsonName, propertyJArray);
                }
            }
            return jobject;
        }
    }
}
