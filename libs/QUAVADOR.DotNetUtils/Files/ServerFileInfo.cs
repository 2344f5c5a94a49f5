namespace QUAVADOR.DotNetUtils.Files
{
    /// <summary>
    /// A file kept on a server: its name and its key there.
    /// </summary>
    public class ServerFileInfo
    {
        public string FileName { get; set; }
        public string FileKey { get; set; }
    }
}
