/*
 * A message box that closes itself: Show blocks like MessageBox.Show until the user answers or
 * timeoutMs passes, after which a timer finds the box by its caption and sends it WM_CLOSE, so an
 * unattended upgrade is not held up by a notice.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace AutoCloseMessageBox
{
    public class AutoClosingMessageBox
    {
        const uint WM_CLOSE = 0x0010;
        const string MESSAGE_BOX_WINDOW_CLASS = "#32770";

        public static void Show(string text, string caption, int timeoutMs)
        {
            using (new Timer(_ => closeMessageBox(caption), null, timeoutMs, Timeout.Infinite))
            {
                MessageBox.Show(text, caption);
            }
        }

        private static void closeMessageBox(string caption)
        {
            IntPtr messageBoxWindow = FindWindow(MESSAGE_BOX_WINDOW_CLASS, caption);
            if (messageBoxWindow != IntPtr.Zero)
            {
                SendMessage(messageBoxWindow, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
