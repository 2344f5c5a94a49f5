/*
 * Element categories used in export; UnKnow is value 0 and so the default.
 */
namespace QUAVADOR.RALVANO.RevitExport
{
    public enum RalvanoElementCategory
    {
        UnKnow,
        Space,
        Wall,
        Column,
        VirtualWall,
        Equipment
    }
}
