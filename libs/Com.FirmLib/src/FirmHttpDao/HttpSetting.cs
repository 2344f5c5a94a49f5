namespace FirmHttpDao
{
    /// <summary>
    /// Where the vendor library's requests go: Host for the vendor routes, FileHost with SystemId
    /// and Secret for the file service. Both hosts end with "/".
    /// </summary>
    public class HttpSetting
    {
        public string Host { get; set; }
        public string FileHost { get; set; }
        public string SystemId { get; set; }
        public string Secret { get; set; }
    }
}
