using Autodesk.Revit.DB;

namespace QUAVADOR.RevitUtils.Log
{
    /// <summary>
    /// The key of a document's log file on the file service, stored in the document.
    /// </summary>
    public static class DocumentLogManager
    {
        /// <summary>
        /// Needs an open transaction.
        /// </summary>
        public static void SetLogFileKey(Document doc, string key)
        {
            DocumentStorage.Set(doc, DocumentStorage.LogFileKey, key);
        }
    }
}
