/*
 * Base result record: RBase links a result to the parent result it was derived from, and Export
 * prints IsRight and RMessage to the console.
 */
using System;
using QUAVADOR.RALVANO.ToolsData.CheckBase;

namespace QUAVADOR.RALVANO.ToolsData.ModeCheck
{
    [Serializable]
    class ModeCheckResultBase
    {
        public ModeCheckResultBase RBase { get; set;}
        public bool IsRight { get; set; }
        public string RMessage { get; set; }

        public virtual void Export()
        {
            Console.WriteLine($"{IsRight},{RMessage}");
        }
    }
}
