/*
 * Element kinds a model check separates; equipment and parts share EquipOrPart.
 */
namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    enum CheckElementType
    {
        Wall,
        Column,
        Space,
        EquipOrPart
    }
}
