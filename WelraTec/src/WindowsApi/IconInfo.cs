/*
 * Fields match the Win32 ICONINFO struct: icon flag, hotspot, and mask and color bitmap handles.
 */
using System;
using System.Windows;

namespace WelraTec.WindowsApi
{
    public struct IconInfo
    {
        public bool fIcon;
        public uint xHotspot;
        public uint yHotspot;
        public IntPtr hbmMask;
        public IntPtr hbmColor;
    }
}
