/*
 * Records the progress of long operations as debug log lines; CallerMemberName puts the calling
 * method's name into each line unless a name is passed.
 */
using System.Runtime.CompilerServices;
using QUAVADOR.DotNetUtils.Logger;

namespace QUAVADOR.RALVANO.WinView.TraceView
{
    /// <summary>
    /// 长时间操作（上传、导出）的进度节拍：每一步写一行调试日志
    /// </summary>
    public static class LoadingOperation
    {
        /// <summary>
        /// 进度前进一步；日志行写明调用方法
        /// </summary>
        public static void Update([CallerMemberName] string operation = "")
        {
            Log4Net.Debug($"进度：{operation}");
        }
    }
}
