    /*
     * Carries one family-name check result (family name, element type, id); Export only runs the
     * base export, and Clone returns a copy.
     */
    using QUAVADOR.RALVANO.ToolsData.CheckBase;
    using System;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    [Serializable]
    class FamilyNameCheckResult: ModeCheckResultBase
    {

        public string FamilyName { get; set; }
        public DCElementType Type { get; set; }
        public string Id { get; set; }

        public override void Export()
        {
            base.Export();
        }

        public FamilyNameCheckResult Clone()
        {
            // MemberwiseClone copies fields shallowly, so any referenced objects stay shared with
            // the original.
            return MemberwiseClone() as FamilyNameCheckResult;
        }
    }
}
