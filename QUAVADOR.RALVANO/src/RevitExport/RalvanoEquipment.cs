/*
 * Equipment export record that adds a Name serialized under Name.
 */
using Newtonsoft.Json;

namespace QUAVADOR.RALVANO.RevitExport
{
    public class RalvanoEquipment:RalvanoElement
    {
        [JsonProperty("Name")]
        public string Name { get; set; }
    }
}
