/*
 * Wall export record that adds nothing to the base element.
 */
namespace QUAVADOR.RALVANO.RevitExport
{
    public class RalvanoWall : RalvanoElement
    {
    }
}
