/*
 * Checks a record-format image file against the target devices, then upgrades one device, or every
 * device sharing a product ID, over the serial link to the NWK. The public check methods read the
 * file before any transfer happens. UpgradeDevices then starts a background thread that resets the
 * targets and keeps only those that report a boot revision. For a blocking upgrade it first seizes
 * the NWK, then streams every record of the file with per-device acknowledgement and retries. All
 * working state is held in static fields, so only one upgrade can run at a time and every instance
 * shares the logger, serial link and device manager from the last constructor call. Progress and
 * boot-wait events are raised on the worker thread, and
 * EndFirmwareUpgradeAndPerformCleanupBasedOnUpgradeType releases the NWK and stops the watchdog
 * refresh timer afterwards.
 */
#pragma warning disable IDE1006 // Naming Styles

using AsyncLogging;
using NwkComm;
using QsDeviceManager;
using AutoCloseMessageBox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Diagnostics;
using System.Text;

namespace QS_Flash_Tool
{
    /// <summary>
    /// Instances carry only the event subscriptions; everything an upgrade run reads and writes is
    /// static, so a second instance shares and overwrites the same state.
    /// </summary>
    internal class QsFirmwareUpdate
    {
        /*** CONSTANTS ***/
        private const uint HARDWARE_BYTE_BITMASK = 0xFF00;

        /// <summary>
        /// Address and expected bytes are compared as hex text taken from the image file, not as
        /// numbers.
        /// </summary>
        private const string NWK_BOOT_OP_SIG_ADDR = "0000040C";
        private const string NWK_BOOT_OP_SIG = "4E5742";

        /// <summary>
        /// Compared as hex text against the 4 bytes read at the device's constants-valid address;
        /// an exact match marks the file as a valid constants image.
        /// </summary>
        private const string STM32_SHADE_CONSTANTS_VALID_CODE = "477A45C0";
        private const int STM32_SHADE_CONSTANTS_VALID_LENGTH_BYTES = 4;

        /// <summary>
        /// A device whose hardware byte prints as this value skips the change-of-device-type prompt
        /// in RunVersionChecks.
        /// </summary>
        private const string STM32_SHADE_INVALID_CONSTANTS_HARDWARE_BYTE = "50";

        /// <summary>
        /// Extra single-device attempts per record after the first, shared send; with 2, a device
        /// that misses the shared send gets two more tries before it is dropped.
        /// </summary>
        private const int RETRY_COUNT = 2;
        private const int S_REC_RETRY_TIMEOUT_MSEC = 10000;
        /// <summary>
        /// Only the last record of the file waits this long, and only because each device is sent
        /// that record on its own.
        /// </summary>
        private const int FINAL_S_RECORD_RESPONSE_TIMEOUT = 20000;

        private const int AUTO_MESSAGE_BOX_CLOSE_TIMEOUT_IN_MS = 10000;


        /// <summary>
        /// Compared against the product ID (the given one when multicasting, otherwise the one
        /// looked up for the serial) to decide whether the NWK revision checks apply.
        /// </summary>
        private const string NWK_PRODUCT_ID = "06010000";
        /// <summary>
        /// RunVersionChecks reads only the REV_2 bit; a file without it cannot go to a NWK already
        /// at 2108 or above.
        /// </summary>
        private const int REV_2_NEW_MEMORY_MASK = 0x01;
        private const int REV_3_NEW_MEMORY_MASK = 0x02;
        /// <summary>
        /// The code-revision block is 4 bytes, which is 8 hex characters: major at characters 0–1,
        /// minor at 4–5, memory bitmap at 6–7.
        /// </summary>
        private const int NWK_CODE_REV_BYTE_LEN = 4;
        private const int NWK_OS_MAJOR_CHAR_OFFSET = 0;
        private const int NWK_OS_MINOR_CHAR_OFFSET = 4;
        /// <summary>
        /// Evaluates to 0 + 4 + 2 = 6, so the bitmap is the last two of the eight characters;
        /// characters 2–3 are never read.
        /// </summary>
        private const int NWK_NEW_MEMORY_BITMAP_CHAR_OFFSET = 0 + NWK_OS_MINOR_CHAR_OFFSET + NWK_OS_MINOR_CHAR_LEN;
        private const int NWK_OS_MAJOR_CHAR_LEN = 2;
        private const int NWK_OS_MINOR_CHAR_LEN = 2;
        private const int NWK_NEW_MEMORY_BITMAP_CHAR_LEN = 2;
        private const string NWK_CODE_REV_ADDR = "00020410";
        /// <summary>
        /// Revisions are compared as major shifted left by 8 OR minor, so 8.37 is 8 × 256 + 37 =
        /// 2085 and 8.57 is 2048 + 57 = 2105; the range is inclusive at both ends.
        /// </summary>
        private const int SUSPECT_NWK_S19_LOW_VERSION = 2085; //8.37
        private const int SUSPECT_NWK_S19_HIGH_VERSION = 2105; //8.57

        /// <summary>
        /// By the same packing, 8 × 256 + 60 = 2108.
        /// </summary>
        private const int NWK_S19_NEW_VERSION_BIT_VERSION = 2108; //8.60
        private const int NWK_S19_NEW_HARDWARE_BIT_VERSION = 2118; //8.70

        /// <summary>
        /// Widths are in hex characters, so S1 has a 2-byte address, S2 a 3-byte address and S3 a
        /// 4-byte address.
        /// </summary>
        private const int S1_REC_ADDRESS_CHAR_LEN = 4;
        private const int S2_REC_ADDRESS_CHAR_LEN = 6;
        private const int S3_REC_ADDRESS_CHAR_LEN = 8;

        private const int CHAR_PER_BYTE = 2;
        /// <summary>
        /// In a line such as "S1130400…", characters 2–3 hold the byte count and the address starts
        /// at character 4.
        /// </summary>
        private const int S_REC_ADDR_CHAR_OFFSET = 4;
        private const int S_REC_LENGTH_CHAR_OFFSET = 2;

        private const int S_REC_CHECKSUM_BYTE_LEN = 1;
        private const int OP_SIG_BYTE_LEN = 3;

        private const string CMD_FILE_TRANSFER = "06";

        private const string SCMD_TRANSFER_DEVICE_RESET = "30";

        private const string SCMD_TRANSFER_COMPRESSED_S_RECORD = "13";

        private const string CMD_DEVICE_DIAGNOSTICS = "01";

        private const string SCMD_DEVDIAG_REQUEST_BOOT_REVISION = "18";

        /// <summary>
        /// The keys are "0" followed by the record's type digit, the two-character form built in
        /// getDataRecordAddressLength.
        /// </summary>
        private static readonly List<string> SIXTEEN_BIT_S_REC_TYPES = new List<string> { "00", "01", "09", "0A", "0B", "0D" };
        private static readonly List<string> TWENTY_FOUR_BIT_S_REC_TYPES = new List<string> { "02", "08", "0C", "0E" };
        private static readonly List<string> THIRTY_TWO_BIT_S_REC_TYPES = new List<string> { "03", "07", "0F" };
        /// <summary>
        /// Only these types carry an address width for the acknowledgement check; any other type
        /// gets width 0.
        /// </summary>
        private static readonly List<string> DATA_S_REC_TYPES = new List<string> { "01", "02", "03", "0B", "0C", "0F" };

        /// <summary>
        /// Placed straight after the serial number or product ID in every command, so the NWK
        /// addresses either one device or a group.
        /// </summary>
        private const string SINGLE_DEVICE_DESIGNATOR = "FE";
        private const string MULTICAST_DESIGNATOR = "FD";

