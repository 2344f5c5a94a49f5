using Autodesk.Revit.DB;

namespace QUAVADOR.RevitUtils.Version
{
    /// <summary>
    /// The version number stored in a document.
    /// </summary>
    public static class DocumentVersionManager
    {
        /// <summary>
        /// Empty when none was stored.
        /// </summary>
        public static string GetVersion(Document doc)
        {
            return DocumentStorage.Get(doc, DocumentStorage.Version);
        }

        /// <summary>
        /// Needs an open transaction.
        /// </summary>
        public static void SetVersion(Document doc, string version)
        {
            DocumentStorage.Set(doc, DocumentStorage.Version, version);
        }
    }
}
