/*
 * P/Invoke declarations for user32 icon and system-menu calls, a SafeHandle whose release routine
 * the caller supplies, and a helper that greys out a window's Close command.
 */
using System;
using System.Runtime.InteropServices;

namespace WelraTec.WindowsApi
{
    /// <summary>
    /// user32 的图标与系统菜单函数
    /// </summary>
    public static class WinAPi
    {
        [DllImport("user32.dll")]
        public static extern bool GetIconInfo(IntPtr hIcon, ref IconInfo pIconInfo);

        [DllImport("user32.dll")]
        public static extern TSafeHandle CreateIconIndirect(ref IconInfo icon);

        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        public static extern int EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
    }

    /// <summary>
    /// A handle freed by Release (e.g. DestroyIcon) when it is disposed or finalized.
    /// </summary>
    public class TSafeHandle : SafeHandle
    {
        /// <summary>
        /// Zero is the invalid value and ownsHandle is true, so a nonzero handle is released on
        /// dispose or finalization.
        /// </summary>
        public TSafeHandle() : base(IntPtr.Zero, true)
        {
        }

        public Func<IntPtr, bool> Release { get; set; }

        public override bool IsInvalid
        {
            get { return handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle()
        {
            // With no Release delegate, the handle counts as released successfully; otherwise the
            // delegate's result is returned.
            return Release == null || Release(handle);
        }
    }

    /// <summary>
    /// 窗体系统菜单的关闭按钮
    /// </summary>
    public static class CloseButton
    {
        private const uint SC_CLOSE = 0xF060;
        private const uint MF_BYCOMMAND = 0x0;
        private const uint MF_GRAYED = 0x1;

        /// <summary>
        /// 使关闭按钮变灰不可用
        /// </summary>
        public static void Disable(int hwnd)
        {
            // Passing false for bRevert returns the window's system menu for changes instead of
            // resetting it.
            IntPtr menu = WinAPi.GetSystemMenu(new IntPtr(hwnd), false);
            if (menu != IntPtr.Zero)
            {
                // MF_BYCOMMAND makes SC_CLOSE a command id rather than a position, and MF_GRAYED
                // disables and greys the Close item.
                WinAPi.EnableMenuItem(menu, SC_CLOSE, MF_BYCOMMAND | MF_GRAYED);
            }
        }
    }
}
