// Stands in for Autodesk Revit: the exceptions the stand-in throws.
using System;

namespace Autodesk.Revit.Exceptions
{
    /// <summary>Thrown when a document is changed while no transaction is open.</summary>
    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException() : base("The document cannot be changed outside a transaction.") { }
    }

    /// <summary>Thrown when a pick is cancelled.</summary>
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException() : base("The operation was cancelled.") { }
    }
}
