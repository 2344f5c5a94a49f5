namespace Com.FirmLib.Entity
{
    /// <summary>
    /// A manufacturer, seller, maintainer or insurer of the vendor library.
    /// </summary>
    public class VenderItem
    {
        public string VenderId { get; set; }
        public string VenderName { get; set; }
        public string Website { get; set; }
    }
}
