/*
 * Wraps the Windows Forms clipboard behind one shared instance, so text can be set, read, tested
 * and cleared without a clipboard failure ending the caller's operation. Every call routes its
 * exception to one handler. An ExternalException, which the clipboard raises when it cannot be
 * opened, is logged and shown to the user with the name of the process that holds the clipboard,
 * found through two user32 calls. Any other exception is logged and rethrown. After a handled
 * failure the read methods return their empty defaults.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    [BelridorLogging]
    public sealed class BelridorWindowsClipboard
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetOpenClipboardWindow();

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
        /// <summary>
        /// Created once when the type is initialised; the private constructor keeps other code from
        /// making more instances.
        /// </summary>
        private static readonly BelridorWindowsClipboard instance = new BelridorWindowsClipboard();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        public static BelridorWindowsClipboard Instance
        {
            get { return instance; }
        }
        BelridorWindowsClipboard()
        {
        }

        private static ILogger<BelridorWindowsClipboard> Log
        {
            get { return BelridorLogging<BelridorWindowsClipboard>.Log; }
        }

        /// <summary>
        /// GetOpenClipboardWindow gives the window that has the clipboard open, and
        /// GetWindowThreadProcessId writes that window's owning process id into the out variable,
        /// which is then resolved to a process name.
        /// </summary>
        private static string GetProcessLockingClipboard()
        {
            int hwnd = 0;
            GetWindowThreadProcessId(GetOpenClipboardWindow(), out hwnd);
            if (hwnd == 0)
            {
                return string.Empty;
            }
            try
            {
                return System.Diagnostics.Process.GetProcessById(hwnd).ProcessName;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
            catch (InvalidOperationException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Supporting common clipboards excepiton for user experiences.
        /// 1)Gulliver is being in user scheduling and user auto app use the clipborad as external application
        /// this exception handler handling the external exception handling using the message from DLL import.
        /// 
        /// 2)Two different version of gulliver trying to copy to clipborad as the same time.
        /// </summary>
        /// <param name="exception"></param>
        private void ClipboardExceptionHandler(Exception exception)
        {
            Log.LogError(exception);

            if (exception is ExternalException)
            {
                string processLockingClipBoard = GetProcessLockingClipboard();
                // The localized text receives the process name as its argument and is placed after
                // the original exception message on a new line.
                MessageBox.Show(exception.Message + Environment.NewLine + stringManager.GetString(I18NStringKey.PROCESESS_USING_CLIPBOARD, processLockingClipBoard), stringManager.GetString(I18NStringKey.CLIPBOARD), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                throw exception;
            }
        }

        public void SetData(string text)
        {
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    // Null or empty text is ignored and leaves the clipboard unchanged. Passing
                    // false means the text is not kept on the clipboard once this application
                    // exits.
                    Clipboard.SetDataObject(text, false);
                }
            }
            catch (Exception ex)
            {
                ClipboardExceptionHandler(ex);
            }
        }

        public void Clear()
        {
            try
            {
                Clipboard.Clear();
            }
            catch (Exception ex)
            {
                ClipboardExceptionHandler(ex);
            }
        }

        public string GetData()
        {
            string dataFound = string.Empty;
            try
            {
                string data;
                // Reads only the Text format. If that format is absent, the empty string is
                // returned, the same as after a handled clipboard failure.
                if (Clipboard.TryGetData(DataFormats.Text, out data))
                {
                    dataFound = data;
                }
            }
            catch (Exception ex)
            {
                ClipboardExceptionHandler(ex);
            }
            return dataFound;
        }

        public bool ContainsText()
        {
            bool isTextFound = false;
            try
            {
                // Returns false both when no text is present and when the clipboard could not be
                // read.
                isTextFound = Clipboard.ContainsText();
            }
            catch (Exception ex)
            {
                ClipboardExceptionHandler(ex);
            }
            return isTextFound;
        }
    }
}
