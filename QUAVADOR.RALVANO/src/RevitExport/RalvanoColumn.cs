/*
 * Column export record that adds a Path point list, created empty, to the base element's Id and
 * points.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace QUAVADOR.RALVANO.RevitExport
{
    public class RalvanoColumn:RalvanoElement
    {
        public RalvanoColumn()
        {
            Path=new List<XYZ>();
        }
        [JsonProperty("Path")]
        public List<XYZ> Path { get; set; }
    }
}
