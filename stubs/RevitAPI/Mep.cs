// Stands in for Autodesk Revit: MEP systems, system types, pipes and connectors.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class MEPSystem : Element { }

    public class MEPSystemType : ElementType { }

    /// <summary>Base of pipes: an element with connectors along a curve.</summary>
    public class MEPCurve : Element
    {
        public ConnectorManager ConnectorManager => new ConnectorManager(this);
    }

    public class MEPModel
    {
        private readonly Element m_Owner;

        internal MEPModel(Element owner) { m_Owner = owner; }

        public ConnectorManager ConnectorManager => new ConnectorManager(m_Owner);
    }

    public class ConnectorManager
    {
        private readonly Element m_Owner;

        internal ConnectorManager(Element owner) { m_Owner = owner; }

        public IList<Connector> Connectors =>
            Enumerable.Range(0, m_Owner.Data.Connectors?.Count ?? 0).Select(i => new Connector(m_Owner, i)).ToList();
    }

    /// <summary>Connector number Index of its owner's record.</summary>
    public class Connector
    {
        private readonly int m_Index;

        internal Connector(Element owner, int index)
        {
            Owner = owner;
            m_Index = index;
        }

        public Element Owner { get; }

        private ConnectorData Data => Owner.Data.Connectors[m_Index];

        public Domain Domain => Data.Domain;

        /// <summary>Joined to a connector of an element that still exists.</summary>
        public bool IsConnected => Data.To != null && Owner.Document.GetElement(new ElementId(Data.To[0])) != null;

        public MEPSystem MEPSystem => Owner.Ref(Data.System) as MEPSystem;

        /// <summary>Joins both sides; a side without a system takes the other side's system.</summary>
        public void ConnectTo(Connector other)
        {
            Owner.Document.CheckModifiable();
            var a = Data;
            var b = other.Data;
            a.To = new[] { other.Owner.Data.Id, other.m_Index };
            b.To = new[] { Owner.Data.Id, m_Index };
            if (a.System == 0) a.System = b.System;
            else if (b.System == 0) b.System = a.System;
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class MechanicalSystem : MEPSystem { }

    public class MechanicalSystemType : MEPSystemType { }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : MEPCurve { }

    public class PipingSystemType : MEPSystemType { }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class CableTrayType : ElementType { }
}
