/*
 * Sits between the window or command-line front end and the serial network, keeping one
 * connection, device manager and firmware updater at a time in static fields. Connect opens the
 * port, starts discovery and builds the updater, and the query and check methods then delegate to
 * those objects. StartUpgrade attaches progress handlers before flashing. Reports from the device
 * manager and updater are re-raised as this class's own events, so callers must subscribe before
 * the work that raises them. Disconnect ends any upgrade, stops discovery, detaches handlers and
 * drops all three objects so that a new Connect can succeed.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace QS_Flash_Tool
{
    class QSFlashTool
    {
        /// <summary>
        /// Static, so every instance shares one connection and one mode flag; the last constructed
        /// instance decides whether errors go to a message box or the console.
        /// </summary>
        static bool RunningInCommandLineMode = true;
        static AsyncLogging.SimpleAsyncLogger Logger = null;
        static NwkComm.NwkSerialComm NwkSerial = null;
        static QsDeviceManager.DeviceManager DeviceManager = null;
        static QsFirmwareUpdate QsFwUpdate = null;
        #region delegates
        // types of delegates
        public delegate void DiscoveryStatusChange(bool discoveryComplete, string discoveryStatus);
        public delegate void SendToBootStatusChange(string bootStatus);
        public delegate void FwUpdateStatusChange(bool upgradeComplete, int numDevicesBeingFlashed, int percentCompelte, System.TimeSpan upgradeTime, List<string> droppedDevices);
        public delegate void BlockingCheckBoxEnable(bool isEnabled);
        public delegate bool RequestUserFeedbackFunc(string question_to_ask);

        // instances of delegates
        public event DiscoveryStatusChange DiscoveryStatusChanged;
        public event SendToBootStatusChange SendToBootStatusChanged;
        public event FwUpdateStatusChange FwUpdateStatusChanged;
        public event BlockingCheckBoxEnable BlockingCheckBoxEnabled;
        public event RequestUserFeedbackFunc RequestUserFeedback;
        #endregion

        public QSFlashTool(bool runningInCommandLineMode)
        {
            RunningInCommandLineMode = runningInCommandLineMode;
            Logger = new AsyncLogging.SimpleAsyncLogger("<ProgramData>\\<Company>\\<AppName>\\Logs\\", "<AppNameUnderscores>_<Date>_<Time>.log");
        }
        /// <summary>
        /// Because the fields are static, finalizing any instance closes the shared port and clears
        /// the shared objects.
        /// </summary>
        ~QSFlashTool()
        {
            this.disconnectFromSerialPort();
        }
        /// <summary>
        /// Nulling all three objects is what lets the next Connect pass its already-open check; the
        /// port is closed only if one exists.
        /// </summary>
        void disconnectFromSerialPort()
        {
            if (NwkSerial != null)
                NwkSerial.Disconnect();
            NwkSerial = null;
            DeviceManager = null;
            
            QsFwUpdate = null;
        }

        /// <summary>
        /// Static and uses the shared Logger, so a QSFlashTool must have been constructed first;
        /// the message is written to the log before the message box or console line.
        /// </summary>
        public static void DisplayError(string errorToDisplay)
        {
            Logger.WriteToLogAndWait(errorToDisplay);
            if (!RunningInCommandLineMode)
            {
                System.Windows.MessageBox.Show(errorToDisplay);
            }
            else
            {
                Console.WriteLine(errorToDisplay);
            }
        }

        public bool QsFirmwareUpdate_RequestUserFeedback(string question_to_ask)
        {
            // request that the UI prompt the user to answer the provided question
            // return 'true' if the user decided to proceed with the firmware upgrade anyway
            return this.RequestUserFeedback(question_to_ask);
        }

        /// <summary>
        /// An empty list is still returned after the warning, so callers must handle zero ports
        /// themselves.
        /// </summary>
        public List<string> GetListOfAvailableComPortNames()
        {
            SerialPortExtensions.SerialPortDiscovery serialPortDiscovery = new SerialPortExtensions.SerialPortDiscovery();
            List<string> portNames = serialPortDiscovery.GetListOfAvailableComPortNames();
            if (portNames.Count == 0)
            {
                DisplayError("WARNING: No COM ports found!");
            }
            return portNames;
        }

        public int[] GetListOfAvailableBaudRates()
        {
            return NwkComm.NwkSerialComm.SERIAL_CONFIG_LIST_OF_ALLOWABLE_BAUD_RATES.Keys.ToArray();
        }
        
        /// <summary>
        /// Returns false instead of throwing: any failure while connecting, including an existing
        /// connection, is shown through DisplayError and the partly built objects are discarded.
        /// </summary>
        public bool Connect(string comPort, int baudRate, bool engineering_mode_enabled = false)
        {
            bool connection_success = true;

            try
            {
                // check if a port is already open (across all instances of this class!)
                if (NwkSerial == null && DeviceManager == null && QsFwUpdate == null)
                {
                    // we use the baud rate as an index into a table, to get how long we should wait for a ReadTimeout when waiting for a response
                    // or, if we don't recognize the baud rate index, use 500 as a default value
                    int millisecondReadTimeout;
                    if (!NwkComm.NwkSerialComm.SERIAL_CONFIG_LIST_OF_ALLOWABLE_BAUD_RATES.TryGetValue(baudRate, out millisecondReadTimeout))
                    {
                        millisecondReadTimeout = 500;
                    }

                    NwkSerial = new NwkComm.NwkSerialComm();
                    NwkSerial.Connect(comPort, baudRate, NwkComm.NwkSerialComm.RECOMMENDED_PACKET_THROTTLE_TIME_MSEC, true, millisecondReadTimeout);
                    // Attached after NwkSerial.Connect returns, so only later serial messages are
                    // passed to the log.
                    NwkSerial.WriteToLog += QSFlashTool_NewMessageToBeLogged;
                    DeviceManager = new QsDeviceManager.DeviceManager(NwkSerial, Logger, false);
                    // Subscribed before DiscoverDevices so no discovery report is missed; the
                    // handler raises DiscoveryStatusChanged directly, which must therefore already
                    // have a subscriber.
                    DeviceManager.ProgressUpdate += this.DeviceManager_ProgressUpdate;
                    // The pattern is eight hexadecimal characters, the same length the command
                    // line demands of a device address.
                    DeviceManager.DiscoverDevices(engineering_mode_enabled, "[A-Fa-f0-9]{8}");
                    QsFwUpdate = new QsFirmwareUpdate(DeviceManager, NwkSerial, Logger);
                    // Routes the updater's questions to this class's RequestUserFeedback event,
                    // whose answer is returned to the updater unchanged.
                    QsFwUpdate.RequestUserFeedback += this.QsFirmwareUpdate_RequestUserFeedback;
                }
                else
                {
                    // This refusal lands in the catch below, whose cleanup also disconnects the
                    // already open connection and clears the shared objects.
                    throw new Exception("ERROR: " + NwkSerial.GetCurrentConnectedComPort()+" is already open! Close the existing connection before opening a new one.");
                }
            }
            catch (Exception e)
            {
                DisplayError(e.Message);
                connection_success = false;
                this.Disconnect();
            }

            return connection_success;
        }

        #region Device Discovery

        private void DeviceManager_ProgressUpdate(object sender, QsDeviceManager.DiscoveryProgressUpdateEventArgs e)
        {
            this.DiscoveryStatusChanged(e.DiscoveryComplete, e.ProgressUpdate);
        }

        #endregion

        /// <summary>
        /// Order matters: the updater's cleanup runs while the port and managers still exist,
        /// handlers are detached next, and only then are the shared objects nulled. It can be
        /// called with nothing connected, since each step checks for null first.
        /// </summary>
        public void Disconnect()
        {
            if (QsFwUpdate != null)
                QsFwUpdate.EndFirmwareUpgradeAndPerformCleanupBasedOnUpgradeType();
            this.stopDeviceDiscovery();
            this.stopFirmwareUpgrade();
            this.disconnectFromSerialPort();
            GC.Collect();
        }

        /// <summary>
        /// This and the delegating methods below need a successful Connect; before it, or after
        /// Disconnect, DeviceManager and QsFwUpdate are null.
        /// </summary>
        public List<string> GetListOfDiscoveredDeviceInfo(bool engineering_mode_enabled)
        {
            return DeviceManager.GetListOfDiscoveredDeviceInfoForDisplay(engineering_mode_enabled);
        }

        public List<string> GetListOfDiscoveredDeviceGroups()
        {
            return DeviceManager.GetListOfDiscoveredDeviceGroupsForDisplay();
        }

        #region Firmware upgrade

        public bool ValidateS19OperateSignature(string s19FilePath, bool multicastUpgrade, string serialOrProductID)
        {
            return QsFwUpdate.ValidateS19OperateSignature(s19FilePath, multicastUpgrade, serialOrProductID);
        }

        /// <summary>
        /// Handlers are re-attached on every call, replacing any earlier copy, and removed only by stopFirmwareUpgrade; since they
        /// invoke SendToBootStatusChanged and FwUpdateStatusChanged directly, those events must
        /// have subscribers before this is called.
        /// </summary>
        public void StartUpgrade(string s19FilePath, bool multicastUpgrade, string serialOrProductId, ENUM_UPGRADE_MODE upgradeMode, bool upgradeDevicesInBootOnly = false)
        {
            QsFwUpdate.SendToBootUpdate -= this.QsFwUpdate_SendToBootUpdate;
            QsFwUpdate.ProgressUpdate -= this.QsFwUpdate_ProgressUpdate;
            QsFwUpdate.SendToBootUpdate += this.QsFwUpdate_SendToBootUpdate;
            QsFwUpdate.ProgressUpdate += this.QsFwUpdate_ProgressUpdate;
            QsFwUpdate.UpgradeDevices(s19FilePath, multicastUpgrade, serialOrProductId, upgradeMode, upgradeDevicesInBootOnly);
        }

        void stopFirmwareUpgrade()
        {
            if (QsFwUpdate != null)
            {
                // Stops the updater before detaching, so reports raised while stopping still reach
                // the front end.
                QsFwUpdate.StopFirmwareUpgrade();
                QsFwUpdate.SendToBootUpdate -= this.QsFwUpdate_SendToBootUpdate;
                QsFwUpdate.ProgressUpdate -= this.QsFwUpdate_ProgressUpdate;
            }
        }

        void stopDeviceDiscovery()
        {
            if (DeviceManager != null)
            {
                DeviceManager.StopDeviceDiscovery();
                DeviceManager.ProgressUpdate -= this.DeviceManager_ProgressUpdate;
            }
        }

        private void QsFwUpdate_ProgressUpdate(object sender, ProgressUpdateEventArgs e)
        {
            this.FwUpdateStatusChanged(e.UpgradeComplete, e.NumDevicesBeingFlashed, e.PercentCompelte, e.UpgradeTime, e.DroppedDevices);
        }

        private void QsFwUpdate_SendToBootUpdate(object sender, SendToBootUpdateEventArgs e)
        {
            // Maps a report to text: TimeLeft 0 gives the boot check message, otherwise Info wins
            // if set, else the countdown, so TimeLeft 5 without Info produces "Sending Devices to
            // Boot...5".
            if (e.TimeLeft == 0)
            {
                this.SendToBootStatusChanged("Checking that devices are in boot");
            }
            else
            {
                if (e.Info != null)
                {
                    this.SendToBootStatusChanged(e.Info);
                }
                else
                {
                    this.SendToBootStatusChanged("Sending Devices to Boot..." + e.TimeLeft.ToString());
                }
            }
        }

        #endregion

        public bool DiscoverNewUpgradeModeSupportOnNWK()
        {
            return QsFwUpdate.DiscoverNewUpgradeModeSupportOnNWK();
        }

        public bool DoesDeviceExist(string serialOrProductId, bool multicastUpgrade)
        {
            return DeviceManager.DoesDeviceExist(serialOrProductId, multicastUpgrade);
        }

        /// <summary>
        /// Either flag may be null; the mapping to a mode is done by QsFwUpdate, and App checks the
        /// result with CheckUpgradeCompatibility before flashing.
        /// </summary>
        public ENUM_UPGRADE_MODE GetUpgradeModeBasedOnUpgradeFeatures(bool? blockCommunication, bool? newAlgo)
        {
            return QsFwUpdate.GetUpgradeModeBasedOnUpgradeFeatures(blockCommunication, newAlgo);
        }

        public bool CheckUpgradeCompatibility(ENUM_UPGRADE_MODE upgradeMode)
        {
            return QsFwUpdate.CheckUpgradeCompatibility(upgradeMode);
        }

        /// <summary>
        /// App exits with its error code on false without adding a message of its own.
        /// </summary>
        public bool RunVersionChecks(string s19FilePath, bool multicastUpgrade, string serialOrProductId)
        {
            return QsFwUpdate.RunVersionChecks(s19FilePath, multicastUpgrade, serialOrProductId);
        }

        /// <summary>
        /// Attached to NwkSerial.WriteToLog in Connect, so every serial-layer message goes through
        /// the shared Logger.
        /// </summary>
        public void QSFlashTool_NewMessageToBeLogged(string message)
        {
            Logger.WriteToLogAndWait(message);
        }
    }
}
