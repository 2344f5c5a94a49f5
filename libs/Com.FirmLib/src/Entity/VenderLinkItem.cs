namespace Com.FirmLib.Entity
{
    /// <summary>
    /// A vendor taken into a project, with its contact person there. Type is the vendor's kind
    /// (seller, maintainer or insurer).
    /// </summary>
    public class VenderLinkItem
    {
        public string ProjectId { get; set; }
        public string Type { get; set; }
        public string VenderId { get; set; }
        public string VenderName { get; set; }
        public string LinkerName { get; set; }
        public string LinkerPhone { get; set; }
    }
}
