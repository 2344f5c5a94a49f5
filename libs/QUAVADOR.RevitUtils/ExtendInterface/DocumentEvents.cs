using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace QUAVADOR.RevitUtils.ExtendInterface
{
    /// <summary>
    /// Runs after a transaction changes a document. RevitEventsBingding binds each implementation at start-up.
    /// </summary>
    public interface IDocumentChanged
    {
        void Handle(object sender, DocumentChangedEventArgs e);
    }

    /// <summary>
    /// Runs after a document is saved. RevitEventsBingding binds each implementation at start-up.
    /// </summary>
    public interface IDocumentSaved
    {
        void Handle(object sender, DocumentSavedEventArgs e);
    }

    /// <summary>
    /// A dynamic model updater and the changes it waits for. RevitEventsBingding registers each subclass at start-up.
    /// </summary>
    public abstract class UpdaterRegister
    {
        private RevitUpdater m_Updater;

        protected abstract List<RevitTrigger> GetTriggers();

        protected abstract RevitUpdater GetUpdater();

        public void Register()
        {
            m_Updater = GetUpdater();
            UpdaterRegistry.RegisterUpdater(m_Updater);
            foreach (var trigger in GetTriggers())
            {
                UpdaterRegistry.AddTrigger(m_Updater.GetUpdaterId(), trigger.Filter, trigger.ChangeType);
            }
        }

        public void Unregister()
        {
            if (m_Updater == null) return;
            UpdaterRegistry.UnregisterUpdater(m_Updater.GetUpdaterId());
            m_Updater = null;
        }
    }

    /// <summary>
    /// The elements (filter) and the change (changeType) an updater runs for.
    /// </summary>
    public class RevitTrigger
    {
        public RevitTrigger(ElementFilter filter, ChangeType changeType)
        {
            Filter = filter;
            ChangeType = changeType;
        }

        public ElementFilter Filter { get; }

        public ChangeType ChangeType { get; }
    }

    /// <summary>
    /// An updater that runs the given action.
    /// </summary>
    public class RevitUpdater : IUpdater
    {
        private readonly UpdaterId m_Id;
        private readonly Action<UpdaterData> m_Execute;

        public RevitUpdater(UpdaterId id, Action<UpdaterData> execute)
        {
            m_Id = id;
            m_Execute = execute;
        }

        public void Execute(UpdaterData data)
        {
            m_Execute(data);
        }

        public UpdaterId GetUpdaterId()
        {
            return m_Id;
        }

        public string GetUpdaterName()
        {
            return nameof(RevitUpdater);
        }

        public string GetAdditionalInformation()
        {
            return string.Empty;
        }

        public ChangePriority GetChangePriority()
        {
            return ChangePriority.RoomsSpacesZones;
        }
    }
}
