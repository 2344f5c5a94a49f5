/*
 * Lets code on the UI thread process pending dispatcher work before it goes on.
 */
namespace WelraTec.Wpf
{
    using System;
    using System.Windows.Threading;

    /// <summary>
    /// WPF程序使用的系统级别的帮助
    /// </summary>
    public static class WpfSysCmd
    {
        // 处理当前等待中的界面消息
        public static void DoEvent()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // ExitFrame is queued at Background priority. Queued operations of higher priority
            // therefore run before the frame is told to stop.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(ExitFrame), frame);
            // This call blocks inside a nested message loop until ExitFrame sets Continue to
            // false.
            Dispatcher.PushFrame(frame);
        }

        // 退出等待
        private static Object ExitFrame(Object f)
        {
            ((DispatcherFrame)f).Continue = false;

            return null;
        }
    }
}
