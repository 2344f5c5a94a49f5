/*
 * The contract for one check: a name, checked, read-only and result flags, Check2 run against a
 * CheckContext, and Export2.
 */
namespace QUAVADOR.RALVANO.ToolsData.CheckBase
{
    public interface ICheckBase
    {
        string Name { get; set; }

        bool RIsChecked { get; set; }

        bool RIsReadOnly { get; set; }

        bool IsRight { get; set; }

        void Check2(CheckContext context);

        void Export2();
    }
}
