// Stands in for Autodesk Revit: the application, which opens model files and raises the document events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        private readonly List<Document> m_Documents = new List<Document>();

        /// <summary>The document shown in the (absent) main window; set by UIApplication.OpenAndActivateDocument.</summary>
        internal Document ActiveDocument;

        public string VersionName => "Autodesk Revit 2021";

        /// <summary>The add-in whose code is running; the host sets it from the add-in manifest.</summary>
        public AddInId ActiveAddInId { get; set; } = new AddInId(Guid.Empty);

        /// <summary>The open documents, as a set taken now.</summary>
        public DocumentSet Documents => new DocumentSet(m_Documents);

        /// <summary>Reads the model file into a new document, or returns the document already open from that path.</summary>
        public Document OpenDocumentFile(string modelPath)
        {
            var full = Path.GetFullPath(modelPath);
            var document = m_Documents.FirstOrDefault(d => string.Equals(Path.GetFullPath(d.PathName), full, StringComparison.OrdinalIgnoreCase));
            if (document != null) return document;
            document = Document.Open(this, modelPath);
            m_Documents.Add(document);
            return document;
        }

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentSavedEventArgs> DocumentSaved;

        internal void OnDocumentChanged(Document document, Document.Changes changes) =>
            DocumentChanged?.Invoke(this, new DocumentChangedEventArgs(document, changes));

        internal void OnDocumentSaved(Document document) => DocumentSaved?.Invoke(this, new DocumentSavedEventArgs(document));

        internal void Remove(Document document)
        {
            m_Documents.Remove(document);
        }
    }

    /// <summary>The application as an add-in sees it at start-up: its document events.</summary>
    public class ControlledApplication
    {
        private readonly Application m_Application;

        internal ControlledApplication(Application application) { m_Application = application; }

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged
        {
            add => m_Application.DocumentChanged += value;
            remove => m_Application.DocumentChanged -= value;
        }

        public event EventHandler<DocumentSavedEventArgs> DocumentSaved
        {
            add => m_Application.DocumentSaved += value;
            remove => m_Application.DocumentSaved -= value;
        }
    }
}
