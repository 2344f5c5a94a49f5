using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace QUAVADOR.RevitUtils.MEP
{
    public static class ConnectorExtend
    {
        /// <summary>
        /// The connectors of a pipe or duct, or of a family instance with an MEP model; none for other elements.
        /// </summary>
        public static IEnumerable<Connector> GetAllConnectors(this Element element)
        {
            var manager = (element as MEPCurve)?.ConnectorManager ?? (element as FamilyInstance)?.MEPModel?.ConnectorManager;
            return manager?.Connectors ?? Enumerable.Empty<Connector>();
        }

        public static IEnumerable<Connector> GetConnectors(this Element element, Domain domain)
        {
            return element.GetAllConnectors().Where(c => c.Domain == domain);
        }
    }
}
