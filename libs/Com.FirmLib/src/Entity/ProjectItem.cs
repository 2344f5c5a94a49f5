namespace Com.FirmLib.Entity
{
    /// <summary>
    /// A project known to the vendor library.
    /// </summary>
    public class ProjectItem
    {
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
    }
}
