/*
 * Keeps one copy of the application running. If another process with either of two fixed names is
 * found, its main window is shown and brought to the front, and the current process then ends
 * itself.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class SingleInstanceHelper
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(System.IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);

        public static void SetCurrentProcessIntoForegroundAndKill()
        {
            Process conflictingProcess = GetConflictingProcess();
            if (null != conflictingProcess)
            {
                ShowWindow(conflictingProcess.MainWindowHandle, 5); // https://learn.microsoft.com/en-us/windows/win32/api/winuser/nf-winuser-showwindow
                SetForegroundWindow(conflictingProcess.MainWindowHandle);
            }

            // The current process is killed whether or not a conflicting process was found.
            Process.GetCurrentProcess().Kill();
        }

        public static Process GetConflictingProcess()
        {
            Process currentProcess = Process.GetCurrentProcess();

            // Returns the first process with a matching name and a different Id, or null when
            // there is none.
            return (new List<Process>(Process.GetProcesses()))
                .Find(process => { return ((process.ProcessName == "RadioRA2" || process.ProcessName == "Belridor.Gulliver.QuantumResi") && process.Id != currentProcess.Id); });
        }
    }
}
