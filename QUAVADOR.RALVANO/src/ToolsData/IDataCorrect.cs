/*
 * A data correction that runs either for all data or for one MFloor, each returning a string.
 */
using QUAVADOR.RALVANO.Model;

namespace QUAVADOR.RALVANO.ToolsData
{
    interface IDataCorrect
    {
        string ExecuteAll();

        string Execute(MFloor floor);
    }
}
