namespace QUAVADOR.RevitUtils.Service
{
    /// <summary>
    /// Gives the input type of a property code.
    /// </summary>
    public interface IInputService
    {
        string GetInputCode(string originalCode);
    }
}
