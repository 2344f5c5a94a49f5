// Stands in for Autodesk Revit: transactions. Start takes a snapshot of the document's element records;
// RollBack (or Dispose without Commit) restores it; a Commit runs the updaters and raises DocumentChanged.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Transaction : IDisposable
    {
        private readonly Document m_Document;
        private Dictionary<int, KeyValuePair<Element, string>> m_Before;
        private TransactionStatus? m_Status;

        /// <summary>
        /// The name is ignored in this stub, so the transaction keeps none, unlike Revit, which
        /// stores it as the transaction's name.
        /// </summary>
        public Transaction(Document document, string name)
        {
            m_Document = document;
        }

        public TransactionStatus Start()
        {
            if (m_Document.OpenTransaction != null) throw new InvalidOperationException("Another transaction is already open in the document.");
            if (!m_Document.IsValidObject) throw new InvalidOperationException("The document is closed.");
            m_Before = m_Document.TakeSnapshot();
            m_Document.OpenTransaction = this;
            return (m_Status = TransactionStatus.Started).Value;
        }

        public TransactionStatus Commit()
        {
            CheckStarted();
            m_Document.Committed(m_Before);
            // This stub always reports Committed here, while in Revit the failure handling during
            // a commit can roll the changes back and report that instead.
            return (m_Status = TransactionStatus.Committed).Value;
        }

        public TransactionStatus RollBack()
        {
            CheckStarted();
            m_Document.Restore(m_Before);
            m_Document.OpenTransaction = null;
            return (m_Status = TransactionStatus.RolledBack).Value;
        }

        public TransactionStatus GetStatus()
        {
            return m_Status ?? TransactionStatus.Uninitialized;
        }

        public void Dispose()
        {
            if (m_Status == TransactionStatus.Started) RollBack();
        }

        private void CheckStarted()
        {
            if (m_Status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
        }
    }

    /// <summary>A part of an open transaction that can be rolled back on its own.</summary>
    public class SubTransaction : IDisposable
    {
        private readonly Document m_Document;
        private Dictionary<int, KeyValuePair<Element, string>> m_Before;
        private TransactionStatus? m_Status;

        public SubTransaction(Document document) { m_Document = document; }

        public TransactionStatus Start()
        {
            if (m_Document.OpenTransaction == null) throw new InvalidOperationException("A sub-transaction needs an open transaction.");
            m_Before = m_Document.TakeSnapshot();
            return (m_Status = TransactionStatus.Started).Value;
        }

        public TransactionStatus Commit()
        {
            CheckStarted();
            return (m_Status = TransactionStatus.Committed).Value;
        }

        public TransactionStatus RollBack()
        {
            CheckStarted();
            m_Document.Restore(m_Before);
            return (m_Status = TransactionStatus.RolledBack).Value;
        }

        public void Dispose()
        {
            if (m_Status == TransactionStatus.Started) RollBack();
        }

        private void CheckStarted()
        {
            if (m_Status != TransactionStatus.Started) throw new InvalidOperationException("The sub-transaction has not been started.");
        }
    }

    /// <summary>Groups transactions: Assimilate keeps what they did, RollBack undoes all of it.</summary>
    public class TransactionGroup : IDisposable
    {
        private readonly Document m_Document;
        private Dictionary<int, KeyValuePair<Element, string>> m_Before;
        private TransactionStatus? m_Status;

        /// <summary>
        /// The name is ignored in this stub, unlike Revit, which keeps it as the group's name.
        /// </summary>
        public TransactionGroup(Document document, string name)
        {
            m_Document = document;
        }

        public TransactionStatus Start()
        {
            if (m_Document.OpenTransaction != null) throw new InvalidOperationException("A transaction group cannot start inside a transaction.");
            m_Before = m_Document.TakeSnapshot();
            return (m_Status = TransactionStatus.Started).Value;
        }

        public TransactionStatus Assimilate()
        {
            CheckStarted();
            return (m_Status = TransactionStatus.Committed).Value;
        }

        /// <summary>Undoes every transaction committed in the group; DocumentChanged reports the undone changes.</summary>
        public TransactionStatus RollBack()
        {
            CheckStarted();
            if (m_Document.OpenTransaction != null) throw new InvalidOperationException("A transaction of the group is still open.");
            var now = m_Document.TakeSnapshot();
            m_Document.Restore(m_Before);
            m_Document.Changed(m_Document.Diff(now));
            return (m_Status = TransactionStatus.RolledBack).Value;
        }

        public void Dispose()
        {
            if (m_Status == TransactionStatus.Started) RollBack();
        }

        private void CheckStarted()
        {
            if (m_Status != TransactionStatus.Started) throw new InvalidOperationException("The transaction group has not been started.");
        }
    }
}
