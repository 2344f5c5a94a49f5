/*
 * Implements IInputService by passing the code to DalInfoCode.GetInputType and returning its
 * result unchanged.
 */
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RevitUtils.Service;

namespace QUAVADOR.RALVANO.Service
{
    public class InputService : IInputService
    {
        public string GetInputCode(string originalCode)
        {
            return DalInfoCode.GetInputType(originalCode);
        }
    }
}
