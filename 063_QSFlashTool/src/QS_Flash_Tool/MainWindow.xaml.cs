/*
 * Drives the main window of the flash tool: it turns clicks into calls on one shared QSFlashTool
 * object and turns that object's events back into control updates. The constructor resets the
 * controls, creates the tool, subscribes to its events and fills the port and baud lists. Connect
 * runs synchronously on the UI thread, while discovery and upgrade progress arrive as events that
 * are marshalled through the Dispatcher. The Connect/Disconnect button's caption is the only
 * record of connection state, and it decides what a click does. The Go handler checks the
 * selection and the file, then starts the upgrade; its completion event shows a summary and
 * disconnects.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows.Shell;
using System.Linq;

namespace QS_Flash_Tool
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Toggled with Ctrl+E and saved on close; it is passed to Connect and to the
        /// discovered-device listing, so a change takes effect at the next connect or discovery.
        /// </summary>
        private bool EngineeringModeEnabledFlag = false;
        /// <summary>
        /// Static and named like its type, so every mention of QSFlashTool in this class means this
        /// one instance, created in the constructor.
        /// </summary>
        private static QSFlashTool QSFlashTool;
        readonly string BUTTON_TEXT_CONNECT = "Connect";
        readonly string BUTTON_TEXT_DISCONNECT = "Disconnect";
        readonly string BUTTON_TEXT_CONNECTING = "Connecting...";
        /// <summary>
        /// Captures the eight uppercase hex digits after "Serial: "; for an item containing
        /// "Serial: 0A1B2C3D" the captured group is "0A1B2C3D".
        /// </summary>
        readonly string FIND_SERIAL_REGEX = "Serial: ([A-F0-9]{8})";
        readonly string FIND_PRODUCT_ID_REGEX = "Product Id: ([A-F0-9]{8})";

        /// <summary>
        /// Order matters: controls exist only after InitializeComponent, and the lists are cleared
        /// before initializeGuiSerialPorts sets ItemsSource, because WPF does not allow ItemsSource
        /// while Items holds entries.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Gather version number to display
            String majorVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
            String minorVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString();
            labelAppTitle.Content = String.Format("QS Flash Tool {0}.{1}", majorVersion, minorVersion);

            // Clear dropdown box options and disable radio buttons
            clearAllGuiElementContents();

            resetGui();

            // The tool must exist before its events are subscribed and before the port and baud
            // lists are read from it.
            QSFlashTool = new QSFlashTool(false);
            subscribeToEvents();

            initializeGuiSerialPorts();

            // Pull settings from last run
            this.EngineeringModeEnabledFlag = QS_Flash_Tool.Properties.Settings.Default.EngineeringModeEnabled;
            UpdateFormTitleToIndicateEngineeringModeStatus();
        }

        private void subscribeToEvents()
        {
            QSFlashTool.DiscoveryStatusChanged += QSFlashTool_DiscoveryStatusChanged;
            QSFlashTool.SendToBootStatusChanged += QSFlashTool_SendToBootStatusChanged;
            QSFlashTool.FwUpdateStatusChanged += QSFlashTool_FwUpdateStatusChanged;
            QSFlashTool.BlockingCheckBoxEnabled += QSFlashTool_BlockingCheckBoxEnabled;
            QSFlashTool.RequestUserFeedback += QSFlashTool_RequestUserFeedback;
        }

        /// <summary>
        /// Answers a yes/no question for the tool; true only when the user picks Yes, and false for
        /// any other result.
        /// </summary>
        private bool QSFlashTool_RequestUserFeedback(string question_to_ask)
        {
            MessageBoxResult result = MessageBox.Show(question_to_ask, "Ok?", MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Goes straight to the checkbox without the Dispatcher, unlike the status handlers below.
        /// </summary>
        private void QSFlashTool_BlockingCheckBoxEnabled(bool enable)
        {
            checkBoxBlockSystemCommunicationEnabled(enable);
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the thread raising this event waits until the
        /// controls are updated and, on completion, until the summary box is dismissed.
        /// </summary>
        private void QSFlashTool_FwUpdateStatusChanged(
            bool upgradeComplete, 
            int numDevicesBeingFlashed, 
            int percentComplete,
            TimeSpan upgradeTime,
            List<String> droppedDevices)
        {
            if (upgradeComplete)
            {
                this.Dispatcher.Invoke(() =>
                {
                    labelProgressOrResults.Content = "Upgrade Complete";
                    progressBarUpgradeProgress.Value = 100;
                    taskBarIcon.ProgressValue = 1;

                    // The modal summary sets a taskbar state that shows only while the box is
                    // open; the two lines after it clear that state once it closes.
                    upgradeCompleteMessage(numDevicesBeingFlashed, droppedDevices);

                    taskBarIcon.ProgressValue = 0;
                    taskBarIcon.ProgressState = TaskbarItemProgressState.None;

                    // The button reads Disconnect at this point, so this call takes the Disconnect
                    // branch: it closes the port and resets every control, including the file
                    // path.
                    buttonConnectDisconnect_Click(null, new RoutedEventArgs());
                });
            }
            else
            {
                // Hours are folded into minutes; 1 h 5 min 7 s is shown as "65 min, 7 sec".
                String elapsed_time = $"{(upgradeTime.Hours * 60) + upgradeTime.Minutes} min, {upgradeTime.Seconds} sec";

                this.Dispatcher.Invoke(() =>
                {
                    taskBarIcon.ProgressState = TaskbarItemProgressState.Normal;
                    labelProgressOrResults.Content = "Flashing " + numDevicesBeingFlashed.ToString() + " Device(s)  --  " + percentComplete + "%  --  " + elapsed_time + "  --  Dropped " + droppedDevices.Count().ToString() + " Device(s) ";
                    progressBarUpgradeProgress.Value = percentComplete;

                    // The taskbar value takes a fraction from 0 to 1, so 42 % becomes 0.42; at 0 %
                    // the last value is left unchanged.
                    if (percentComplete > 0)
                    {
                        taskBarIcon.ProgressValue = (percentComplete / 100.0);
                    }
                });
            }
        }

        private void QSFlashTool_SendToBootStatusChanged(String bootStatus)
        {
            this.Dispatcher.Invoke(() =>
            {
                labelProgressOrResults.Content = bootStatus;
            });
        }

        /// <summary>
        /// The status text is shown on every call; the device list is built only once the tool
        /// reports that discovery is complete.
        /// </summary>
        private void QSFlashTool_DiscoveryStatusChanged(bool discoveryComplete, String discoveryStatus)
        {
            this.Dispatcher.Invoke(() =>
            {
                labelDiscoveryStatus.Content = discoveryStatus;
            });

            if (discoveryComplete)
            {
                List<String> items_to_add_to_dropdown_box_device_info = QSFlashTool.GetListOfDiscoveredDeviceInfo(EngineeringModeEnabledFlag);
                List<String> items_to_add_to_dropdown_box_device_group = QSFlashTool.GetListOfDiscoveredDeviceGroups();

                // Single devices and whole-family entries are merged and sorted together, so group
                // entries sit in alphabetical order among the devices rather than in a block of
                // their own.
                List<String> all_discovered_items = items_to_add_to_dropdown_box_device_info.Concat(items_to_add_to_dropdown_box_device_group).ToList();
                all_discovered_items.Sort();

                this.Dispatcher.Invoke(() =>
                {
                    foreach (var device in all_discovered_items)
                    {
                        comboBoxSelectedDevices.Items.Add(device);
                    }
                });

                //If things were discovered, fill out the available device dropdown
                if (comboBoxSelectedDevices.Items.Count > 0)
                {
                    // Choosing index 0 also raises SelectionChanged, which sets the boot-only
                    // checkbox to match the first entry; Go stays disabled when nothing was found.
                    this.Dispatcher.Invoke(() =>
                    {
                        comboBoxSelectedDevices.SelectedIndex = 0;
                        deviceSelectComboBoxEnabled(true);
                        goButtonEnabled(true);
                    });
                }
            }
        }

        /// <summary>
        /// Used once, from the constructor; the later resetGui covers the same controls again and
        /// sets the remaining ones.
        /// </summary>
        private void clearAllGuiElementContents()
        {
            comboBoxComPort.Items.Clear();
            comboBoxComBaudRate.Items.Clear();
            labelDiscoveryStatus.Content = "";
            comboBoxSelectedDevices.Items.Clear();

            deviceSelectComboBoxEnabled(false);
            goButtonEnabled(false);
            bootUpgradeOnlyCheckboxChecked(false);
            bootUpgradeOnlyCheckboxEnabled(false);
            labelProgressOrResults.Content = "";
        }

        /// <summary>
        /// An empty port list makes SelectedIndex -1, which leaves nothing selected, so Connect
        /// reports that no COM port is chosen.
        /// </summary>
        private void initializeGuiSerialPorts()
        {
            //Get COM ports and display the options
            List<String> serialPortOptions = QSFlashTool.GetListOfAvailableComPortNames();
            comboBoxComPort.ItemsSource = serialPortOptions;

            // Select the last serial port used, default to last if it is no longer available
            String savedSelectedSerialPort;
            savedSelectedSerialPort = QS_Flash_Tool.Properties.Settings.Default.LastSelectedSerialPort;
            if (serialPortOptions.Contains(savedSelectedSerialPort))
            {
                comboBoxComPort.SelectedValue = savedSelectedSerialPort;
            }
            else
            {
                // The last port in the list is the fallback when the saved port is missing.
                comboBoxComPort.SelectedIndex = comboBoxComPort.Items.Count - 1;
            }

            //Get baud rates and display the options
            int[] baudRates = QSFlashTool.GetListOfAvailableBaudRates();
            comboBoxComBaudRate.ItemsSource = baudRates;
            // The last baud rate in the list is always the starting choice; no baud rate is saved
            // between runs.
            comboBoxComBaudRate.SelectedIndex = comboBoxComBaudRate.Items.Count - 1;
        }

        /// <summary>
        /// Saves the engineering flag and port; when no port is selected, the port saved on the
        /// previous run is kept.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Save settings upon exit
            QS_Flash_Tool.Properties.Settings.Default.EngineeringModeEnabled = EngineeringModeEnabledFlag;
            if (comboBoxComPort.SelectedValue != null)
            {
                QS_Flash_Tool.Properties.Settings.Default.LastSelectedSerialPort = comboBoxComPort.SelectedValue.ToString();
            }
            QS_Flash_Tool.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Runs after Closing has saved settings, so the port is released last whatever state the
        /// window was in.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            QSFlashTool.Disconnect();
        }

        private void buttonS19PathBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            dialog.DefaultExt = ".s19";
            dialog.Filter = "SREC Files (*.s19; *.srec)|*.s19;*.S19;*.srec;*.SREC|All Files (*.*)|*.*";

            // ShowDialog returns a nullable bool, so only an explicit true (OK) changes the path;
            // cancel keeps the previous text.
            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                textBoxS19Path.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Uses the button caption as the connection state: "Connect" connects, "Disconnect"
        /// disconnects, and "Connecting..." or any other text shows an error and puts the caption
        /// back to Connect.
        /// </summary>
        private void buttonConnectDisconnect_Click(object sender, RoutedEventArgs e)
        {
            // CONNECT TO SELECTED SERIAL PORT
            if ((string)buttonConnectDisconnect.Content == BUTTON_TEXT_CONNECT)
            {

                // Check if a COM port is selected.
                if (this.comboBoxComPort.SelectedIndex < 0)
                {
                    MessageBox.Show("ERROR: No COM Port selected.");
                    return;
                }

                // Check if a baud rate is selected.
                if (comboBoxComBaudRate.SelectedIndex < 0)
                {
                    MessageBox.Show("ERROR: No baud rate selected.");
                    return;
                }

                String selectedComPort = this.comboBoxComPort.SelectedItem.ToString();
                // Baud items are ints, so ToString and Parse convert back to the same number.
                int selectedBaudRate = int.Parse(comboBoxComBaudRate.SelectedItem.ToString());

                // The CONNECTING update is drawn before Connect blocks the UI thread; a failed
                // connect falls back to the DISCONNECTED layout.
                updateGuiForConnectionState(ENUM_CONNECTION_STATE.CONNECTING);
                if (QSFlashTool.Connect(selectedComPort, selectedBaudRate, EngineeringModeEnabledFlag))
                {
                    updateGuiForConnectionState(ENUM_CONNECTION_STATE.CONNECTED);
                }
                else
                {
                    updateGuiForConnectionState(ENUM_CONNECTION_STATE.DISCONNECTED);
                }
            }
            // DISCONNECT FROM CURRENT PORT
            else if ((string)buttonConnectDisconnect.Content == BUTTON_TEXT_DISCONNECT)
            {
                // Disconnect from current port
                QSFlashTool.Disconnect();
                updateGuiForConnectionState(ENUM_CONNECTION_STATE.DISCONNECTED);
            }
            // UNKNOWN BUTTON CLICK
            else
            {
                MessageBox.Show("INTERNAL ERROR: Unknown button click for 'Connect' button.");
                buttonConnectDisconnect.Content = BUTTON_TEXT_CONNECT;
            }
        }

        /// <summary>
        /// Steps run in order and any failed check returns before setupGUIForUpgrade, so the
        /// controls stay enabled and the user can correct the choice and retry.
        /// </summary>
        private void buttonGo_Click(object sender, RoutedEventArgs e)
        {
            //Get file path string
            String firmwareFilePath = this.textBoxS19Path.Text;

            //Get Upgrade Mode
            ENUM_UPGRADE_MODE upgradeMode = QSFlashTool.GetUpgradeModeBasedOnUpgradeFeatures(this.checkBoxBlockSystemCommunication.IsChecked, this.checkBoxUseNewestAlgorithm.IsChecked);

            //Gather the device serial number, product id, or mac address from the string
            String deviceSerialProductMAC = null;
            //if "--All*" is in the string, then search for product ID pattern
            bool entireFamilySelected = this.comboBoxSelectedDevices.SelectedValue.ToString().Contains("--All");

            // A whole-family entry is identified by its Product Id, a single device by its Serial;
            // the same variable carries either to the validation and upgrade calls, with
            // entireFamilySelected saying which one it is.
            if (entireFamilySelected)
            {
                Regex regExProductId = new Regex(FIND_PRODUCT_ID_REGEX);
                Match matchProductId = regExProductId.Match(this.comboBoxSelectedDevices.SelectedValue.ToString());
                if (matchProductId.Success)
                {
                    deviceSerialProductMAC = matchProductId.Groups[1].Value;
                }
            }
            else
            {
                Regex regExSerialProductID = new Regex(FIND_SERIAL_REGEX);
                Match matchSerialProductID = regExSerialProductID.Match(this.comboBoxSelectedDevices.SelectedValue.ToString());
                if (matchSerialProductID.Success)
                {
                    deviceSerialProductMAC = matchSerialProductID.Groups[1].Value;
                }
            }

            if (null == deviceSerialProductMAC)
            {
                MessageBox.Show("Cannot find serial number or product id in selected device. Not starting upgrade");
                return;
            }

            //Confirm the selected file path exists
            if (!File.Exists(firmwareFilePath))
            {
                MessageBox.Show(Application.Current.MainWindow, "File does not exist! Check file path.");
                return;
            }

            // A signature mismatch can be overridden; choosing Yes writes a warning to the tool's
            // log and carries on to the version checks.
            if (!(QSFlashTool.ValidateS19OperateSignature(firmwareFilePath, entireFamilySelected, deviceSerialProductMAC)))
            {
                if (MessageBoxResult.No == MessageBox.Show(Application.Current.MainWindow, "Operate Signature in s19 file does not match signature of the device type selected or could not be found. Device may get stuck in boot if you proceed. \n\n Proceed anyway?", "S19 File Warning", MessageBoxButton.YesNo))
                {
                    return;
                }
                else
                {
                    QSFlashTool.QSFlashTool_NewMessageToBeLogged("[MainWindow] WARNING - User Continued Upgrade with OP Sig Mismatch");
                }
            }

            // A false result stops the upgrade here without a further message from this handler.
            if (!QSFlashTool.RunVersionChecks(firmwareFilePath, entireFamilySelected, deviceSerialProductMAC))
            {
                return;
            }

            //Determine if the 'boot upgrade only' checkbox was set (to choose decision path later)
            bool shouldUpdateBootOnly = false;
            // IsChecked is a nullable bool, so comparing with true treats an undetermined state as
            // unchecked.
            if (true == this.checkboxUpgradeBootOnly.IsChecked)
            {
                shouldUpdateBootOnly = true; 
            }

            //Update the GUI
            setupGUIForUpgrade();

            // StartUpgrade returns control to the UI; progress and completion come back through
            // FwUpdateStatusChanged.
            QSFlashTool.StartUpgrade(firmwareFilePath, entireFamilySelected, deviceSerialProductMAC, upgradeMode, shouldUpdateBootOnly);
        }

        private enum ENUM_CONNECTION_STATE
        {
            CONNECTING,
            CONNECTED,
            DISCONNECTED
        }

        /// <summary>
        /// Drives the connect controls through a connect cycle; CONNECTING clears the device list
        /// so a new discovery does not append to old entries.
        /// </summary>
        private void updateGuiForConnectionState(ENUM_CONNECTION_STATE connectionState)
        {
            switch (connectionState)
            {
                case ENUM_CONNECTION_STATE.CONNECTING:
                    serialPortConnectDisconnectButtonEnabled(false);
                    serialPortSelectionsEnabled(false);
                    serialPortConnectButtonTextDisplay(BUTTON_TEXT_CONNECTING);
                    this.comboBoxSelectedDevices.Items.Clear();
                    break;
                case ENUM_CONNECTION_STATE.CONNECTED:
                    serialPortSelectionsEnabled(false);
                    serialPortConnectDisconnectButtonEnabled(true);
                    serialPortConnectButtonTextDisplay(BUTTON_TEXT_DISCONNECT);
                    break;
                case ENUM_CONNECTION_STATE.DISCONNECTED:
                    serialPortSelectionsEnabled(true);
                    serialPortConnectDisconnectButtonEnabled(true);
                    resetGui();
                    serialPortConnectButtonTextDisplay(BUTTON_TEXT_CONNECT);
                    break;
            }

            // Waits until the dispatcher reaches ContextIdle priority, so pending layout and
            // rendering run first; this lets the new caption and disabled controls show before a
            // blocking Connect call.
            this.Dispatcher.Invoke((Action)(() => { }), DispatcherPriority.ContextIdle);
        }

        private void serialPortSelectionsEnabled(bool inputEnabled)
        {
            comboBoxComPort.IsEnabled = inputEnabled;
            comboBoxComBaudRate.IsEnabled = inputEnabled;
        }

        private void serialPortConnectDisconnectButtonEnabled(bool inputEnabled)
        {
            // Enabling the 'Connect' button
            buttonConnectDisconnect.IsEnabled = inputEnabled;
        }

        private void deviceSelectComboBoxEnabled(bool inputEnabled)
        {
            comboBoxSelectedDevices.IsEnabled = inputEnabled;
        }

        private void browseButtonEnabled(bool inputEnabled)
        {
            buttonS19PathBrowse.IsEnabled = inputEnabled;
        }

        private void s19PathTextBoxEnabled(bool inputEnabled)
        {
            textBoxS19Path.IsEnabled = inputEnabled;
        }

        private void goButtonEnabled(bool inputEnabled)
        {
            buttonGo.IsEnabled = inputEnabled;
        }

        /// <summary>
        /// Does nothing if the checkbox field is null.
        /// </summary>
        private void bootUpgradeOnlyCheckboxEnabled(bool inputEnabled)
        {
            if (null != checkboxUpgradeBootOnly)
            {
                this.checkboxUpgradeBootOnly.IsEnabled = inputEnabled;
            }
        }

        private void checkBoxUseNewestAlgorithmEnabled(bool inputEnabled)
        {
            checkBoxUseNewestAlgorithm.IsEnabled = inputEnabled;
        }

        private void checkBoxBlockSystemCommunicationEnabled(bool inputEnabled)
        {
            checkBoxBlockSystemCommunication.IsEnabled = inputEnabled;
        }

        /// <summary>
        /// Locks the target, the file and Go while flashing; they are unlocked only by resetGui,
        /// which runs on the disconnect after completion.
        /// </summary>
        private void setupGUIForUpgrade()
        {
            //Disable the dropdown box to block user from changing the device selection
            deviceSelectComboBoxEnabled(false);

            //Disable the 'Browse' button
            browseButtonEnabled(false);

            //Disable the s19 path text box to dissuade them from typing a file directly
            s19PathTextBoxEnabled(false);

            //Disable the button to preventing them from clicking it multiple times
            goButtonEnabled(false);

            //Disable the 'boot upgrade only' checkbox to prevent them from changing it mid-flash
            bootUpgradeOnlyCheckboxEnabled(false);
        }

        /// <summary>
        /// Runs at start-up and on every disconnect; Go and the device list stay disabled until
        /// discovery fills the list again, and the firmware path is cleared, so each session starts
        /// with a new file choice.
        /// </summary>
        private void resetGui()
        {
            //Disable the dropdown box to block user from changing the device selection
            deviceSelectComboBoxEnabled(false);

            //Enable the 'Browse' button
            browseButtonEnabled(true);

            //Enable the s19 path text box
            s19PathTextBoxEnabled(true);

            //Re disable the button to preventing them from clicking it multiple times
            goButtonEnabled(false);

            //Disable the 'boot upgrade only' checkbox (It will get enabled later if they select a product)
            bootUpgradeOnlyCheckboxEnabled(false);

            //Uncheck the 'boot upgrade only' checkbox
            bootUpgradeOnlyCheckboxChecked(false);

            //Disable the "Use newest algo" checkbox
            checkBoxUseNewestAlgorithmEnabled(false);
            checkBoxUseNewestAlgorithm.IsChecked = false;  //Do not check by default

            //Disable the "Block system comm" checkbox
            checkBoxBlockSystemCommunicationEnabled(false);
            checkBoxBlockSystemCommunication.IsChecked = false; //Do not check by default

            //Clear any upgrade progress status results:
            labelDiscoveryStatus.Content = "";

            //Clear the 'Selected Device' drop down
            comboBoxSelectedDevices.Items.Clear();

            //Clear the progress label
            labelProgressOrResults.Content = "";

            //Reset the progress bar
            progressBarUpgradeProgress.Value = 0;

            //Clear out the s19 path
            textBoxS19Path.Text = "";
        }

        private void bootUpgradeOnlyCheckboxChecked(bool checkedValue)
        {
            if (null != checkboxUpgradeBootOnly)
            {
                this.checkboxUpgradeBootOnly.IsChecked = checkedValue;
            }
        }

        /// <summary>
        /// The checks run in order, so an empty dropped list always gives the full-success message,
        /// whatever the count passed in.
        /// </summary>
        private void upgradeCompleteMessage(int numberOfDevicesSuccessful, List<String> droppedDevices)
        {
            String messageText = "";
            if(droppedDevices.Count == 0)
            {
                messageText = "Firmware successfully sent to every device!";
                taskBarIcon.ProgressState = TaskbarItemProgressState.Indeterminate;
            }
            else if(numberOfDevicesSuccessful == 0)
            {
                messageText = "All devices dropped during update.";
                taskBarIcon.ProgressState = TaskbarItemProgressState.Error;
            }
            else
            {
                taskBarIcon.ProgressState = TaskbarItemProgressState.Paused;
                // For example 3 flashed and 1 dropped gives "Successfully sent firmware to 3
                // device(s)." followed by the one failed serial on its own line.
                messageText = "Successfully sent firmware to " + numberOfDevicesSuccessful.ToString() + " device(s).\n\nFailed Serial Numbers:";

                foreach (var droppedDevice in droppedDevices)
                {
                    messageText += "\n" + droppedDevice;
                }
            }

            MessageBox.Show(Application.Current.MainWindow, messageText);
        }

        private void serialPortConnectButtonTextDisplay(String textToDisplayOnButton)
        {
            buttonConnectDisconnect.Content = textToDisplayOnButton;
        }

        /// <summary>
        /// Modifiers must equal Control alone, so Ctrl+Shift+E or Ctrl+Alt+E does not toggle the
        /// mode.
        /// </summary>
        private void QS_Flash_Tool_MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Engineering Mode - Ctrl-E
            if ((Keyboard.Modifiers == ModifierKeys.Control) && (e.Key == Key.E))
            {
                this.EngineeringModeEnabledFlag = !this.EngineeringModeEnabledFlag;
                this.UpdateFormTitleToIndicateEngineeringModeStatus();
            }
        }

        /// <summary>
        /// Changes only the window title; the version label set in the constructor is left as it
        /// is.
        /// </summary>
        private void UpdateFormTitleToIndicateEngineeringModeStatus()
        {
            if (this.EngineeringModeEnabledFlag)
            {
                this.Title = String.Format("QS Flash Tool - Engineering Mode");
            }
            else
            {
                this.Title = String.Format("QS Flash Tool");
            }
        }

        /// <summary>
        /// The IsInitialized check ignores selection changes raised before the main window has
        /// finished initializing.
        /// </summary>
        private void comboBoxSelectedDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Application.Current.MainWindow.IsInitialized)
            {
                //Determine device name and group (entire family selected);
                try
                {
                    ComboBox comboBox = sender as ComboBox;
                    if (null != comboBox)
                    {
                        // Clearing the list raises this event with no selected item; the empty
                        // text then counts as a single device, so the boot-only checkbox is
                        // unchecked and disabled.
                        String selectedItemText = comboBox.SelectedItem != null ? comboBox.SelectedItem.ToString() : "";
                        bool entireFamilySelected = false;
                        // Only entries containing "--All " with the trailing space are treated as
                        // a family here, and only then can the boot-only checkbox be enabled.
                        if (selectedItemText.Contains("--All "))
                        {
                            entireFamilySelected = true;
                        }
                        else
                        {
                            //Uncheck the 'boot-upgrade-only' check box if they are not flashing a group
                            bootUpgradeOnlyCheckboxChecked(false);
                        }

                        //Enable the 'boot-upgrade-only' check box only if they are flashing a group
                        bootUpgradeOnlyCheckboxEnabled(entireFamilySelected);
                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
