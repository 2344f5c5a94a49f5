/*
 * A single parameterless entry point, Operate, for a tool command.
 */
namespace QUAVADOR.RALVANO.ToolsData
{
    interface IToolCommand
    {
        void Operate();
    }
}