        /// <summary>
        /// Each of the three boot-revision queries waits this long, so the boot search can take up
        /// to 30 s.
        /// </summary>
        private const int BOOT_RESPONSE_TIMEOUT_MSEC = 10000;
        /// <summary>
        /// Seconds of countdown after a reset when only one device is targeted; multicast counts
        /// come from waitForBootTimeout.
        /// </summary>
        private const int WAIT_FOR_BOOT_TIMEOUT_SINGLE_DEVICE = 4;

        /// <summary>
        /// Group 1 is the 8-hex-digit serial number of the device that answered; sendDevicesToBoot
        /// collects it.
        /// </summary>
        private const string BOOT_REV_RESPONSE_PATTERN = @"~PETREL_PACKET,[0-9A-F]{6}([0-9A-F]{8})[0-9A-F]{16}0119";
        /// <summary>
        /// Group 1 is the serial number; sendSRecordWithAck replaces that group with a literal
        /// serial so that each expected response fits exactly one device.
        /// </summary>
        private const string TRANSFER_TARGET_RESPONSE_PATTERN = @"~PETREL_PACKET,[0-9A-F]{6}([0-9A-F]{8})[0-9A-F]{16}060401[0-9A-F]{2}";

        // The 3 bytes after the 4th byte are always the S record type, address, and length
        private const string EXTENDED_TRANSFER_TARGET_RESPONSE_PATTERN = @"~PETREL_PACKET,[0-9A-F]{6}([0-9A-F]{8})[0-9A-F]{16}060401[0-9A-F]{2}9A([0-9A-F]{2})([0-9A-F]{8})";

        /// <summary>
        /// Pause between tries when polling the NWK for mastership, in both setupForBlockingUpgrade
        /// and HaltIfInVipMode.
        /// </summary>
        private const int RETRY_TIMEOUT_FOR_SEIZING_MASTERSHIP_IN_MS = 100;

        /// <summary>
        /// Period of the watchdog refresh sent by Mode2RefreshTimerTask during the record stream.
        /// </summary>
        private const uint MODE_2_REFRESH_TIMEOUT_PERIOD_IN_MS = 10000;
        private const string LOGGING_PREPEND_FW_UPDATE = "[QsFirmwareUpdate] ";

        /// <summary>
        /// Number of tries when seizing or releasing mastership, and reused as a device-count
        /// threshold in waitForBootTimeout.
        /// </summary>
        private const int MAX_NUMBER_SEIZE_MASTERSHIP = 30;

        //stop watch for checking update timing
        static Stopwatch UpgradeTimer = null;

        // variables for upgrading firmware
        private static bool MulticastUpgrade;
        /// <summary>
        /// Holds a serial number for a single upgrade or a product ID for multicast; it is placed
        /// into every shared command string.
        /// </summary>
        private static string SerialOrProductId;
        private static string AddressDesignator;
        private static string FilePath;
        private static ENUM_UPGRADE_MODE UpgradeMode;

        /// <summary>
        /// Starts as the requested devices, is replaced by those that answered in boot, and shrinks
        /// as devices fail their retries; DroppedDevices collects every device removed along the
        /// way.
        /// </summary>
        private static List<string> SerialNumbersToUpgrade;
        private static List<string> DroppedDevices;

        private static SimpleAsyncLogger Logger;
        private static NwkSerialComm NwkSerial;
        private static DeviceManager DeviceMangerObj;

        /// <summary>
        /// Only the last started thread is kept, so StopFirmwareUpgrade can reach only that one.
        /// </summary>
        private static Thread UpgradeThread;

        /// <summary>
        /// Recreated on every upgrade run, enabled only once records start flowing, and stopped and
        /// disposed in the cleanup method.
        /// </summary>
        private static System.Timers.Timer mode2RefreshTimer;

        #region EVENTS
        /// <summary>
        /// Raised from the worker thread, so WPF subscribers have to marshal onto the dispatcher
        /// before they touch the UI.
        /// </summary>
        public event EventHandler<ProgressUpdateEventArgs> ProgressUpdate;
        public event EventHandler<SendToBootUpdateEventArgs> SendToBootUpdate;

        /// <summary>
        /// Called synchronously during RunVersionChecks; a false result makes the check fail or
        /// ends the prompt chain.
        /// </summary>
        public delegate bool AskUserForPermissionFunc(string question_to_ask);
        public event AskUserForPermissionFunc RequestUserFeedback;
        #endregion

        /// <summary>
        /// Indices into the match groups of the extended acknowledgement pattern: 0 is the whole
        /// match, 1 the serial, 2 the two-character record type and 3 the 8-hex-digit address.
        /// </summary>
        private enum ENUM_EXTENDED_TRANSFER_TARGET_RESPONSE_GROUPS
        {
            FULL_PACKET = 0,
            SERIAL_NUMBER,
            S_CODE,
            ADDRESS
        }

        #region CONSTRUCTOR

        /// <summary>
        /// All three arguments go into static fields, which replaces them for every existing
        /// instance as well.
        /// </summary>
        public QsFirmwareUpdate(DeviceManager deviceManager, NwkSerialComm nwkSerial, SimpleAsyncLogger logger)
        {
            Logger = logger;
            NwkSerial = nwkSerial;
            DeviceMangerObj = deviceManager;
        }

        #endregion

