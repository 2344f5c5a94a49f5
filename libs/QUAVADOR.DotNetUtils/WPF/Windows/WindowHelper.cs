using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QUAVADOR.DotNetUtils.WPF.Windows
{
    public static class WindowHelper
    {
        class WindowHandle : System.Windows.Forms.IWin32Window
        {
            public IntPtr Handle { get; set; }
        }

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        static extern bool IsIconic(IntPtr hWnd);

        const int SW_RESTORE = 9;

        /// <summary>
        /// The main window of the program this runs in (Revit's), as an owner of dialogs; its handle is
        /// zero when the program has no window.
        /// </summary>
        public static System.Windows.Forms.IWin32Window HWndRevit
        {
            get
            {
                using (var process = Process.GetCurrentProcess())
                    return new WindowHandle { Handle = process.MainWindowHandle };
            }
        }

        /// <summary>
        /// Brings the window to the front, restoring it first when it is minimized.
        /// </summary>
        public static void SetWindowForeground(IntPtr hwnd)
        {
            if (IsIconic(hwnd)) ShowWindow(hwnd, SW_RESTORE);
            SetForegroundWindow(hwnd);
        }
    }
}
