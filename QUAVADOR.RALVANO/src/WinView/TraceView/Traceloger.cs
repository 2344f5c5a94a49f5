/*
 * Writes each trace message as an info-level log line through Log4Net.
 */
using QUAVADOR.DotNetUtils.Logger;

namespace QUAVADOR.RALVANO.WinView.TraceView
{
    /// <summary>
    /// 操作过程跟踪：每个步骤写一行日志
    /// </summary>
    public static class Traceloger
    {
        public static void Log(string message)
        {
            Log4Net.Info(message);
        }
    }
}
