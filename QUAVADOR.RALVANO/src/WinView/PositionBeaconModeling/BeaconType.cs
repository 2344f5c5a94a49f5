/*
 * Marks a beacon as already created or not yet created.
 */
namespace QUAVADOR.RALVANO.WinView.PositionBeaconModeling
{
    public enum BeaconType
    {
        HasCreate,
        NoCreate
    }
}
