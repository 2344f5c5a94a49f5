/*
 * Holds a supply contract (contract number and price) and an insurance contract (contract number
 * and policy file key and name); both display as their contract number.
 */
namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 供货合同
    /// </summary>
    public class MSupplyContract
    {
        public string ContractNO { get; set; }

        /// <summary>
        /// Kept as text, with no numeric conversion in this class.
        /// </summary>
        public string ProcurementPrice { get; set; }

        public override string ToString()
        {
            return ContractNO;
        }
    }

    /// <summary>
    /// 保险合同（保单）
    /// </summary>
    public class MInsuerContract
    {
        public string ContractNO { get; set; }

        /// <summary>
        /// File-service key of the policy file, which is shown by FileName.
        /// </summary>
        public string FileKey { get; set; }

        public string FileName { get; set; }

        public override string ToString()
        {
            return ContractNO;
        }
    }
}
