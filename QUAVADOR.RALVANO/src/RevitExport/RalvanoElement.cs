/*
 * Base export record with an Id that starts as an empty string and a point list serialized as
 * PointList. Points is virtual, so subclasses can change how it is serialized.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace QUAVADOR.RALVANO.RevitExport
{
    public class RalvanoElement
    {
        public RalvanoElement()
        {
            Points = new List<XYZ>();
        }
         
        [JsonProperty("Id")]
        public string Id { get; set; } = string.Empty;
         
        [JsonProperty("PointList")]
        public virtual List<XYZ> Points { get; set; }
    }
}
