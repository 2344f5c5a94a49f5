// Stands in for Autodesk Revit: the user-interface side a host gives an add-in (commands, applications,
// external events, the active document and its selection). There is no window: the host program drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.UI
{
    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    /// <summary>What a command gets; the host builds it with its UIApplication.</summary>
    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }

        public UIApplication Application { get; }

        /// <summary>The active document's active view, or null.</summary>
        public View View => Application.ActiveUIDocument?.ActiveView;
    }

    public class UIApplication
    {
        /// <summary>The session's UIApplication, where ExternalEvent queues its requests.</summary>
        internal static UIApplication Current;

        private readonly List<ExternalEvent> m_Pending = new List<ExternalEvent>();

        public UIApplication(Application application)
        {
            Application = application;
            Current = this;
        }

        public Application Application { get; }

        public AddInId ActiveAddInId => Application.ActiveAddInId;

        /// <summary>Null while no document is active.</summary>
        public UIDocument ActiveUIDocument => Application.ActiveDocument == null ? null : new UIDocument(Application.ActiveDocument);

        public UIDocument OpenAndActivateDocument(string fileName)
        {
            var document = Application.OpenDocumentFile(fileName);
            Application.ActiveDocument = document;
            return new UIDocument(document);
        }

        public event EventHandler<IdlingEventArgs> Idling;

        /// <summary>The host calls this when it has nothing else to do (e.g. after a command): raises Idling, then runs
        /// the external events raised until then, each once.</summary>
        public void Idle()
        {
            Idling?.Invoke(this, new IdlingEventArgs());
            var pending = m_Pending.ToList();
            m_Pending.Clear();
            foreach (var e in pending) e.Handler.Execute(this);
        }

        internal ExternalEventRequest Queue(ExternalEvent e)
        {
            if (m_Pending.Contains(e)) return ExternalEventRequest.Pending;
            m_Pending.Add(e);
            return ExternalEventRequest.Accepted;
        }
    }

    /// <summary>What an add-in's IExternalApplication gets at start-up.</summary>
    public class UIControlledApplication
    {
        private readonly UIApplication m_Application;

        public UIControlledApplication(UIApplication application) { m_Application = application; }

        public ControlledApplication ControlledApplication => new ControlledApplication(m_Application.Application);

        public AddInId ActiveAddInId => m_Application.ActiveAddInId;

        public event EventHandler<IdlingEventArgs> Idling
        {
            add => m_Application.Idling += value;
            remove => m_Application.Idling -= value;
        }
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }

        public Document Document { get; }

        /// <summary>The first view of the document, or null.</summary>
        public View ActiveView => Document.Elements.OfType<View>().FirstOrDefault();

        public Selection.Selection Selection => new Selection.Selection(Document);

        /// <summary>Saves when modified and closes; not for the active document.</summary>
        public bool SaveAndClose() => Document.Close(true);
    }

    /// <summary>Raise asks for the handler to run; it runs at the host's next UIApplication.Idle.</summary>
    public class ExternalEvent
    {
        private ExternalEvent(IExternalEventHandler handler) { Handler = handler; }

        internal IExternalEventHandler Handler { get; }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

        /// <summary>Pending when already waiting to run; Denied when there is no UIApplication.</summary>
        public ExternalEventRequest Raise() => UIApplication.Current?.Queue(this) ?? ExternalEventRequest.Denied;
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    /// <summary>The selected elements of a document. The host sets them; a pick takes from them.</summary>
    public class Selection
    {
        private readonly Document m_Document;

        internal Selection(Document document) { m_Document = document; }

        public ICollection<ElementId> GetElementIds() => m_Document.Selected.ToList();

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            m_Document.Selected.Clear();
            m_Document.Selected.AddRange(elementIds);
        }

        /// <summary>The first selected element the filter allows, taken off the selection; with none the pick is
        /// cancelled, as when the user presses Esc.</summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            var id = m_Document.Selected.FirstOrDefault(i => m_Document.GetElement(i) is Element e && (selectionFilter?.AllowElement(e) ?? true));
            if (id == null) throw new Exceptions.OperationCanceledException();
            m_Document.Selected.Remove(id);
            return new Reference(id);
        }
    }
}
