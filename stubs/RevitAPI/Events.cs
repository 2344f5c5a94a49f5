// Stands in for Autodesk Revit: event arguments and dynamic model updaters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Events
{
    /// <summary>Raised by Application.DocumentChanged after a transaction commits changes (or a group rolls them back).</summary>
    public class DocumentChangedEventArgs : EventArgs
    {
        private readonly Document m_Document;
        private readonly Document.Changes m_Changes;

        internal DocumentChangedEventArgs(Document document, Document.Changes changes)
        {
            m_Document = document;
            m_Changes = changes;
        }

        public Document GetDocument() => m_Document;

        public ICollection<ElementId> GetAddedElementIds(ElementFilter filter) => Pass(m_Changes.Added, filter);

        public ICollection<ElementId> GetModifiedElementIds(ElementFilter filter) => Pass(m_Changes.Modified, filter);

        public ICollection<ElementId> GetDeletedElementIds() => m_Changes.Deleted.ToList();

        private ICollection<ElementId> Pass(List<ElementId> ids, ElementFilter filter) =>
            ids.Where(id => m_Document.GetElement(id) is Element e && filter.PassesFilter(e)).ToList();
    }

    /// <summary>Raised by Application.DocumentSaved after Document.Save.</summary>
    public class DocumentSavedEventArgs : EventArgs
    {
        internal DocumentSavedEventArgs(Document document) { Document = document; }

        public Document Document { get; }
    }
}

namespace Autodesk.Revit.UI.Events
{
    /// <summary>Raised by UIApplication.Idling when the host calls UIApplication.Idle.</summary>
    public class IdlingEventArgs : EventArgs { }
}

namespace Autodesk.Revit.DB
{
    public class AddInId
    {
        public AddInId(Guid id) { Id = id; }

        internal Guid Id { get; }
    }

    public class UpdaterId
    {
        public UpdaterId(AddInId addInId, Guid updaterGuid)
        {
            AddInId = addInId;
            Guid = updaterGuid;
        }

        internal AddInId AddInId { get; }
        internal Guid Guid { get; }

        public override bool Equals(object obj) => obj is UpdaterId other && other.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        UpdaterId GetUpdaterId();
        string GetUpdaterName();
        string GetAdditionalInformation();
        ChangePriority GetChangePriority();
    }

    public class UpdaterData
    {
        private readonly Document m_Document;
        private readonly List<ElementId> m_Modified;

        internal UpdaterData(Document document, List<ElementId> modified)
        {
            m_Document = document;
            m_Modified = modified;
        }

        public Document GetDocument() => m_Document;

        public ICollection<ElementId> GetModifiedElementIds() => m_Modified.ToList();
    }

    /// <summary>The kind of change a trigger waits for: here, a change of one parameter's value.</summary>
    public class ChangeType
    {
        private readonly int m_ParameterId;

        internal ChangeType(int parameterId) { m_ParameterId = parameterId; }

        internal bool Matches(ElementData before, ElementData now) => Value(before) != Value(now);

        private string Value(ElementData data) =>
            data.Params?.FirstOrDefault(p => p.Is(m_ParameterId))?.Value;
    }

    /// <summary>Registered updaters run inside each committing transaction, on the elements their triggers match.</summary>
    public static class UpdaterRegistry
    {
        private class Entry
        {
            public IUpdater Updater;
            public List<KeyValuePair<ElementFilter, ChangeType>> Triggers = new List<KeyValuePair<ElementFilter, ChangeType>>();
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        public static void RegisterUpdater(IUpdater updater)
        {
            if (Find(updater.GetUpdaterId()) != null) throw new InvalidOperationException("The updater is already registered.");
            s_Entries.Add(new Entry { Updater = updater });
        }

        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
        {
            var entry = Find(id) ?? throw new InvalidOperationException("The updater is not registered.");
            entry.Triggers.Add(new KeyValuePair<ElementFilter, ChangeType>(filter, change));
        }

        /// <summary>
        /// An id that is not registered is silently ignored here, since removing null from the list
        /// just gives false, while Revit throws for an updater that is not registered.
        /// </summary>
        public static void UnregisterUpdater(UpdaterId id) { s_Entries.Remove(Find(id)); }

        private static Entry Find(UpdaterId id) => s_Entries.FirstOrDefault(e => e.Updater.GetUpdaterId().Equals(id));

        internal static void Run(Document document, Dictionary<int, KeyValuePair<Element, string>> before, Document.Changes changes)
        {
            // Updaters run in registration order and GetChangePriority is never read, whereas
            // Revit orders them by change priority. Only modified ids are checked, so added or
            // deleted elements never start an updater here, though Revit offers triggers for
            // element addition and deletion.
            foreach (var entry in s_Entries.ToList())
            {
                var ids = changes.Modified.Where(id =>
                {
                    var element = document.GetElement(id);
                    var old = ModelData.FromJson<ElementData>(before[id.IntegerValue].Value);
                    return entry.Triggers.Any(t => t.Key.PassesFilter(element) && t.Value.Matches(old, element.Data));
                }).ToList();
                if (ids.Count > 0) entry.Updater.Execute(new UpdaterData(document, ids));
            }
        }
    }
}
