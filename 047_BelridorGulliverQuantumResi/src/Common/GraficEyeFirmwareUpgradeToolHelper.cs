/*
 * Launches an external firmware updater executable as a separate shell-executed process and can
 * later close it. The executable's relative path comes from a template whose placeholder is
 * replaced with the project's RF frequency string. The template is rooted either in the read-only
 * application files or in the configured firmware folder, depending on whether the app runs as a
 * Windows package. A single Process object lives in the singleton between calls: it is created on
 * the first launch and started again on later launches. CleanUp disposes it, clears it and calls
 * the singleton's Cleanup.
 */
using System;
using System.Diagnostics;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class GraficEyeFirmwareUpgradeToolHelper : Singleton<GraficEyeFirmwareUpgradeToolHelper>
    {
        /// <summary>
        /// Null until the first launch, and set back to null by CleanUp.
        /// </summary>
        private Process qsgUpgradeToolProcess;
        /// <summary>
        /// The result is relative. The $FrequencyValue$ token is replaced by
        /// GraficEyeFirmwareUpgradeToolPath before use.
        /// </summary>
        private const string graficEyeFirmwareUpgradeToolPath =
            @"QuantumResi\qs_firmware_and_tools\GrafikEye\$FrequencyValue$" + @"\" + @"Grafik Eye QS Firmware Updater.exe";
        /// <summary>
        /// The constructor is private, so no code outside the class can create an instance with
        /// new.
        /// </summary>
        private GraficEyeFirmwareUpgradeToolHelper() { }
        private string GetUpgradeApplicationFullPath()
        {
            // Packaged runs look under a Firmware subfolder of the read-only files folder. Other
            // runs use the configured firmware folder directly.
            if (CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
            {
                return Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, @"Firmware", GraficEyeFirmwareUpgradeToolPath);
            }

            return Path.Combine(GulliverCoreConfiguration.Instance.FirmwareFolderPath, GraficEyeFirmwareUpgradeToolPath);
        }
        private string GetProcessWorkingDirectory()
        {
            string upgradeApplicationFullPath = GetUpgradeApplicationFullPath();
            // Cuts at the last backslash to drop the file name, leaving the tool's own folder. The
            // template always contains backslashes, so LastIndexOf never returns -1 here.
            return upgradeApplicationFullPath.Remove(upgradeApplicationFullPath.LastIndexOf(@"\"));
        }
        public string GraficEyeFirmwareUpgradeToolPath
        {
            get
            {
                // Any frequency other than the five listed falls back to the Freq868MHz value
                // string. The path therefore always names one of those five folders.
                string frequencyString = string.Empty;
                RFFrequencyType currentFrequency = ProjectModelView.GetInstance.RfProductFrequency;
                switch (currentFrequency)
                {
                    case RFFrequencyType.Freq868MHz:
                    case RFFrequencyType.Freq865_867MHz:
                    case RFFrequencyType.Freq915MHz:
                    case RFFrequencyType.Freq923_925MHz:
                    case RFFrequencyType.Freq924_928MHz:
                        frequencyString = ProjectModelView.GetInstance.RfProductFrequency.GetValueString();
                        break;
                    default:
                        frequencyString = RFFrequencyType.Freq868MHz.GetValueString();
                        break;
                }
                return graficEyeFirmwareUpgradeToolPath.Replace("$FrequencyValue$", frequencyString);
            }
        }
        public void DisplayQSGOSUpgradeToolPopUp()
        {
            // When the executable is missing, nothing happens and no message is shown.
            if (File.Exists(GetUpgradeApplicationFullPath()))
            {
                try
                {
                    // StartInfo is created only when the Process object is first created. The path
                    // and working directory are refreshed on every launch so that they follow the
                    // current project frequency.
                    if (qsgUpgradeToolProcess == null)
                    {
                        qsgUpgradeToolProcess = new Process();
                        qsgUpgradeToolProcess.StartInfo = new ProcessStartInfo();
                        qsgUpgradeToolProcess.StartInfo.UseShellExecute = true;
                    }
                    qsgUpgradeToolProcess.StartInfo.FileName = GetUpgradeApplicationFullPath();
                    // The working directory is set to the folder holding the updater
                    // executable.
                    qsgUpgradeToolProcess.StartInfo.WorkingDirectory = GetProcessWorkingDirectory();
                    qsgUpgradeToolProcess.Start();
                }
                catch (Exception)
                {
                    // Any exception from setup or Start is swallowed. CleanUp then disposes the
                    // process and calls the singleton's Cleanup.
                    CleanUp();
                }
            }
        }
        /// <summary>
        /// Uses the same existence test as the launch, so a true result means a launch will at
        /// least attempt to start.
        /// </summary>
        public bool CanUpgradeQSGOS()
        {
            return File.Exists(GetUpgradeApplicationFullPath());
        }
        public void CloseQSGUpgradeTool()
        {
            // Asks the main window to close only when a process exists and is still running.
            // Process.Close then releases the Process object's resources without killing the
            // program.
            if (qsgUpgradeToolProcess != null && !qsgUpgradeToolProcess.HasExited)
            {
                qsgUpgradeToolProcess.CloseMainWindow();
                qsgUpgradeToolProcess.Close();
            }
            // Runs even when no process was ever started.
            CleanUp();
        }
        private void CleanUp()
        {
            Singleton<GraficEyeFirmwareUpgradeToolHelper>.Cleanup();
            if (qsgUpgradeToolProcess != null)
            {
                qsgUpgradeToolProcess.Dispose();
                qsgUpgradeToolProcess = null;
            }
        }
    }
}
