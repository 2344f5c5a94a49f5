/*
 * Space export record that adds Name, BimId, a location point and a list of point paths serialized
 * as Paths.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace QUAVADOR.RALVANO.RevitExport
{
    public class RalvanoSpace:RalvanoElement
    {
        public RalvanoSpace()
        {
            PointPaths=new List<List<XYZ>>();
        }
        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Overridden only to carry JsonIgnore, so a space serializes its Paths and leaves out
        /// PointList.
        /// </summary>
        [JsonIgnore]
        public override List<XYZ> Points { get; set; }
        [JsonProperty("Paths")]
        public List<List<XYZ>> PointPaths { get; set; }

        [JsonProperty("BimId")]
        public string BimId { get; set; }

        [JsonProperty("LocationPoint")]
        public XYZ Location { get; set; }
    }
}
