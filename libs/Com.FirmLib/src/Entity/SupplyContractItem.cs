namespace Com.FirmLib.Entity
{
    /// <summary>
    /// A supply contract of a seller in a project.
    /// </summary>
    public class SupplyContractItem
    {
        public string ProjectId { get; set; }
        public string VenderId { get; set; }
        public string ContractId { get; set; }
    }
}
