/*
 * Gives the process a console for output by first attaching to the parent process's console, and
 * allocating a new console only when that leaves it without one. The calls go to kernel32 through
 * P/Invoke.
 */
using System;
using System.Runtime.InteropServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class ConsoleManager
    {
        private const string Kernel32_DllName = "kernel32.dll";

        [DllImport(Kernel32_DllName)]
        private static extern bool AllocConsole();

        [DllImport(Kernel32_DllName)]
        private static extern bool AttachConsole(int processId);

        [DllImport(Kernel32_DllName)]
        private static extern bool FreeConsole();

        [DllImport(Kernel32_DllName)]
        private static extern IntPtr GetConsoleWindow();

        [DllImport(Kernel32_DllName)]
        private static extern int GetConsoleOutputCP();

        /// <summary>
        /// To chekc if console is created already or not.
        /// </summary>
        /// <returns>
        /// True: Console window is already created.
        /// flase: Console window is not created.
        /// </returns>
        public bool HasConsole()
        {
            // GetConsoleWindow returns a null handle when the process has no console.
            return GetConsoleWindow() != IntPtr.Zero;
        }
    
        /// <summary>
        /// To create new console window.
        /// </summary> 
        public void CreateNewConsole()
        {
            // -1 asks Windows to attach to the parent process's console. The result is ignored
            // because HasConsole checks the outcome.
            AttachConsole(-1);
            if (!HasConsole())
            {
                AllocConsole();
            } 
        }
    }
}
