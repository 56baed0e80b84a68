/*
 * Written for the build (the first commit calls it and lacks it): draws the user's eye to a window
 * that may open behind others, by flashing its caption and taskbar button (user32 FlashWindowEx)
 * until the window comes to the front.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    public static class WindowAttention
    {
        private const uint FLASHW_ALL = 3;
        private const uint FLASHW_TIMERNOFG = 12;

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        public static void FlashForAttention(this Window window)
        {
            FLASHWINFO info = new()
            {
                cbSize = (uint)Marshal.SizeOf<FLASHWINFO>(),
                hwnd = new WindowInteropHelper(window).Handle,
                dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG,
                uCount = uint.MaxValue,
                dwTimeout = 0
            };
            FlashWindowEx(ref info);
        }
    }
}
