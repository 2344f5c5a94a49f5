/*
 * Holds one element's range-check outcome, adding family name, element id and category to
 * ModeCheckResultBase; Export simply defers.
 */
using QUAVADOR.DotNetUtils;
using QUAVADOR.RALVANO.ToolsData.CheckBase;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    class ElementRangeCheckResult: ModeCheckResultBase
    {
        public string FamilyName { get; set; }
        public string Id { get; set; }
        public DCElementType RType { get; set; }




        public override void Export()
        {
           
            base.Export();
        }
    }
}
