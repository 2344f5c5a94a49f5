/*
 * Virtual wall export record that adds nothing to the base element.
 */
using Newtonsoft.Json;

namespace QUAVADOR.RALVANO.RevitExport
{
    public class RalvanoVirtualWall:RalvanoElement
    {
    }
}