        /// <summary>
        /// Returns true only when a reply matching "~FW_UPDATE,0,1" arrives within the serial
        /// link's default timeout; a different reply or no reply gives false.
        /// </summary>
        public bool DiscoverNewUpgradeModeSupportOnNWK()
        {
            string commandString = "#FW_UPDATE,0";
            string grepString = "^~FW_UPDATE,0,1$";

            if(NwkSerial.SendPacketAndGetSingleResponse(commandString, grepString, NwkSerial.responseTimeoutMsec) != null)
            {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Always returns false, so validateMode always fails and upgradeMode3Or4 always falls back
        /// to mode 1 or 2.
        /// </summary>
        private bool discoverNewUpgradeModeSupportOnDevices()
        {
            return false;
        }

        // given an s19 file, make sure that the op sig section is in the s19 or this shade will be bricked
        public bool ValidateS19OperateSignature(string s19FilePath, bool multicastUpgrade, string serialOrProductID)
        {
            // Tries three ways to accept the file, in order: the operate signature from the device
            // table, then the NWK boot signature for NWK devices, then the constants-valid code
            // for devices that support it. Any one match is enough.
            string productId = "";
            string opSigAddressFromCsv = string.Empty;
            string opSigFromCsv = string.Empty;
            string opSigStrFromCsv = string.Empty;
            string opSigFromS19 = string.Empty;

            bool stm32ConstantsSupported = false;

            // For multicast the argument is a product ID and the lookups go by product; otherwise
            // it is a serial number.
            if (multicastUpgrade)
            {
                opSigAddressFromCsv = DeviceMangerObj.GetOpSigAddressByProductId(serialOrProductID);
                opSigFromCsv = DeviceMangerObj.GetOpSigByProductId(serialOrProductID);
                productId = DeviceMangerObj.GetDeviceDescriptionByProductId(serialOrProductID);
                stm32ConstantsSupported = DeviceMangerObj.GetStm32ShadeConstantsSupportedByProductId(serialOrProductID);
            }
            else
            {
                opSigAddressFromCsv = DeviceMangerObj.GetOpSigAddressBySerialNumber(serialOrProductID);
                opSigFromCsv = DeviceMangerObj.GetOpSigBySerialNumber(serialOrProductID);
                productId = DeviceMangerObj.GetDeviceDescriptionBySerialNumber(serialOrProductID);
                stm32ConstantsSupported = DeviceMangerObj.GetStm32ShadeConstantsSupportedBySerialNumber(serialOrProductID);
            }

            // Turns each character of the stored signature into its hex code with no padding, so
            // "AB" becomes "4142", which matches the hex text read from the image.
            foreach (char ch in opSigFromCsv)
            {
                opSigStrFromCsv += ((int)ch).ToString("X");
            }

            // Null means the file holds no data record covering those 3 bytes; a null never equals
            // the expected text, so the fallbacks are tried.
            opSigFromS19 = checkS19FileForData(s19FilePath, opSigAddressFromCsv, OP_SIG_BYTE_LEN);

            if (String.Equals(opSigStrFromCsv, opSigFromS19, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            // if not a match, check to see if the device is using stm32 and should have shade constants instead of op sig
            if(productId == "QSE-NWK")
            {
                // Only NWK devices reach this check, which looks for the fixed boot signature at a
                // fixed address, for files that carry bootcode.
                opSigFromS19 = checkS19FileForData(s19FilePath, NWK_BOOT_OP_SIG_ADDR, OP_SIG_BYTE_LEN);
                if(opSigFromS19 == NWK_BOOT_OP_SIG)
                {
                    return true;
                }
            }
            else if(stm32ConstantsSupported)
            {
                // The 4 bytes at this address must equal the fixed constants code exactly; the
                // comparison is case-sensitive.
                string constantsValidAddressFromCsv = DeviceMangerObj.GetStm32ShadeConstantsValidAddressBySerialNumber(serialOrProductID);

                if (checkS19FileForData(s19FilePath, constantsValidAddressFromCsv, STM32_SHADE_CONSTANTS_VALID_LENGTH_BYTES) == STM32_SHADE_CONSTANTS_VALID_CODE)
                {
                    // this is an ok file, we can return
                    return true;
                }
            }
            // Reached when neither the signature nor the applicable fallback matched.
            return false;
        }

        public void UpgradeDevices(string s19FilePath, bool multicastUpgrade, string serialOrProductId, ENUM_UPGRADE_MODE upgradeMode, bool upgradeBootDevices)
        {
            // The work runs off the calling thread so the UI stays responsive; results come back
            // only through the events.
            UpgradeThread = new Thread(()=>{ upgradeDevicesThread(s19FilePath, multicastUpgrade, serialOrProductId, upgradeMode, upgradeBootDevices); });
            // A background thread does not keep the process alive when the application exits
            // mid-transfer.
            UpgradeThread.IsBackground = true;
            UpgradeThread.Start();
        }

        public void StopFirmwareUpgrade()
        {
            try
            {
                if (UpgradeThread != null)
                {
                    // Aborting only stops the worker thread; it does not tell the NWK anything,
                    // which FirmwareUpdateIsCancelled and EndFirmwareUpgrade do with their own
                    // commands.
                    UpgradeThread.Abort();
                }
            }
            catch
            {
                return;
            }
        }

        /*
        This method can be used to indicate to the NWK that the user aborted the firmware upgrade process (for whatever reason)
        and that the NWK should do whatever it needs to do at this point to restore the devices to a functioning state.
        */
        public void FirmwareUpdateIsCancelled()
        {
            NwkSerial.SendPacketWithNoResponse("#FW_UPDATE,8");
        }

        public void EndFirmwareUpgrade()
        {
            // Tells the NWK the upgrade is over; the cleanup method sends this before waiting for
            // mastership to be released.
            NwkSerial.SendPacketWithNoResponse("#FW_UPDATE,9");
        }

        // if its either blocking upgrade method, return true
        public bool IsUpdateBlocking()
        {
            bool retVal = false;

            // Reads the static mode, which setupForBlockingUpgrade or upgradeMode3Or4 may already
            // have downgraded during the run.
            if ((UpgradeMode == ENUM_UPGRADE_MODE.OLD_ALGO_BLOCK_COMM) || (UpgradeMode == ENUM_UPGRADE_MODE.NEW_ALGO_BLOCK_COMM))
            {
                retVal = true;
            }
            return retVal;
        }

        public void HaltIfInVipMode()
        {
            // Polls up to 30 times, 100 ms apart plus each response wait, until the NWK reports
            // "~FW_UPDATE,10,0"; any other reply or none counts as still mastering.
            for (int i = 0; i < MAX_NUMBER_SEIZE_MASTERSHIP; i++)
            {
                string response = NwkSerial.SendPacketAndGetSingleResponse("#FW_UPDATE,10", @"^~FW_UPDATE,10,[0-1]{1}", NwkSerial.responseTimeoutMsec);
                if (response != null)
                {
                    if (response == "~FW_UPDATE,10,0")
                    {
                        // we are not mastering anymore, return
                        return;
                    }
                }
                Thread.Sleep(RETRY_TIMEOUT_FOR_SEIZING_MASTERSHIP_IN_MS);
            }
            // Reached only when all 30 polls failed; the caller goes on regardless.
            QSFlashTool.DisplayError("Cannot exit out of Mode 2. Either try to connect and then reconnect the NWK or remove the NWK from the BRAVEBEX Link.");
        }

        /// <summary>
        /// This timer-tick based method periodically refreshes the NWK's internal watchdog timer (before it expires after a period of inactivity).
        /// </summary>
        public static void Mode2RefreshTimerTask(object source, ElapsedEventArgs e)
        {
            // Static because it is an Elapsed handler; it fires on a thread-pool thread every 10 s
            // and uses the shared serial link.
            NwkSerial.SendPacketWithNoResponse("#FW_UPDATE, 255");
        }

        private void upgradeDevicesThread(string s19FilePath, bool multicastUpgrade, string serialOrProductId,
                                          ENUM_UPGRADE_MODE upgradeMode, bool upgradeDevicesInBootOnly = false)
        {
            //Instantiate timer that elapses infintely to continuously refresh the NWK watchdog timer.
            mode2RefreshTimer = new System.Timers.Timer(MODE_2_REFRESH_TIMEOUT_PERIOD_IN_MS);
            // Subscribed to a new timer object each run; the timer stays disabled until
            // upgradeMode1Or2 starts the record stream.
            mode2RefreshTimer.Elapsed += Mode2RefreshTimerTask;

            /*
            #################################################################################
            # SECTION 1: SETUP VARIABLES + SEND ALL DESIRED DEVICES TO BOOT IF NOT ALREADY IN BOOT
            #################################################################################
            */
            Logger.WriteToLogAndWait(LOGGING_PREPEND_FW_UPDATE + "Starting Firmware Update");

            // Stored statically because the helper methods below read these values instead of
            // taking parameters.
            FilePath = s19FilePath;
            MulticastUpgrade = multicastUpgrade;
            SerialOrProductId = serialOrProductId;
            UpgradeMode = upgradeMode;

            // Built before the reset so that waitForBootTimeout can size its countdown and the
            // boot query knows how many replies to expect.
            SerialNumbersToUpgrade = getSerialNumbersToUpgrade(upgradeDevicesInBootOnly);
            DroppedDevices = new List<string>();

            if (MulticastUpgrade)
            {
                AddressDesignator = MULTICAST_DESIGNATOR;
            }
            else
            {
                AddressDesignator = SINGLE_DEVICE_DESIGNATOR;
            }

            if (upgradeDevicesInBootOnly)
            {
                Logger.WriteToLogAndWait(LOGGING_PREPEND_FW_UPDATE + "Skipping send to boot - performing upgrade on devices already in boot only.");
            }
            else
            {
                Logger.WriteToLogAndWait(LOGGING_PREPEND_FW_UPDATE + "Sending devices to boot");
            }
            // Always called: in boot-only mode it skips the reset but still asks for boot
            // revisions, which prunes devices that do not answer.
            sendDevicesToBoot(upgradeDevicesInBootOnly);

            // Both new-algorithm modes go through upgradeMode3Or4, which falls back to the
            // matching old mode and then runs upgradeMode1Or2.
            if (UpgradeMode == ENUM_UPGRADE_MODE.NEW_ALGO || UpgradeMode == ENUM_UPGRADE_MODE.NEW_ALGO_BLOCK_COMM)
            {
                // if new algo and we cannot validate mode, fallback to old algo
                upgradeMode3Or4();
            }
            else
            {
                upgradeMode1Or2();
            }
        }

        private void sendDevicesToBoot(bool upgradeDevicesInBootOnly = false)
        {
            // One response list per query round, merged afterwards, so a device that answers in
            // any of the three rounds is kept.
            List<List<string>> responseLines = new List<List<string>>();
            List<string> foundSerialNumbersInOrder = new List<string>();
            string commandString = string.Empty;

            if (!upgradeDevicesInBootOnly)
            {
                // Reset command sent without waiting for a reply, because the targets restart; the
                // countdown that follows gives them time to come up in boot.
                commandString = "#PETREL_PACKET,00" + SerialOrProductId + AddressDesignator + CMD_FILE_TRANSFER + SCMD_TRANSFER_DEVICE_RESET;
                NwkSerial.SendPacketWithNoResponse(commandString);
                waitForBootTimeout();
            }
            // Asks for the boot revision; only a device running boot code answers with the fixed
            // type field of BOOT_REV_RESPONSE_PATTERN.
            commandString = "#PETREL_PACKET,00" + SerialOrProductId + AddressDesignator + CMD_DEVICE_DIAGNOSTICS + SCMD_DEVDIAG_REQUEST_BOOT_REVISION;

            // ask 3 times for the boot revision
            SendToBootUpdateEventArgs  sendToBootEvent= new SendToBootUpdateEventArgs(1, "Looking for devices in boot, waiting up to 30 seconds for them to respond...");
            onSendToBootUpdate(sendToBootEvent);

            // Three rounds of up to 10 s each; every round stops waiting once it has as many
            // replies as there are devices.
            for (int i = 0; i < 3; i++)
            {
                responseLines.Add(NwkSerial.SendPacketAndGetMultipleResponses(commandString, BOOT_REV_RESPONSE_PATTERN, SerialNumbersToUpgrade.Count, BOOT_RESPONSE_TIMEOUT_MSEC));
            }

            // merge responses and remove duplicate serial numbers
            foreach (List<string> sublist in responseLines)
            {
                if (sublist != null)
                {
                    foreach (string currResp in sublist)
                    {
                        if (currResp != null)
                        {
                            // Takes group 1 as the serial; skipping already-seen serials keeps the
                            // first-seen order and drops duplicates across rounds.
                            Regex r = new Regex(BOOT_REV_RESPONSE_PATTERN);
                            string currentParsedSerial = r.Match(currResp).Groups[1].Value;
                            if (!foundSerialNumbersInOrder.Contains(currentParsedSerial))
                            {
                                foundSerialNumbersInOrder.Add(currentParsedSerial);
                            }
                        }
                    }
                }
            }
            // the difference between foundSerialNumbers and SerialNumbersToUpgrade is saved in droppedDevices
            DroppedDevices = SerialNumbersToUpgrade.Except(foundSerialNumbersInOrder).ToList();
            // From here on, the devices to upgrade are exactly those that answered, in the order
            // they first answered.
            SerialNumbersToUpgrade = foundSerialNumbersInOrder;
            return;
        }

        private void waitForBootTimeout()
        {
            // Four seconds for one device; multicast uses 10 s under 10 devices, 15 s under 30, 20
            // s under 50, 25 s under 70 and 30 s otherwise. With 25 devices the wait is 15 s,
            // reported as 14 down to 0.
            int timeout = WAIT_FOR_BOOT_TIMEOUT_SINGLE_DEVICE;
            if (MulticastUpgrade)
            {
                if (SerialNumbersToUpgrade.Count < 10)
                {
                    timeout = 10;
                }
                else if (SerialNumbersToUpgrade.Count < MAX_NUMBER_SEIZE_MASTERSHIP)
                {
                    timeout = 15;
                }
                else if (SerialNumbersToUpgrade.Count < 50)
                {
                    timeout = 20;
                }
                else if (SerialNumbersToUpgrade.Count < 70)
                {
                    timeout = 25;
                }
                else
                {
                    timeout = MAX_NUMBER_SEIZE_MASTERSHIP;
                }
            }

            // Reports the seconds left before each one-second sleep, so subscribers see a
            // countdown ending at 0.
            for (int i = timeout - 1; i >= 0; i--)
            {
                onSendToBootUpdate(new SendToBootUpdateEventArgs(i, null));
                Thread.Sleep(1000);
            }
            return;
        }

        private void upgradeMode1Or2()
        {
            int percentage = 0;

            // Must run after sendDevicesToBoot, because it registers each remaining serial with
            // the NWK and may change UpgradeMode to a non-blocking mode.
            if (IsUpdateBlocking()) {
                setupForBlockingUpgrade();
            }

            //start timer
            UpgradeTimer = Stopwatch.StartNew();

            //now start continuous refreshing of NWK watchdog timer.
            mode2RefreshTimer.AutoReset = true;
            // AutoReset makes the refresh repeat every 10 s until the cleanup method stops the
            // timer.
            mode2RefreshTimer.Enabled = true;
            
            // go into the file and interpret all of the lines
            List<string> fileData = File.ReadAllLines(FilePath, System.Text.Encoding.UTF8).ToList();
            // Blank lines are removed so that record indices and the percentage count only real
            // records; the last remaining line is the one sent on its own.
            fileData.RemoveAll(string.IsNullOrWhiteSpace);

            // do all lines but the last one, the last one needs to have an ack, that is why it is seperate
            for (int i = 0; i < fileData.Count - 1; i++)
            {
                //check if all shades were dropped

                if (SerialNumbersToUpgrade.Count == 0)
                {
                    // Every device has been dropped, so a completion is reported and the remaining
                    // records are skipped.
                    UpgradeTimer.Stop();
                    percentage = 100;
                    TimeSpan ts1 = UpgradeTimer.Elapsed;
                    ProgressUpdateEventArgs childThreadCompleteEventArgs = new ProgressUpdateEventArgs(true, SerialNumbersToUpgrade.Count, percentage, ts1, DroppedDevices);
                    onProgressUpdate(childThreadCompleteEventArgs);
                    break;
                }

                sendSRecordWithAck(fileData[i]);

                //display information on each loop cycle
                TimeSpan ts = UpgradeTimer.Elapsed;
                // Uses the index of the record just sent over the total line count; with 500
                // lines, i = 250 gives 50, and the loop never reports 100.
                percentage = (int)(((double)i / (double)fileData.Count) * 100);
                ProgressUpdateEventArgs progressUpdateEventArgs = new ProgressUpdateEventArgs(false, SerialNumbersToUpgrade.Count, percentage, ts, DroppedDevices);
                onProgressUpdate(progressUpdateEventArgs);
            }

            // with the last line, send it normally
            foreach (string serialNumberToUpgrade in new List<string>(SerialNumbersToUpgrade))
            {
                // we need to re-designate the address to the single device for the final s record - otherwise we will be flooding the channel with responses in mulitcast upgrade
                Logger.WriteToLogAndWait(LOGGING_PREPEND_FW_UPDATE + "Sending final s record to:" + serialNumberToUpgrade);
                // The final record goes to each device on its own with the long timeout; a device
                // that still fails is dropped inside sendSRecordWithAck.
                sendSRecordWithAck(fileData[fileData.Count - 1], serialNumberToUpgrade, SINGLE_DEVICE_DESIGNATOR, true);
            }

            //stop timer
            UpgradeTimer.Stop();
            percentage = 100;
            TimeSpan ts2 = UpgradeTimer.Elapsed;
            ProgressUpdateEventArgs childThreadCompleteEventArgs2 = new ProgressUpdateEventArgs(true, SerialNumbersToUpgrade.Count, percentage, ts2, DroppedDevices);
            onProgressUpdate(childThreadCompleteEventArgs2);
        }

        private void upgradeMode3Or4()
        {
            // validateMode is always false, so this branch always runs and the new-algorithm path
            // never transfers anything by itself.
            if (!validateMode())
            {
                UpgradeMode = modeFallback();
                upgradeMode1Or2();
            }
        }

        /// <summary>
        /// Maps each mode to "#FW_UPDATE,1," followed by 1, 2, 3 or 4; any other value sends
        /// nothing.
        /// </summary>
        private void setMode(ENUM_UPGRADE_MODE upgradeMode)
        {
            if (upgradeMode == ENUM_UPGRADE_MODE.OLD_ALGO)
            {
                NwkSerial.SendPacketWithNoResponse("#FW_UPDATE,1,1");
                return;
            }
            else if (upgradeMode == ENUM_UPGRADE_MODE.OLD_ALGO_BLOCK_COMM)
            {
                NwkSerial.SendPacketWithNoResponse("#FW_UPDATE,1,2");
                return;
            }
            else if (upgradeMode == ENUM_UPGRADE_MODE.NEW_ALGO)
            {
                NwkSerial.SendPacketWithNoResponse("#FW_UPDATE,1,3");
                return;
            }
            else if (upgradeMode == ENUM_UPGRADE_MODE.NEW_ALGO_BLOCK_COMM)
            {
                NwkSerial.SendPacketWithNoResponse("#FW_UPDATE,1,4");
                return;
            }
        }

        // if shade doesn't understand new mode, don't let them upgrade
        private bool validateMode()
        {
            // Returns whatever the device probe returns, which is always false.
            return discoverNewUpgradeModeSupportOnDevices();
        }

        private ENUM_UPGRADE_MODE modeFallback()
        {
            // NEW_ALGO becomes OLD_ALGO and NEW_ALGO_BLOCK_COMM becomes OLD_ALGO_BLOCK_COMM; every
            // other mode, OLD_ALGO_BLOCK_COMM included, becomes OLD_ALGO. That last case is how a
            // failed seizure drops a blocking run to non-blocking.
            ENUM_UPGRADE_MODE fallbackMode = ENUM_UPGRADE_MODE.OLD_ALGO;
            if (UpgradeMode == ENUM_UPGRADE_MODE.NEW_ALGO)
            {
                fallbackMode = ENUM_UPGRADE_MODE.OLD_ALGO;
            }
            else if (UpgradeMode == ENUM_UPGRADE_MODE.NEW_ALGO_BLOCK_COMM)
            {
                fallbackMode = ENUM_UPGRADE_MODE.OLD_ALGO_BLOCK_COMM;
            }
            return fallbackMode;
        }

        private void setupForBlockingUpgrade()
        {
            // Try for a certain amount of time - to ensure it is really done, retry the same command
            for (int i = 0; i < MAX_NUMBER_SEIZE_MASTERSHIP; i++)
            {
                // Asks the NWK to take mastership; only "~FW_UPDATE,2,1" counts as granted, and
                // any other reply or none leads to another try after 100 ms.
                string response = NwkSerial.SendPacketAndGetSingleResponse("#FW_UPDATE,2", @"^~FW_UPDATE,2,[0-1]{1}", NwkSerial.responseTimeoutMsec);
                if (response != null)
                {
                    if (response == "~FW_UPDATE,2,1")
                    {
                        // After mastership is granted, FW_UPDATE,3 is sent, then one FW_UPDATE,6
                        // per remaining serial so that the NWK knows each device in the upgrade.
                        NwkSerial.SendPacketWithNoResponse("#FW_UPDATE,3");
                        // add ach device
                        foreach (string serialNumer in SerialNumbersToUpgrade)
                        {
                            NwkSerial.SendPacketWithNoResponse("#FW_UPDATE,6," + serialNumer);
                        }
                        return;
                    }
                }
                Thread.Sleep(RETRY_TIMEOUT_FOR_SEIZING_MASTERSHIP_IN_MS);
            }
            // After 30 failed tries a message box with a 10 s auto-close timeout is shown, and the
            // run continues with the fallback mode.
            AutoClosingMessageBox.Show("Can't enter mode 2 because cannot seize mastership. Now entering mode 1.", "Exiting Mode 2", AUTO_MESSAGE_BOX_CLOSE_TIMEOUT_IN_MS);
            UpgradeMode = modeFallback();
        }

        /// <summary>
        /// Used for every record except the last: it addresses the whole target through the current
        /// designator and uses the normal timeout.
        /// </summary>
        private void sendSRecordWithAck(string sRecord) {
            sendSRecordWithAck(sRecord, SerialOrProductId, AddressDesignator, false);
        }

        private void sendSRecordWithAck(string sRecord, string serialOrProductId, string designator, bool finalSRecord )
        {
            List<ExpectedResponse> expectedResponses = new List<ExpectedResponse>();
            List<string> respondedSerials = new List<string>();
            List<string> packetsWaiting = new List<string>();
            // The final record waits only on the one named device; every other record waits on all
            // remaining devices.
            if (finalSRecord)
            {
                packetsWaiting.Add(serialOrProductId);
            }
            else
            {
                // Assigns the shared list itself, not a copy, so devices dropped below also
                // disappear from this list.
                packetsWaiting = SerialNumbersToUpgrade;
            }

            // strip out the s record line
            string sRecAddress, sRecCode;
            // Drops the leading 'S'. Because of the "0" placed before it in the command, the type
            // digit goes out as a two-character type field followed by the rest of the line.
            string sRecDataBytes = sRecord.Substring(1);

            // remove tabs, newlines, and return chars;
            sRecDataBytes = Regex.Replace(sRecDataBytes, @"\t|\n|\r", "");

            // The designator decides whether the NWK sends this to one device or to the whole
            // product group.
            string commandString = "#PETREL_PACKET,00" + serialOrProductId + designator + CMD_FILE_TRANSFER + SCMD_TRANSFER_COMPRESSED_S_RECORD + "0" + sRecDataBytes;

            foreach (string serialNumberToUpgrade in packetsWaiting)
            {
                // Each expected pattern fixes the serial in place of the capture group, so each of
                // them is satisfied by one device's reply only.
                ExpectedResponse serialNumberPacket = new ExpectedResponse(TRANSFER_TARGET_RESPONSE_PATTERN.Replace("([0-9A-F]{8})", serialNumberToUpgrade), 1);
                expectedResponses.Add(serialNumberPacket);
            }

            // use the longer, special timeout for the final S-Record.
            int responseTimeoutMsec = finalSRecord ? FINAL_S_RECORD_RESPONSE_TIMEOUT : S_REC_RETRY_TIMEOUT_MSEC;
            // One send, then collection of replies against all expected patterns until they are
            // met or the timeout ends.
            List<string> responses = NwkSerial.SendPacketAndGetMultipleResponsesWithMultiplePatterns(commandString, expectedResponses, responseTimeoutMsec,false);

            // The first two characters of the record line, which verifySRecordAck compares with
            // the type in the device's echo.
            sRecCode = sRecord.Substring(0, 2);
            // Padded to 8 hex digits to match the echoed address; for a record type outside
            // DATA_S_REC_TYPES the width is 0, which gives "00000000".
            sRecAddress = sRecord.Substring(S_REC_ADDR_CHAR_OFFSET, getDataRecordAddressLength(sRecord)).PadLeft(8, '0');

            foreach (string response in responses)
            {
                if (response != null)
                {
                    string serialNumberDetectedInResponse = verifySRecordAck(response, sRecCode, sRecAddress);
                    if (serialNumberDetectedInResponse != null)
                    {
                        respondedSerials.Add(serialNumberDetectedInResponse);
                    }
                }
            }

            // Devices that sent no recognised acknowledgement; Except also removes duplicate
            // entries.
            List<string> remainingPackets = packetsWaiting.Except(respondedSerials).ToList();
            // these responses didn't have acks, lets try the S record again on these serial numbers
            foreach (string serialNumberToUpgrade in remainingPackets)
            {
                int i;
                // With RETRY_COUNT 2: a match on the first try breaks with i = 0; two misses leave
                // i = 2, and the device is dropped.
                for (i = 0; i < RETRY_COUNT; i++)
                {
                    Logger.WriteToLogAndWait(LOGGING_PREPEND_FW_UPDATE + "Retry attempt #" + (i + 1));
                    // Retries always address one device by serial with the single-device
                    // designator, even during a multicast upgrade, so that one device's failure
                    // does not resend to the group.
                    commandString = "#PETREL_PACKET,00" + serialNumberToUpgrade + "FE06130" + sRecDataBytes;
                    string grepString = TRANSFER_TARGET_RESPONSE_PATTERN.Replace("([0-9A-F]{8})", serialNumberToUpgrade);
                    string serialResponse = NwkSerial.SendPacketAndGetSingleResponse(commandString, grepString, S_REC_RETRY_TIMEOUT_MSEC);

                    if (serialResponse != null)
                    {
                        string serialNumberDetectedInResponse = verifySRecordAck(serialResponse, sRecCode, sRecAddress);
                        if (serialNumberDetectedInResponse == serialNumberToUpgrade)
                        {
                            // we found a serial number and it is what we are looking for - we don't need to try any more - break out
                            break;
                        }
                    }
                }
                // Changes the shared list, which is why callers that loop over
                // SerialNumbersToUpgrade around this call loop over a copy.
                if (i >= RETRY_COUNT)
                {
                    SerialNumbersToUpgrade.Remove(serialNumberToUpgrade);
                    DroppedDevices.Add(serialNumberToUpgrade);
                }
            }
            return;
        }

        private int getDataRecordAddressLength(string sRecord)
        {
            // Builds "0" plus the type digit, so "S2…" gives "02", which matches the keys of the
            // record-type lists.
            string sRecCode = "0" + sRecord.Substring(1, 1);
            int sRecAddrLen = 0;

            // Non-data types return 0, so the caller takes an empty address.
            if (DATA_S_REC_TYPES.Contains(sRecCode))
            {
                if (SIXTEEN_BIT_S_REC_TYPES.Contains(sRecCode))
                {
                    sRecAddrLen = S1_REC_ADDRESS_CHAR_LEN;
                }
                else if (TWENTY_FOUR_BIT_S_REC_TYPES.Contains(sRecCode))
                {
                    sRecAddrLen = S2_REC_ADDRESS_CHAR_LEN;
                }
                else
                {
                    sRecAddrLen = S3_REC_ADDRESS_CHAR_LEN;
                }
            }
            return sRecAddrLen;
        }

        private string verifySRecordAck(string response, string sRecCode, string sRecAddress)
        {
            string responseSerialNumber = null;

            // Tries the pattern that also echoes the record type and address first, so that a
            // stale acknowledgement for a different record is not counted.
            Regex extendedRx = new Regex(EXTENDED_TRANSFER_TARGET_RESPONSE_PATTERN);
            Match extendedMatch = extendedRx.Match(response);

            // When the extended match applies and the type or address differs, null is returned
            // and the device is retried.
            if (extendedMatch.Success && DATA_S_REC_TYPES.Contains(sRecCode))
            {
                // the match succeeded; and the code is a data record type
                if (extendedMatch.Groups[(int)ENUM_EXTENDED_TRANSFER_TARGET_RESPONSE_GROUPS.S_CODE].ToString() == sRecCode
                    && extendedMatch.Groups[(int)ENUM_EXTENDED_TRANSFER_TARGET_RESPONSE_GROUPS.ADDRESS].ToString() == sRecAddress)
                {
                    // both the S_CODE and the ADDRESS are match; we know the S_record was received
                    responseSerialNumber = extendedMatch.Groups[(int)ENUM_EXTENDED_TRANSFER_TARGET_RESPONSE_GROUPS.SERIAL_NUMBER].ToString();
                }
                // else, we've either got an S-Code or Address mismatch.  So we will not record that as an acknowlegement and will retry the same S-Record.
            }
            else
            {
                // did not match the special pattern that looks for S-Record ACKs from devices
                Regex rx = new Regex(TRANSFER_TARGET_RESPONSE_PATTERN);
                // Falls back to the plain acknowledgement pattern and takes the serial from group
                // 1 without checking type or address.
                Match match = rx.Match(response);
                responseSerialNumber = match.Groups[1].ToString();
            }
            return responseSerialNumber;
        }

        private string checkS19FileForData(string s19FilePath, string dataAddress, int dataByteLength)
        {
            // Opens and scans the file on every call and returns the first data record that holds
            // the requested bytes, or null if none does.
            string retVal = string.Empty;
            int addressCharLength;
            string currLineOfS19 = string.Empty;
            string nextLineOfS19 = string.Empty;

            // Keeps a one-line lookahead, skipping blank lines, so that a value running past the
            // end of a record can be completed from the next one.
            using (StreamReader fileReader = new StreamReader(File.OpenRead(s19FilePath)))
            {
                while ((nextLineOfS19 = fileReader.ReadLine()) != null && nextLineOfS19.All(Char.IsWhiteSpace)) ;

                // The last non-blank line is still checked, with a null lookahead; an empty file
                // or one with only blank lines returns null straight away.
                while (currLineOfS19 != null && nextLineOfS19 != null)
                {
                    // read in the next file line1
                    currLineOfS19 = nextLineOfS19;
                    while ((nextLineOfS19 = fileReader.ReadLine()) != null && nextLineOfS19.All(Char.IsWhiteSpace)) ;

                    // determine length of address field for this s record
                    if (currLineOfS19.StartsWith("s1", true, null))
                    {
                        addressCharLength = S1_REC_ADDRESS_CHAR_LEN;
                    }
                    else if (currLineOfS19.StartsWith("s2", true, null))
                    {
                        addressCharLength = S2_REC_ADDRESS_CHAR_LEN;
                    }
                    else if (currLineOfS19.StartsWith("s3", true, null))
                    {
                        addressCharLength = S3_REC_ADDRESS_CHAR_LEN;
                    }
                    else
                    {
                        // Header, count and termination records hold no image data and are
                        // skipped.
                        continue;
                    }
                    // investigate just the current S record to see if has the data in it that we need
                    retVal = checkCurrentSRecForData(currLineOfS19, nextLineOfS19, dataAddress, addressCharLength, dataByteLength);
                    // A null result means this record did not hold the value, so scanning goes on.
                    if (retVal != null)
                    {
                        return retVal;
                    }
                }
            }
            return null;
        }

        private string checkCurrentSRecForData(string curLineOfS19, string nextLineOfS19, string dataAddress, int addressCharLength, int dataByteLength)
        {
            //curLineOfS19 has associated address information
            string s19AddressStr = curLineOfS19.Substring(S_REC_ADDR_CHAR_OFFSET, addressCharLength);
            string retData = null;
            string remainingData;
            // datafield is length - the checksum, the array is base 0
            int addrByteLen = addressCharLength / CHAR_PER_BYTE;
            // The count byte covers address, data and checksum; for an S1 record with count 0x13,
            // that gives 19 − 2 − 1 = 16 data bytes, starting at character 4 + 4 = 8.
            int s19DataLen = hex2Dec(curLineOfS19.Substring(S_REC_LENGTH_CHAR_OFFSET, CHAR_PER_BYTE)) - addrByteLen - S_REC_CHECKSUM_BYTE_LEN;
            int s19DataStart = S_REC_ADDR_CHAR_OFFSET + addressCharLength;

            // device's buffer is base 1, adjust accordingly
            int s19AddressInt = hex2Dec(s19AddressStr);
            // Last address held by the record, inclusive: an S1 record at 0x0400 with 16 bytes
            // ends at 0x040F.
            int s19AddressFinal = s19AddressInt + s19DataLen - 1;

            // addressStr is base 10
            int strAddressInt = hex2Dec(dataAddress);
            // Requested range, inclusive: 4 bytes from 0x041E end at 0x0421.
            int strAddressFinal = strAddressInt + dataByteLength - 1;

            // The value has to start inside this record; a value that starts in the next record is
            // found when that record becomes the current line.
            if (strAddressInt >= s19AddressInt && strAddressInt <= s19AddressFinal)
            {
                // starting is in this line
                if (strAddressFinal <= s19AddressFinal)
                {
                    // all in this line
                    int retDataStart = (strAddressInt - s19AddressInt) * 2 + s19DataStart;
                    // Example: requesting 3 bytes at 0x0404 from a record starting at 0x0400 gives
                    // start 4 × 2 + 8 = 16 and takes 6 characters.
                    retData = curLineOfS19.Substring(retDataStart, dataByteLength * 2);
                }
                else if (nextLineOfS19 != null)
                {
                    // part in this line and part in next
                    int firstNeededCharLen = strAddressFinal - s19AddressFinal;
                    // firstNeededCharLen counts bytes, not characters, that come from the next
                    // record. For the example above, 0x0421 − 0x040F = 2 come from the next record
                    // and 4 − 2 = 2 from this one, starting at character 30 × 2 + 8 = 68.
                    int firstNeededDataLen = dataByteLength - firstNeededCharLen;
                    int firstNeededDataStart = (strAddressInt - s19AddressInt) * 2 + s19DataStart;
                    string newRetData = curLineOfS19.Substring(firstNeededDataStart, firstNeededDataLen * 2);
                    // Takes the remainder from the start of the next record's data, using this
                    // record's address width. This assumes the next record continues at the
                    // following address with the same width.
                    remainingData = nextLineOfS19.Substring(s19DataStart, firstNeededCharLen * 2);
                    retData = newRetData + remainingData;
                }
            }
            return retData;
        }

        private int hex2Dec(string strHex)
        {
            // Parses base-16 text into an int; text that is not hex throws a FormatException.
            return Convert.ToInt32(strHex, 16);
        }

        private List<string> getSerialNumbersToUpgrade(bool bootOnly=false)
        {
            List<string> serialNumbers = new List<string>();
            // A single upgrade targets just the given serial; multicast takes every known serial
            // with that product ID.
            if (!MulticastUpgrade)
            {
                serialNumbers.Add(SerialOrProductId);
            }
            else
            {
                serialNumbers = DeviceMangerObj.GetSerialNumbersWithCsvProductId(SerialOrProductId);
            }

            // Boot-only mode keeps only devices the device manager already lists as in boot, since
            // no reset will be sent.
            if (bootOnly)
            {
                List<string> bootOnlyDevices = new List<string>();
                foreach (string serialNumber in serialNumbers)
                {
                    if (DeviceMangerObj.GetDeviceInfoBySerial(serialNumber).DeviceInBoot)
                    {
                        bootOnlyDevices.Add(serialNumber);
                    }
                }
                serialNumbers = bootOnlyDevices;
            }

            return serialNumbers;
        }

        public ENUM_UPGRADE_MODE GetUpgradeModeBasedOnUpgradeFeatures(bool? blockCommunication, bool? newAlgo)
        {
            // A null flag counts as false: blocking plus new algorithm gives NEW_ALGO_BLOCK_COMM,
            // blocking alone OLD_ALGO_BLOCK_COMM, new algorithm alone NEW_ALGO, and neither
            // OLD_ALGO.
            ENUM_UPGRADE_MODE upgradeMode = ENUM_UPGRADE_MODE.OLD_ALGO;
            if (blockCommunication == true)
            {
                if (newAlgo == true)
                {
                    upgradeMode = ENUM_UPGRADE_MODE.NEW_ALGO_BLOCK_COMM;
                }
                else
                {
                    upgradeMode = ENUM_UPGRADE_MODE.OLD_ALGO_BLOCK_COMM;
                }
            }
            else
            {
                if (newAlgo == true)
                {
                    upgradeMode = ENUM_UPGRADE_MODE.NEW_ALGO;
                }
                else
                {
                    upgradeMode = ENUM_UPGRADE_MODE.OLD_ALGO;
                }
            }
            return upgradeMode;
        }

        public bool CheckUpgradeCompatibility(ENUM_UPGRADE_MODE upgradeMode)
        {
            bool nwkUpgradeModeSupported = DiscoverNewUpgradeModeSupportOnNWK();
            bool allOK = true;

            // Depends on enum order: any mode whose value is above OLD_ALGO needs the NWK to have
            // answered the feature probe, which is sent even when OLD_ALGO is chosen.
            if (upgradeMode > ENUM_UPGRADE_MODE.OLD_ALGO)
            {
                if (!nwkUpgradeModeSupported)
                {
                    allOK = false;
                }
            }
             
            return allOK;
        }

        public void EndFirmwareUpgradeAndPerformCleanupBasedOnUpgradeType()
        {
            // The end command goes first; then, for blocking modes, the NWK is polled until it
            // gives up mastership, and only after that is the refresh timer stopped.
            EndFirmwareUpgrade();
            // if we were in mode 2, watch out here
            if (UpgradeMode == ENUM_UPGRADE_MODE.OLD_ALGO_BLOCK_COMM || UpgradeMode == ENUM_UPGRADE_MODE.NEW_ALGO_BLOCK_COMM)
            {
                HaltIfInVipMode();
            }

            // Null when no upgrade thread has run yet.
            if (mode2RefreshTimer != null)
            {
                //stop timer.
                mode2RefreshTimer.Stop();

                //dispose of timer to pass memory
                mode2RefreshTimer.Dispose();
            }
        }

        #region EVENT FUNCTIONS

        protected virtual void onProgressUpdate(ProgressUpdateEventArgs e)
        {
            // Copied into a local first, so a subscriber leaving between the null check and the
            // call cannot cause a null invocation.
            EventHandler<ProgressUpdateEventArgs> handler = ProgressUpdate;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void onSendToBootUpdate(SendToBootUpdateEventArgs e)
        {
            EventHandler<SendToBootUpdateEventArgs> handler = SendToBootUpdate;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        public bool RunVersionChecks(string s19FilePath, bool multicastUpgrade, string serialOrProductId)
        {
            string productId = null;

            bool stm32ConstantsSupported;
            bool allOK = true;
            // For multicast the argument is itself the product ID; otherwise it is looked up from
            // the device table by serial.
            if (multicastUpgrade)
            {
                productId = serialOrProductId;
                stm32ConstantsSupported = DeviceMangerObj.GetStm32ShadeConstantsSupportedByProductId(serialOrProductId);
            }
            else
            {
                productId = DeviceMangerObj.GetCsvProductIdBySerialNumber(serialOrProductId);
                stm32ConstantsSupported = DeviceMangerObj.GetStm32ShadeConstantsSupportedBySerialNumber(serialOrProductId);
            }
            // The NWK checks run only for the NWK product ID; the constants check below runs for
            // any device that supports it.
            if (productId == NWK_PRODUCT_ID)
            {
                int combinedS19Rev;
                int osRevMajorS19;
                int osRevMinorS19;
                int newMemorySupportBitmap;

                string codeRevBytesS19 = null;
                string opSigS19 = null;

                // Declining sets allOK to false, but the checks below still run and may show more
                // dialogs.
                if (multicastUpgrade && !RequestUserFeedback("Upgrading all QSE - NWKs will not affect the one connected to for flashing. To upgrade the connected QSE-NWK, select the device individually\n\nContinue?"))
                {
                    allOK = false;
                }

                // collect code levels to insure that they do not go too low
                // first check for the code revision
                codeRevBytesS19 = checkS19FileForData(s19FilePath, NWK_CODE_REV_ADDR, 4);
                // No code-revision block means the file is either NWK bootcode, identified by the
                // boot signature, or unusable.
                if (codeRevBytesS19 == null)
                {
                    opSigS19 = checkS19FileForData(s19FilePath, NWK_BOOT_OP_SIG_ADDR, OP_SIG_BYTE_LEN);
                    if (opSigS19 == null || !opSigS19.Equals(NWK_BOOT_OP_SIG))
                    {
                        QSFlashTool.DisplayError("Could not find OS Revision information in the provided s19 file.");
                        allOK = false;
                    }
                    else
                    {
                        if (!RequestUserFeedback("This will program NWK Bootcode. Do not power cycle the NWK during this process.\n\nContinue?"))
                        {
                            allOK = false;
                        }
                    }
                }
                else
                {
                    // for NWK processing the memory mask
                    osRevMajorS19 = Convert.ToInt32(codeRevBytesS19.Substring(NWK_OS_MAJOR_CHAR_OFFSET, NWK_OS_MAJOR_CHAR_LEN), 16);
                    // Example: block "08003C01" gives major 0x08 = 8, minor 0x3C = 60 and bitmap
                    // 0x01.
                    osRevMinorS19 = Convert.ToInt32(codeRevBytesS19.Substring(NWK_OS_MINOR_CHAR_OFFSET, NWK_OS_MINOR_CHAR_LEN), 16);
                    newMemorySupportBitmap = Convert.ToInt32(codeRevBytesS19.Substring(NWK_NEW_MEMORY_BITMAP_CHAR_OFFSET, NWK_NEW_MEMORY_BITMAP_CHAR_LEN), 16);
                    // Shift binds tighter than OR, so 8 and 60 combine to 8 × 256 + 60 = 2108, on
                    // the same scale as the version constants.
                    combinedS19Rev = (osRevMajorS19 << 8 | osRevMinorS19);

                    allOK &= runNWKRevisionChecks(multicastUpgrade, serialOrProductId, combinedS19Rev, newMemorySupportBitmap);
                }
            }
            // The hardware-byte comparison runs only when the file really is a constants image, as
            // shown by the valid code at its address.
            if (stm32ConstantsSupported && checkS19FileForData(s19FilePath, DeviceMangerObj.GetStm32ShadeConstantsValidAddressBySerialNumber(serialOrProductId), STM32_SHADE_CONSTANTS_VALID_LENGTH_BYTES) == STM32_SHADE_CONSTANTS_VALID_CODE)
            {

                uint shadeCode = 0;
                if (!uint.TryParse(productId, System.Globalization.NumberStyles.HexNumber, null, out shadeCode))
                {
                    QSFlashTool.DisplayError("Bad product ID in CSV file!");
                    return false;
                }
                // Example: product ID "0012AB00" parses to 0x0012AB00; masking and shifting leave
                // 0xAB, printed as "AB".
                uint deviceHardwareByte = (shadeCode & HARDWARE_BYTE_BITMASK) >> 8;

                // One byte read from the file as two hex characters; null means the constants
                // image has no device type at that address.
                string shadeConstHardwareByteStr = checkS19FileForData(s19FilePath, DeviceMangerObj.GetStm32ShadeHwByteAddressBySerialNumber(serialOrProductId), 1);

                if (shadeConstHardwareByteStr == null)
                {
                    QSFlashTool.DisplayError("Shade constants file doesn't contain a device type! Ensure the s19 file you are using is good.");
                    return false;
                }

                // A mismatch means that flashing these constants would change what device type the
                // hardware reports.
                if (deviceHardwareByte.ToString("X") != shadeConstHardwareByteStr) //Special Case: Change reported as BRAVEBEX-Enterprise to BRAVEBEX-Pro
                {
                    // For devices whose hardware byte prints as the excluded value, the mismatch
                    // is allowed without a prompt.
                    if (deviceHardwareByte.ToString("X") != STM32_SHADE_INVALID_CONSTANTS_HARDWARE_BYTE)//Exclude Indy Case
                    {
                        allOK = RequestUserFeedback("Warning: Provided shade constants will change device type. Do you wish to proceed?");
                    }

                }
            }
            return allOK;
        }

        private bool runNWKRevisionChecks(bool multicastUpgrade, string serialOrProductId, int combinedS19Rev, int newMemorySupportBitmap)
        {
            bool allOK = true;
            List<string> serialsToCheck = new List<string>();
            // Only bit 0 of the bitmap matters here; zero means the file lacks the memory support
            // that NWKs at 2108 and above need.
            int s19MemoryMask = newMemorySupportBitmap & REV_2_NEW_MEMORY_MASK;

            // An image revision from 2085 to 2105 inclusive is refused whatever the device is
            // running.
            if (combinedS19Rev >= SUSPECT_NWK_S19_LOW_VERSION && combinedS19Rev <= SUSPECT_NWK_S19_HIGH_VERSION)
            {
                QSFlashTool.DisplayError("NWK firmware versions 8.37 through 8.57 are not recommended for use." + Environment.NewLine + "Please select another version of the NWK firmware for flashing.");
                allOK = false;
            }

            // The same target set the upgrade would use, so every affected NWK is checked; each
            // failure shows its own dialog and all of them still run.
            if (!multicastUpgrade)
            {
                serialsToCheck.Add(serialOrProductId);
            }
            else
            {
                serialsToCheck = DeviceMangerObj.GetSerialNumbersWithCsvProductId(serialOrProductId);
            }

            foreach (string serialNumber in serialsToCheck)
            {
                uint combinedDeviceRev;
                // ensure that 8.37 through 8.57 are not used as a downgrade - see nwk OC-1107
                int osMajorRevDevice = DeviceMangerObj.GetOsMajorRevBySerialNumber(serialNumber);
                int osMinorRevDevice = DeviceMangerObj.GetOsMinorRevBySerialNumber(serialNumber);
                // A reported revision of -1 means unknown; it is treated as 0 so that the range
                // checks pass, and it is rejected separately below.
                if (osMajorRevDevice == -1 || osMinorRevDevice == -1)
                {
                    combinedDeviceRev = 0;
                }
                else
                {
                    combinedDeviceRev = (uint)(osMajorRevDevice << 8 | osMinorRevDevice);
                }

                // Refuses an image at or below 2085 for a device running 2085–2105; for example, a
                // device at 2088 with an image at 2078 is stopped.
                if (combinedDeviceRev >= SUSPECT_NWK_S19_LOW_VERSION && combinedDeviceRev <= SUSPECT_NWK_S19_HIGH_VERSION && combinedS19Rev <= SUSPECT_NWK_S19_LOW_VERSION)
                {
                    QSFlashTool.DisplayError("It is not recommended that you downgrade the firmware of a NWK at version 8.37 through 8.57." + Environment.NewLine + "If a downgrade of this NWK: " + serialNumber + " is needed then first upgrade the NWK to version 8.58; then downgrade the NWK.");
                    allOK = false;
                }

                // Device at 2108 or above with an image whose bit 0 is clear: refused.
                if ((combinedDeviceRev >= NWK_S19_NEW_VERSION_BIT_VERSION) &&
                    ((s19MemoryMask) == 0))
                {
                    QSFlashTool.DisplayError("NWKs at version 8.60 and above cannot be flashed unless the selected firmware is compatible." + Environment.NewLine + "NWK: " + serialNumber + " cannot be flashed with this firmware");
                    allOK = false;
                }

                // Any unknown revision part blocks flashing, because the checks above could not
                // judge that device.
                if (osMajorRevDevice == -1 || osMinorRevDevice == -1)
                {
                    QSFlashTool.DisplayError("NWK: " + serialNumber + " has an UNKNOWN OS. Flashing cannot be performed." + Environment.NewLine + "To continue wait a few minutes so that the NWK can report correct OS version or power cycle the NWK.");
                    allOK = false;
                }
            }
            return allOK;
        }
    }
}
