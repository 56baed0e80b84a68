/*
 * Starts the program either with the WPF main window, when no arguments are given, or as a console
 * flasher driven by -name:value arguments. In console mode it parses and checks the arguments,
 * connects through a QSFlashTool, and waits on a volatile flag set by the discovery event. It then
 * validates the device, upgrade mode, file, operate signature and versions, in that order, and any
 * failed check prints an error and exits with code 1. Flashing progress arrives through events,
 * and the completion handler prints the result and ends the process, with code 0 only when no
 * device was dropped.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

namespace QS_Flash_Tool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        static QSFlashTool QSFlashTool;
        /// <summary>
        /// Volatile because they are set in event handlers and read by OnStartup's spin loops,
        /// which must observe each new value rather than a cached one.
        /// </summary>
        static volatile bool DiscoveryComplete;
        static volatile bool UpgradeComplete;
        /// <summary>
        /// Last percentage printed; starting at -1 makes the first report, even 0%, print.
        /// </summary>
        static int DisplayedUpgradePercentage;
        /// <summary>
        /// nCmdShow values for ShowWindow; SW_HIDE hides the console window when the UI starts.
        /// </summary>
        const int SW_HIDE = 0;
        const int SW_SHOW = 5;
        /// <summary>
        /// Process exit codes: 0 only when every device took the firmware, 1 for every argument,
        /// setup or upgrade failure.
        /// </summary>
        readonly static int SUCCESS_EXIT = 0;
        readonly static int ERROR_EXIT = 1;
        // Define default values for command line arguments
        readonly static int DEFAULT_BAUD_RATE = 115200;

        // Define all commands line arguments as strings
        readonly static string CLI_ARG_COM_PORT = "-com_port:";
        /// <summary>
        /// Each prefix is matched with StartsWith and the rest of the argument is its value, so
        /// -baud:9600 yields 9600; prefixes include the colon, so -baud alone counts as unknown.
        /// </summary>
        readonly static string CLI_ARG_BAUD_RATE = "-baud:";
        readonly static string CLI_ARG_DEVICE_ADDRESS = "-device_address:";
        readonly static string CLI_ARG_SINGLE_OR_FAMILY_UPGRADE = "-single_or_family:";
        readonly static string CLI_ARG_S19_FILE = "-s19_file:";
        readonly static string CLI_ARG_BLOCK_SYSTEM_COMMUNICATION = "-block_system_comm:";
        readonly static string CLI_ARG_USE_NEWEST_ALGORITHM = "-use_newest_algorithm:";
        readonly static string CLI_ARG_IGNORE_OP_SIG_WARNING = "-ignore_op_sig_warning:";
        /// <summary>
        /// Exact length required of -device_address for both a single device and a family.
        /// </summary>
        readonly static int SERIAL_NUMBER_AND_PRODUCT_ID_CHAR_LEN = 8;

        /// <summary>
        /// Win32 calls used only to hide the console window behind the UI.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Everything, including the whole upgrade, runs inside OnStartup; Shutdown is reached in
        /// window mode after the dialog closes, while console runs normally end through
        /// Environment.Exit in the completion handler.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (e.Args.Count() == 0)
            {
                IntPtr hWnd = GetConsoleWindow();

                // if we're using the UI, don't show the console
                ShowWindow(hWnd, SW_HIDE);

                // open the main window
                var mainWindow = new MainWindow();
                // ShowDialog blocks until the window closes, so Shutdown below follows right
                // after.
                mainWindow.ShowDialog();
            }
            else
            {
                // Values for use in command line mode
                bool multicastUpgrade;
                ENUM_UPGRADE_MODE upgradeMode;
                string comPort = null;
                int baudRate = DEFAULT_BAUD_RATE;
                string deviceAddress = null;
                string singleOrFamilyUpgrade = null;
                string s19FileLocation = null;
                bool blockCommunication = false;
                bool useNewestAlgorithm = false;
                bool ignoreOpSigWarning = false;

                // Output version number
                string majorVersionString = "";
                string minorVersionString = "";
                int version;

                version = (int)System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
                majorVersionString = version.ToString();
                version = (int)System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor;
                minorVersionString = version.ToString();
                Console.WriteLine(String.Format("Starting BRAVEBEX Flash Tool {0}.{1}", majorVersionString, minorVersionString));

                // Arguments are read in any order and a repeated one overrides the earlier value;
                // the first unknown argument exits at once.
                foreach (var arg in e.Args)
                {
                    if (arg.StartsWith(CLI_ARG_COM_PORT))
                    {
                        comPort = arg.Substring(CLI_ARG_COM_PORT.Length, arg.Length - CLI_ARG_COM_PORT.Length);
                    }
                    else if (arg.StartsWith(CLI_ARG_BAUD_RATE))
                    {
                        string  baudString = arg.Substring(CLI_ARG_BAUD_RATE.Length, arg.Length - CLI_ARG_BAUD_RATE.Length);
                        try
                        {
                            // Convert.ToInt32 throws on non-numbers and on values beyond int
                            // range; the value is not checked against the allowed baud list here,
                            // so Connect falls back to its default timeout for unlisted rates.
                            baudRate = Convert.ToInt32(baudString);
                        }
                        catch
                        {
                            Console.WriteLine("ERROR: Please enter an integer for Baud Rate");
                            Environment.Exit(ERROR_EXIT);
                        }
                    }
                    else if (arg.StartsWith(CLI_ARG_DEVICE_ADDRESS))
                    {
                        deviceAddress = arg.Substring(CLI_ARG_DEVICE_ADDRESS.Length, arg.Length - CLI_ARG_DEVICE_ADDRESS.Length);
                    }
                    else if (arg.StartsWith(CLI_ARG_SINGLE_OR_FAMILY_UPGRADE))
                    {
                        singleOrFamilyUpgrade = arg.Substring(CLI_ARG_SINGLE_OR_FAMILY_UPGRADE.Length, arg.Length - CLI_ARG_SINGLE_OR_FAMILY_UPGRADE.Length);
                    }
                    else if (arg.StartsWith(CLI_ARG_S19_FILE))
                    {
                        // Surrounding double quotes are stripped so a quoted path with spaces is
                        // still accepted.
                        s19FileLocation = arg.Substring(CLI_ARG_S19_FILE.Length, arg.Length - CLI_ARG_S19_FILE.Length).Trim('"');
                    }
                    else if (arg.StartsWith(CLI_ARG_BLOCK_SYSTEM_COMMUNICATION))
                    {
                        string blockString = arg.Substring(CLI_ARG_BLOCK_SYSTEM_COMMUNICATION.Length, arg.Length - CLI_ARG_BLOCK_SYSTEM_COMMUNICATION.Length);
                        try
                        {
                            // Convert.ToBoolean accepts only true or false, in any letter case;
                            // anything else, such as yes or 1, exits with an error.
                            blockCommunication = Convert.ToBoolean(blockString);
                        }
                        catch
                        {
                            Console.WriteLine("ERROR: Invalid value for block_system_comm. Please use true or false.");
                            Environment.Exit(ERROR_EXIT);
                        }
                    }
                    else if (arg.StartsWith(CLI_ARG_USE_NEWEST_ALGORITHM))
                    {
                        string algoString = arg.Substring(CLI_ARG_USE_NEWEST_ALGORITHM.Length, arg.Length - CLI_ARG_USE_NEWEST_ALGORITHM.Length);
                        try
                        {
                            useNewestAlgorithm = Convert.ToBoolean(algoString);
                        }
                        catch
                        {
                            Console.WriteLine("ERROR: Invalid value for use_newest_algorithm. Please use true or false.");
                            Environment.Exit(ERROR_EXIT);
                        }
                    }
                    else if (arg.StartsWith(CLI_ARG_IGNORE_OP_SIG_WARNING))
                    {
                        string ignoreString = arg.Substring(CLI_ARG_IGNORE_OP_SIG_WARNING.Length, arg.Length - CLI_ARG_IGNORE_OP_SIG_WARNING.Length);
                        try
                        {
                            ignoreOpSigWarning = Convert.ToBoolean(ignoreString);
                        }
                        catch
                        {
                            Console.WriteLine("ERROR: Invalid value for ignore_op_sig_warning. Please use true or false.");
                            Environment.Exit(ERROR_EXIT);
                        }
                    }
                    else {
                        // Also catches misspelled prefixes or a missing colon.
                        Console.WriteLine("ERROR: Unknown command line argument '" + arg + "'");
                        Environment.Exit(ERROR_EXIT);
                    }
                }
                // Validate critical arguments
                if (comPort == null)
                {
                    Console.WriteLine("ERROR: No COM port specified. Please specify COM port using '" + CLI_ARG_COM_PORT + "'");
                    Environment.Exit(ERROR_EXIT);
                }
                // Only the length is checked here; whether the address is a known device is
                // checked after discovery.
                if ((deviceAddress == null) || (deviceAddress.Length != SERIAL_NUMBER_AND_PRODUCT_ID_CHAR_LEN))
                {
                    Console.WriteLine("ERROR: Invalid or no deivce address given. Please specify device address using '" + CLI_ARG_DEVICE_ADDRESS + "'");
                    Environment.Exit(ERROR_EXIT);
                }
                // Compared case-insensitively, so Family or SINGLE are accepted; the same lowering
                // later sets multicastUpgrade.
                if ((singleOrFamilyUpgrade == null) || ((singleOrFamilyUpgrade.ToLower() != "family") && (singleOrFamilyUpgrade.ToLower() != "single")))
                {
                    Console.WriteLine("ERROR: Invalid selection of single or family. Please specify single or family using '" + CLI_ARG_SINGLE_OR_FAMILY_UPGRADE + "'");
                    Environment.Exit(ERROR_EXIT);
                }
                if (s19FileLocation == null)
                {
                    Console.WriteLine("ERROR: No s19 file specified. Please specify s19 file using '" + CLI_ARG_S19_FILE + "'");
                    Environment.Exit(ERROR_EXIT);
                }

                // Start connection to device
                QSFlashTool = new QSFlashTool(true);
                // Subscribed and the flag cleared before Connect, since Connect starts discovery
                // and a completion reported during it would otherwise be lost.
                QSFlashTool.DiscoveryStatusChanged += QSFlashTool_DiscoveryStatusChanged;
                DiscoveryComplete = false;
                bool connectResult = QSFlashTool.Connect(comPort, baudRate);
                // Attached after Connect but before any check or upgrade that could ask a
                // question.
                QSFlashTool.RequestUserFeedback += QSFlashTool_RequestUserFeedback;

                // validate that connection and discovery proceeded successfully
                if (!connectResult)
                {
                    // Connect has already printed the reason through DisplayError.
                    Environment.Exit(ERROR_EXIT);
                }
                // multicastUpgrade is passed, along with the address, to every later check and to
                // the upgrade itself.
                if (singleOrFamilyUpgrade.ToLower() == "family")
                {
                    multicastUpgrade = true;
                }
                else
                {
                    multicastUpgrade = false;
                }
                // Spin until the discovery for device finds 
                while (!DiscoveryComplete) ;

                // Validate Device Address
                if (!QSFlashTool.DoesDeviceExist(deviceAddress, multicastUpgrade))
                {
                    // Reached when DoesDeviceExist rejects the address for the chosen single or
                    // family scope.
                    Console.WriteLine("ERROR: Device address does not exist. Please check setup and arguments.");
                    Environment.Exit(ERROR_EXIT);
                }
                // Validate and get upgrade mode
                upgradeMode = QSFlashTool.GetUpgradeModeBasedOnUpgradeFeatures(blockCommunication, useNewestAlgorithm);
                if (!QSFlashTool.CheckUpgradeCompatibility(upgradeMode))
                {
                    // Case of upgrading device that doesn't support upgrade feature (fallback to old)
                    Console.WriteLine("Warning: Selected upgrade mode not supported. Reverting to old algorithm");
                    // Unsupported feature combinations fall back to OLD_ALGO with a warning
                    // instead of exiting.
                    upgradeMode = ENUM_UPGRADE_MODE.OLD_ALGO;
                }

                // validate the s19 file exists
                if (File.Exists(s19FileLocation) == false)
                {
                    // Checked before the signature and version checks, which are both given this
                    // path.
                    Console.WriteLine("ERROR: S19 File does not exist. Please check setup and arguments.");
                    Environment.Exit(ERROR_EXIT);
                }
                // validate the s19 file
                if (!QSFlashTool.ValidateS19OperateSignature(s19FileLocation, multicastUpgrade, deviceAddress) && !ignoreOpSigWarning)
                {
                    // A mismatch stops the run unless -ignore_op_sig_warning:true was given; with
                    // it the run goes on to the version checks.
                    Console.WriteLine("ERROR: Operate Signature doesn't match, stopping upgrade. If you would like to ignore please add -ignore_op_sig_warning:true to the arguments.");
                    Environment.Exit(ERROR_EXIT);
                }
                // Version checks run even when a signature mismatch was ignored; a failure exits
                // with no extra message here.
                if (!QSFlashTool.RunVersionChecks(s19FileLocation, multicastUpgrade, deviceAddress))
                {
                    Environment.Exit(ERROR_EXIT);
                }

                // Register for update events
                QSFlashTool.SendToBootStatusChanged += QSFlashTool_SendToBootStatusChanged;
                // Subscribed before StartUpgrade because QSFlashTool invokes these events directly
                // from the updater's reports.
                QSFlashTool.FwUpdateStatusChanged += QSFlashTool_FwUpdateStatusChanged;
                // start upgrade process
                UpgradeComplete = false;
                DisplayedUpgradePercentage = -1;
                Console.WriteLine("Starting Upgrade");
                // upgradeDevicesInBootOnly keeps its default of false.
                QSFlashTool.StartUpgrade(s19FileLocation, multicastUpgrade, deviceAddress, upgradeMode);
                // spin until upgrade complete
                while (!UpgradeComplete);
            }
            Shutdown();
        }

        /// <summary>
        /// Chooses the exit code from the final report: no drops exits 0, and drops with zero
        /// flashed exits 1; otherwise, for example 3 flashed and 1 dropped, it prints the count of
        /// 3 and the dropped entry and exits 1.
        /// </summary>
        private void upgradeCompleteMessage(int numberOfDevicesSuccessful, List<string> droppedDevices)
        {
            if (droppedDevices.Count == 0)
            {
                Console.WriteLine("Firmware successfully sent to every device!");
                Environment.Exit(SUCCESS_EXIT);
            }
            else
            {
                if (numberOfDevicesSuccessful == 0)
                {
                    Console.WriteLine("All devices dropped during update.");
                    Environment.Exit(ERROR_EXIT);
                }
                else
                {
                    Console.WriteLine("Successfully upgraded " + numberOfDevicesSuccessful.ToString() + " device(s).");
                    Console.WriteLine("Failed Serial Numbers:");
                    foreach (var device in droppedDevices)
                    {
                        Console.WriteLine(device);
                    }
                    Environment.Exit(ERROR_EXIT);
                }
            }
        }

        private void QSFlashTool_SendToBootStatusChanged(string bootStatus)
        {
            Console.WriteLine(bootStatus);
        }

        /// <summary>
        /// Completion goes to upgradeCompleteMessage, which exits the process; progress lines print
        /// only when the percentage changes, so reports of 12, 12, 13 give two lines.
        /// </summary>
        private void QSFlashTool_FwUpdateStatusChanged(bool upgradeComplete, int numDevicesBeingFlashed, int percentComplete, TimeSpan upgradeTime, List<string> droppedDevices)
        {
            if (upgradeComplete)
            {
                this.upgradeCompleteMessage(numDevicesBeingFlashed, droppedDevices);
                UpgradeComplete = upgradeComplete;
            }
            else
            {
                if (DisplayedUpgradePercentage != percentComplete)
                {
                    DisplayedUpgradePercentage = percentComplete;
                    Console.WriteLine("Flashing " + numDevicesBeingFlashed.ToString()+" Device(s)  --  " + percentComplete.ToString() + "%   --  Dropped " + droppedDevices.Count.ToString() + " Device(s) ");
                }
            }
        }

        /// <summary>
        /// Prints every status line; the flag is only ever set here, and OnStartup clears it before
        /// connecting.
        /// </summary>
        private void QSFlashTool_DiscoveryStatusChanged(bool discoveryComplete, string discoveryStatus)
        {
            Console.WriteLine(discoveryStatus);
            if (discoveryComplete)
            {
                DiscoveryComplete = true;
            }
        }

        /// <summary>
        /// QSFlashTool treats true as proceed, so an unattended run never stops on a question, but
        /// the question is still printed.
        /// </summary>
        private bool QSFlashTool_RequestUserFeedback(string question_to_ask)
        {
            // We ignore any request and provide a default on yes
            Console.WriteLine("WARNING: Ignored the following request for user feedback:");
            Console.WriteLine(question_to_ask);
            return true;
        }
    }
}
