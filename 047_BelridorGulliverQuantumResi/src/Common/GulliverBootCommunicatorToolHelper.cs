/*
 * Launches the processor boot tool, found under a Tools folder beside the executing assembly, as a
 * child process with shell execute off and standard output not redirected. One Process object is
 * created on the first launch and started again on later calls. Closing asks the main window to
 * close when the tool is still running, then releases the Process object's resources but never clears it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class GulliverBootCommunicatorToolHelper : Singleton<GulliverBootCommunicatorToolHelper>
    {
        private Process gbcToolProcess;
        public const string GulliverBootCommunicatorToolRelativePath = @"Tools\HWQS GulliverBootCommunications\Processor-GAutodetect.exe";
        private GulliverBootCommunicatorToolHelper() { }
        private String GetUpgradeApplicationFullPath()
        {
            // The path is rooted at the directory of the executing assembly, not at the configured
            // firmware folders.
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), GulliverBootCommunicatorToolRelativePath);
        }
        public void OpenGulliverBootCommunicatorToolPopup()
        {
            if (File.Exists(GetUpgradeApplicationFullPath()))
            {
                // StartInfo is set only when the Process object is first created.
                if (gbcToolProcess == null)
                {
                    gbcToolProcess = new Process();
                    gbcToolProcess.StartInfo = new ProcessStartInfo(GetUpgradeApplicationFullPath());
                    gbcToolProcess.StartInfo.UseShellExecute = false;
                    gbcToolProcess.StartInfo.RedirectStandardOutput =  false;
                }
                // Unlike the firmware helper, Start is not wrapped in a try block, so its
                // exceptions reach the caller.
                gbcToolProcess.Start();
            }
        }
        public bool CanOpenGulliverBootCommunicatorToolPopup()
        {
            return File.Exists(GetUpgradeApplicationFullPath());
        }
        public void CloseGulliverBootCommunicatorToolPopup()
        {
            // Asks the main window to close only for a process that was started and has not
            // exited, then releases the Process object's resources.
            if (gbcToolProcess != null)
            {
                try
                {
                    if (!gbcToolProcess.HasExited)
                    {
                        gbcToolProcess.CloseMainWindow();
                    }
                }
                catch (InvalidOperationException)
                {
                }
                gbcToolProcess.Close();
            }
        }
    }
}
