namespace Com.FirmLib.Entity
{
    /// <summary>
    /// An insurance policy of an insurer in a project; ContranctFileKey is the policy file's key
    /// in the file service.
    /// </summary>
    public class InsuerPolicyItem
    {
        public string ProjectId { get; set; }
        public string VenderId { get; set; }
        public string ContranctId { get; set; }
        public string ContranctFileKey { get; set; }
    }
}
