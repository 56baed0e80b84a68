/*
 * Discovers devices on a serial network and keeps what it learns in a static dictionary keyed by
 * serial number. A discovery run broadcasts an info dump request and then a boot revision request
 * through NwkSerialComm. Each reply is parsed with a regex, and its product ID is matched against
 * the embedded "Device List.csv". A DeviceInfo is stored for every matched device, and for
 * unmatched ones when unknown devices are shown. Engineering mode then asks each stored device for
 * its code revision and keeps the unique identifier. The by-serial getters read the dictionary, so
 * they reflect the last run and belong after its final progress update; the by-product-ID getters
 * rescan the CSV.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using AsyncLogging;
using NwkComm;
using System.Reflection;
using System.IO;

namespace QsDeviceManager
{
    class DeviceManager
    {
        /// <summary>
        /// Indices of the capture groups in INFO_DUMP_RESPONSE_PATTERN, in the order the groups
        /// appear; 0 is the whole match.
        /// </summary>
        private enum ENUM_INFO_DUMP_GROUPS
        {
            FULL_PACKET = 0,
            SERIAL_NUMBER,
            OS_MAJOR,
            OS_MINOR,
            BOOT_MAJOR,
            BOOT_MINOR,
            PRODUCT_ID,
        }
        private static readonly string BROADCAST_REQUEST_INFO_DUMP = "#PETREL_PACKET,00FFFFFFFFFF011B";
        /// <summary>
        /// After six skipped hex digits this captures an eight-digit serial number. After 16 more
        /// skipped digits and the literal 011C, it captures four two-digit revision bytes and an
        /// eight-digit product ID. Only uppercase hex matches, so product IDs taken from a match
        /// are always uppercase.
        /// </summary>
        private static readonly string INFO_DUMP_RESPONSE_PATTERN = "~PETREL_PACKET,[0-9A-F]{6}([0-9A-F]{8})[0-9A-F]{16}011C([0-9A-F]{2})([0-9A-F]{2})([0-9A-F]{2})([0-9A-F]{2})([0-9A-F]{8})";

        /// <summary>
        /// Group indices for BOOT_REV_RESPONSE_PATTERN; this reply carries no OS revision.
        /// </summary>
        private enum ENUM_BOOT_REV_GROUPS
        {
            FULL_PACKET = 0,
            SERIAL_NUMBER,
            BOOT_MAJOR,
            BOOT_MINOR,
            PRODUCT_ID
        }
        private static readonly string BROADCAST_REQUEST_BOOT_REV = "#PETREL_PACKET,00FFFFFFFFFF0118";
        /// <summary>
        /// Same layout as the info dump pattern up to the literal 0119, followed by two boot
        /// revision bytes and the eight-digit product ID.
        /// </summary>
        private static readonly string BOOT_REV_RESPONSE_PATTERN = "~PETREL_PACKET,[0-9A-F]{6}([0-9A-F]{8})[0-9A-F]{16}0119([0-9A-F]{2})([0-9A-F]{2})([0-9A-F]{8})";        

        /// <summary>
        /// Column indices of a row in the device list CSV. MAX_CSV_INFO is the column count (11) a
        /// row must reach before any column is read; shorter rows are treated as no match.
        /// </summary>
        private enum ENUM_CSV_INFO
        {
            PRODUCT_ID = 0,
            OP_SIG,
            OP_SIG_ADDR,
            DEVICE_DESCRIPTION,
            MODEL_NUMBERS,
            DATABASE_FILE_ID,
            FW_UPGRADE_SPECIAL_FEATURE,    // Defines if device shade constants are supported (Writing constants to corresponding locations)
            EEPROM_ADDRESS_WIDTH,
            MAX_MEMORY_READ_LENGTH,
            SHADE_CONSTANTS_VALID_ADDRESS,
            SHADE_HW_BYTE_ADDRESS,
            MAX_CSV_INFO
        }
        private readonly static string UNKNOWN_STRING = "UNKNOWN";
        private readonly static string UNKNOWN_DEVICE_STRING = "UNKNOWN DEVICE";
        // DEFAULT VALUES (For devices with unknown csv info)
        private readonly static bool DEFAULT_STM32_SHADE_CONSTANTS_SUPPORTED_VALUE = false;
        /// <summary>
        /// Used when a CSV row leaves the address empty, for unknown devices, and for serial
        /// numbers not in DeviceDict.
        /// </summary>
        private readonly static string DEFAULT_STM32_SHADE_CONSTANTS_VALID_ADDRESS = "FFFFFFFF";
        private readonly static string DEFAULT_STM32_SHADE_HW_BYTE_ADDRESS = "FFFFFFFF";

        // CODE REV REQUEST
        private static readonly string POINT_TO_POINT_CODE_REV_REQUEST = "#PETREL_PACKET,00SnSnSnSnFE0108";
        /// <summary>
        /// Reply to the code revision request sent to one device. Its groups follow
        /// ENUM_CODE_REV_REQUEST_RESPONSE, and the last one, 16 hex digits, becomes
        /// DeviceInfo.UniqueIdentifier.
        /// </summary>
        private static readonly string CODE_REV_RESPONSE_PATTERN = "~PETREL_PACKET,[0-9A-F]{6}([0-9A-F]{8})[0-9A-F]{16}0109([0-9A-F]{2})([0-9A-F]{2})([0-9A-F]{12})([0-9A-F]{2})([0-9A-F]{16})";
       
        /// <summary>
        /// MAX_CODE_REV_RESPONSE_GROUP (7) equals the six groups of CODE_REV_RESPONSE_PATTERN plus
        /// the whole match.
        /// </summary>
        private enum ENUM_CODE_REV_REQUEST_RESPONSE
        {
            FULL_PACKET = 0,
            SERIAL_NUMBER,
            REV_MAJOR,
            REV_MINOR,
            FINGERPRINT,
            REV_SELECTOR,
            UNIQUE_IDENTIFIER,
            MAX_CODE_REV_RESPONSE_GROUP   
        }

        /// <summary>
        /// Matched with Contains against the manifest resource names, so the namespace prefix that
        /// embedded resource names carry does not need to be spelled out.
        /// </summary>
        private static readonly string RESOURCE_FILE_NAME = "Device List.csv";

        private static readonly string LOGGING_PREPEND_DEVICE_MANAGER = "[DeviceManager] ";

        /// <summary>
        /// Precision levels for a CSV match, ordered so that a larger value is a more exact match;
        /// getDeviceInformationFromCsv keeps a row only when its level beats the best so far.
        /// </summary>
        private enum ENUM_DEVICE_CLASS_MATCH
        {
            MATCH_NONE = 0,
            MATCH_FAMILY,
            MATCH_PRODUCT,
            MATCH_HARDWARE_REVISION,
            MATCH_CUSTOM_REVISION
        }

        /// <summary>
        /// Logger, NwkSerial, ShowUnknownDevices, DiscoveryThread and DeviceDict are static, so all
        /// DeviceManager instances share them. Each constructor call replaces the logger, the
        /// serial link and the setting for every instance.
        /// </summary>
        private static SimpleAsyncLogger Logger;
        private static NwkSerialComm NwkSerial;

        private static bool ShowUnknownDevices = false; 

        /// <summary>
        /// Holds only the most recent thread; if DiscoverDevices is called again,
        /// StopDeviceDiscovery can abort only the newest one.
        /// </summary>
        private static Thread DiscoveryThread; 
        /// <summary>
        /// Written by the discovery thread and read by the public getters. It is cleared at the
        /// start of every run, so results from an earlier run never mix with new ones.
        /// </summary>
        private static Dictionary<string, DeviceInfo> DeviceDict = new Dictionary<string, DeviceInfo>(); //<SerialNumber, DeviceInfo>

        /// <summary>
        /// Raised on the thread doing discovery, not on the caller's, so WPF handlers have to
        /// marshal to the UI thread before touching controls.
        /// </summary>
        public event EventHandler<DiscoveryProgressUpdateEventArgs> ProgressUpdate;      
        public DeviceManager(NwkSerialComm nwkSerial, SimpleAsyncLogger logger, bool ShowUnknownDevicesSetting = false)
        {            
            Logger = logger;
            NwkSerial = nwkSerial;
            ShowUnknownDevices = ShowUnknownDevicesSetting;
        }

        /// <summary>
        /// Checks for subscribers first, so a run with no handlers attached does not throw.
        /// </summary>
        protected virtual void onProgressUpdate(DiscoveryProgressUpdateEventArgs e)
        {
            if (ProgressUpdate != null)
                ProgressUpdate(this, e);
        }

        /// <summary>
        /// Starts discovery on a background thread and returns at once; results are ready when
        /// ProgressUpdate reports with true as its first argument. As a background thread, it does
        /// not keep the process alive on exit. The default filter accepts any eight hex digits,
        /// which is every product ID the response patterns can capture.
        /// </summary>
        public void DiscoverDevices(bool engineering_mode_enabled = false, string deviceClassesToDiscoverRegex = "[A-Fa-f0-9]{8}")
        {
            DiscoveryThread = new Thread(() => discoverDevicesThread(engineering_mode_enabled, deviceClassesToDiscoverRegex));
            DiscoveryThread.IsBackground = true;
            DiscoveryThread.Start();
        }

        /// <summary>
        /// Aborts the running discovery thread. If DiscoverDevices was never called,
        /// DiscoveryThread is null; that exception, like any other from Abort, is swallowed.
        /// </summary>
        public void StopDeviceDiscovery()
        {
            try
            {
                DiscoveryThread.Abort();
            }
            catch { } // Ignore on exit
        }

        /// <summary>
        /// Runs one full discovery. Both broadcasts are sent before any reply is parsed, OS replies
        /// are stored first and boot replies after them, and then optional engineering queries go
        /// to every stored device. The final progress event, carrying true and the device count, is
        /// raised only after DeviceDict is complete.
        /// </summary>
        public void discoverDevicesThread(bool engineering_mode_enabled, string deviceClassesToDiscoverRegex)
        {
            List<string> infoDumpResponses = new List<string>();
            List<string> bootRevResponses = new List<string>();
            List<string> responsePatterns;                              
            // The reply timeout depends on the current baud rate; for example 115200 gives 2000
            // and an unlisted rate gives 10000 (see GetTimeoutForDeviceResponse).
            int timeout = GetTimeoutForDeviceResponse(NwkSerial.GetCurrentSerialBaudRate());

            DeviceDict.Clear(); // Clear previous results

            Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "Discovering Devices in OS");
            onProgressUpdate(new DiscoveryProgressUpdateEventArgs(false, "Discovering Devices in OS"));
            responsePatterns = new List<string>() { INFO_DUMP_RESPONSE_PATTERN };
            infoDumpResponses.AddRange(NwkSerial.SendPacketAndGatherResponsesWithRefreshingTimeout(BROADCAST_REQUEST_INFO_DUMP, responsePatterns, timeout));
                                          
            Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "Discovering Devices in Boot");
            onProgressUpdate(new DiscoveryProgressUpdateEventArgs(false, "Discovering Devices in Boot"));
            responsePatterns = new List<string>() { BOOT_REV_RESPONSE_PATTERN };
            bootRevResponses = NwkSerial.SendPacketAndGatherResponsesWithRefreshingTimeout(BROADCAST_REQUEST_BOOT_REV, responsePatterns, timeout);

            // Process OS devices and generate initial dictionary
            foreach (string packet in infoDumpResponses)
            {
                processInfoDumpResponse(packet, deviceClassesToDiscoverRegex);
            }

            // Process Boot devices and add them to the already established dictionary
            foreach (string packet in bootRevResponses)
            {
                processBootRevResponse(packet, deviceClassesToDiscoverRegex);
            }

            // Only devices already in DeviceDict are queried, so filtered-out devices, and unknown
            // ones unless they are shown, get no code revision request. Each request waits for a
            // single reply within the same timeout.
            if (engineering_mode_enabled)
            {
                // Send code rev requests to all devices in the dictionary, add the code revs to the current dictionary
                Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "Gathering Engineering Info");
                onProgressUpdate(new DiscoveryProgressUpdateEventArgs(false, "Gathering Engineering Info"));

                foreach (KeyValuePair<string, DeviceInfo> dict in DeviceDict)
                {
                    // Setting UniqueIdentifier on the stored DeviceInfo changes no key or entry,
                    // so the dictionary can be enumerated while it is updated.
                    string codeRevRequest = buildQsCommandGetCodeRev(dict.Key);
                    string codeRevRequestResponse = NwkSerial.SendPacketAndGetSingleResponse(codeRevRequest, CODE_REV_RESPONSE_PATTERN, timeout);
                    processCodeRevRequestResponse(dict.Key, codeRevRequestResponse);
                }
            }            

            logDiscoveredDevices();
            onProgressUpdate(new DiscoveryProgressUpdateEventArgs(true, "Number of devices = " + DeviceDict.Count.ToString()));
        }

        /// <summary>
        /// Runs a synchronous, OS-only discovery on the caller's thread: no boot broadcast, no
        /// engineering queries, and no product ID filter beyond eight hex digits. It still clears
        /// DeviceDict first, so boot-mode devices from an earlier run are dropped.
        /// </summary>
        public void discoverDevicesInOs()
        {
            List<string> infoDumpResponses = new List<string>();            
            string deviceClassesToDiscoverRegexMaster = "[A-Fa-f0-9]{8}";
            int timeout = GetTimeoutForDeviceResponse(NwkSerial.GetCurrentSerialBaudRate());

            DeviceDict.Clear(); // Clear previous results

            Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "Discovering Devices in OS");
            onProgressUpdate(new DiscoveryProgressUpdateEventArgs(false, "Discovering Devices in OS"));
        
            infoDumpResponses.AddRange(NwkSerial.SendPacketAndGatherResponsesWithRefreshingTimeout(BROADCAST_REQUEST_INFO_DUMP,
                                                                                                   new List<string>() { INFO_DUMP_RESPONSE_PATTERN },
                                                                                                   timeout));

            // Process OS devices and generate initial dictionary
            foreach (string packet in infoDumpResponses)
            {
                processInfoDumpResponse(packet, deviceClassesToDiscoverRegexMaster);
            }

            logDiscoveredDevices();
            onProgressUpdate(new DiscoveryProgressUpdateEventArgs(true, "Number of devices = " + DeviceDict.Count.ToString()));
        }
        /// <summary>
        /// Turns one info dump reply into a DeviceInfo marked as not in boot mode and stores it
        /// under its serial number.
        /// </summary>
        private void processInfoDumpResponse(string packet, string deviceClassesToDiscoverRegex)
        {
            string serialNumber;
            string productIdDevice;
            string devName;
            int osMajor;
            int osMinor;
            int bootMajor;
            int bootMinor;
            string deviceDescription;
            string operateSignature;
            string operateSignatureAddress;
            bool stm32ShadeConstantsSupported;
            string stm32ShadeConstantsValidAddress;
            string stm32ShadeHwByteAddress;
            DeviceInfo.AddressWidth eepromAddressWidth;
            int maxMemoryReadLength;
            bool isInBootMode = false;

            Regex infoDumpResponse = new Regex(INFO_DUMP_RESPONSE_PATTERN);
            Match matches = infoDumpResponse.Match(packet);
            serialNumber = matches.Groups[(int)ENUM_INFO_DUMP_GROUPS.SERIAL_NUMBER].Value;
            // Revision bytes are parsed as hex, so a group of 0A gives 10 and FF gives 255.
            osMajor = Convert.ToInt32(matches.Groups[(int)ENUM_INFO_DUMP_GROUPS.OS_MAJOR].Value, (int)16);
            osMinor = Convert.ToInt32(matches.Groups[(int)ENUM_INFO_DUMP_GROUPS.OS_MINOR].Value, (int)16);
            bootMajor = Convert.ToInt32(matches.Groups[(int)ENUM_INFO_DUMP_GROUPS.BOOT_MAJOR].Value, (int)16);
            bootMinor = Convert.ToInt32(matches.Groups[(int)ENUM_INFO_DUMP_GROUPS.BOOT_MINOR].Value, (int)16);
            // Regex.Match in the filter below is not anchored, so the filter succeeds when its
            // pattern occurs anywhere in the product ID; a prefix filter must start with ^.
            // Replies that fail the filter are dropped without logging.
            productIdDevice = matches.Groups[(int)ENUM_INFO_DUMP_GROUPS.PRODUCT_ID].Value;
            // THIS IS THE FIRST PLACE THAT WE VERIFIY OUR REGEX TO DECIDE IF WE INCLUDE THE DEVICE AS PART OF THE DISCOVERED DEVICES OR NOT
            if (Regex.Match(productIdDevice, deviceClassesToDiscoverRegex).Success)
            {
                // Replaced from the matched row below; an unmatched device is stored with
                // UNKNOWN_STRING instead.
                string productIdFromCsv = "00000000";
                // Check the device list csv for the best match on the product id
                string[] csvInfo = getDeviceInformationFromCsv(productIdDevice);
                // Get the device description for a match in the device_list, most precise be default
                if (csvInfo != null && csvInfo.Length >= (int)ENUM_CSV_INFO.MAX_CSV_INFO)
                {
                    // This is the matched row's own ID, which can be coarser than the device's: a
                    // device 1A2B3C4D matched at product level gives 1A2B0000. Devices are later
                    // grouped and selected by this value, not by their own ID.
                    productIdFromCsv = csvInfo[(int)ENUM_CSV_INFO.PRODUCT_ID].Replace("0x", "");
                    operateSignature = csvInfo[(int)ENUM_CSV_INFO.OP_SIG];
                    operateSignatureAddress = csvInfo[(int)ENUM_CSV_INFO.OP_SIG_ADDR].Replace("0x", "");
                    deviceDescription = csvInfo[(int)ENUM_CSV_INFO.DEVICE_DESCRIPTION];
                    devName = csvInfo[(int)ENUM_CSV_INFO.MODEL_NUMBERS];
                    // Exact, case-sensitive comparison; any other text, or an empty column, gives
                    // false.
                    stm32ShadeConstantsSupported = csvInfo[(int)ENUM_CSV_INFO.FW_UPGRADE_SPECIAL_FEATURE] == "STM32_SHADE_CONSTANTS_SUPPORTED";
                    // Empty columns fall back to the defaults; a non-empty value is kept exactly
                    // as written, including any 0x.
                    stm32ShadeConstantsValidAddress = string.IsNullOrEmpty(csvInfo[(int)ENUM_CSV_INFO.SHADE_CONSTANTS_VALID_ADDRESS]) ? DEFAULT_STM32_SHADE_CONSTANTS_VALID_ADDRESS : csvInfo[(int)ENUM_CSV_INFO.SHADE_CONSTANTS_VALID_ADDRESS];
                    stm32ShadeHwByteAddress = string.IsNullOrEmpty(csvInfo[(int)ENUM_CSV_INFO.SHADE_HW_BYTE_ADDRESS]) ? DEFAULT_STM32_SHADE_HW_BYTE_ADDRESS : csvInfo[(int)ENUM_CSV_INFO.SHADE_HW_BYTE_ADDRESS];
                    eepromAddressWidth = ValidateAddressWidth(csvInfo[(int)ENUM_CSV_INFO.EEPROM_ADDRESS_WIDTH]);
                    // The column is read as a decimal integer; an empty column gives 64.
                    maxMemoryReadLength = string.IsNullOrEmpty(csvInfo[(int)ENUM_CSV_INFO.MAX_MEMORY_READ_LENGTH]) ? 64 : Convert.ToInt32(csvInfo[(int)ENUM_CSV_INFO.MAX_MEMORY_READ_LENGTH]);

                    DeviceInfo deviceInfo = new DeviceInfo(serialNumber, productIdDevice, productIdFromCsv, osMajor, osMinor, bootMajor, bootMinor, isInBootMode, deviceDescription,
                        devName, operateSignature, operateSignatureAddress, stm32ShadeConstantsSupported,
                        stm32ShadeConstantsValidAddress, stm32ShadeHwByteAddress, eepromAddressWidth, maxMemoryReadLength);

                    // The indexer adds or overwrites, so duplicate replies from one serial number
                    // keep the last one.
                    DeviceDict[serialNumber] = deviceInfo;
                }
                else 
                {
                    // Unknown devices get fixed placeholders: UNKNOWN_STRING as CSV product ID,
                    // name, op sig and address, the default shade addresses, EE_Unknown width and
                    // a read length of 64. They are logged as not found whether or not they are
                    // stored.
                    if (ShowUnknownDevices) // Whether we show unknown devices in the dropdown, or only devices we support with fw upgrade sw
                    {
                        // Add the device to DeviceDict, but mark its description, csv product id and operate signature as unknown
                        DeviceInfo deviceInfo = new DeviceInfo(serialNumber, productIdDevice, UNKNOWN_STRING, osMajor, osMinor, bootMajor, bootMinor, isInBootMode,
                                                               UNKNOWN_DEVICE_STRING, UNKNOWN_STRING,
                                                               UNKNOWN_STRING, UNKNOWN_STRING,
                                                               false, DEFAULT_STM32_SHADE_CONSTANTS_VALID_ADDRESS, DEFAULT_STM32_SHADE_HW_BYTE_ADDRESS,
                                                               DeviceInfo.AddressWidth.EE_Unknown, 64);

                        DeviceDict[serialNumber] = deviceInfo;
                    }

                    Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "SN: " + serialNumber + " with product ID: " + productIdDevice + " was not not found in the csv file");
                }
            }
        }
              
        /// <summary>
        /// Same steps as processInfoDumpResponse, but for a device in boot mode: both OS revision
        /// parts are stored as -1 and isInBootMode is true.
        /// </summary>
        private void processBootRevResponse(string packet, string deviceClassesToDiscoverRegex)
        {
            string serialNumber;
            string productIdDevice;
            string devName;
            int osMajor = -1;
            int osMinor = -1;
            int bootMajor;
            int bootMinor;
            bool isInBootMode = true;
            string deviceDescription;
            string operateSignature;
            string operateSignatureAddress;
            bool stm32ShadeConstantsSupported;
            string stm32ShadeConstantsValidAddress;
            string stm32ShadeHwByteAddress;
            DeviceInfo.AddressWidth eepromAddressWidth;
            int maxMemoryReadLength;

            Regex bootRevResponse = new Regex(BOOT_REV_RESPONSE_PATTERN);
            Match matches = bootRevResponse.Match(packet);
            serialNumber = matches.Groups[(int)ENUM_BOOT_REV_GROUPS.SERIAL_NUMBER].Value;
            bootMajor = Convert.ToInt32(matches.Groups[(int)ENUM_BOOT_REV_GROUPS.BOOT_MAJOR].Value, (int)16);
            bootMinor = Convert.ToInt32(matches.Groups[(int)ENUM_BOOT_REV_GROUPS.BOOT_MINOR].Value, (int)16);
            // Filtered exactly as in processInfoDumpResponse, with the same unanchored match.
            productIdDevice = matches.Groups[(int)ENUM_BOOT_REV_GROUPS.PRODUCT_ID].Value;
            // THIS IS THE FIRST PLACE THAT WE VERIFIY OUR REGEX TO DECIDE IF WE INCLUDE THE DEVICE AS PART OF THE DISCOVERED DEVICES OR NOT
            if (Regex.Match(productIdDevice, deviceClassesToDiscoverRegex).Success)
            {
                string productIdFromCsv = "00000000";
                // Check the device list csv for the best match on the product id
                string[] csvInfo = getDeviceInformationFromCsv(productIdDevice);
                // Get the device description for a match in the device_list, most precise be default
                if (csvInfo != null && csvInfo.Length >= (int)ENUM_CSV_INFO.MAX_CSV_INFO)
                {
                    productIdFromCsv = csvInfo[(int)ENUM_CSV_INFO.PRODUCT_ID].Replace("0x", "");
                    operateSignature = csvInfo[(int)ENUM_CSV_INFO.OP_SIG];
                    operateSignatureAddress = csvInfo[(int)ENUM_CSV_INFO.OP_SIG_ADDR].Replace("0x", "");
                    deviceDescription = csvInfo[(int)ENUM_CSV_INFO.DEVICE_DESCRIPTION];
                    devName = csvInfo[(int)ENUM_CSV_INFO.MODEL_NUMBERS];
                    stm32ShadeConstantsSupported = csvInfo[(int)ENUM_CSV_INFO.FW_UPGRADE_SPECIAL_FEATURE] == "STM32_SHADE_CONSTANTS_SUPPORTED";
                    // As in the OS path, empty shade address columns are replaced by the defaults.
                    stm32ShadeConstantsValidAddress = string.IsNullOrEmpty(csvInfo[(int)ENUM_CSV_INFO.SHADE_CONSTANTS_VALID_ADDRESS]) ? DEFAULT_STM32_SHADE_CONSTANTS_VALID_ADDRESS : csvInfo[(int)ENUM_CSV_INFO.SHADE_CONSTANTS_VALID_ADDRESS];
                    stm32ShadeHwByteAddress = string.IsNullOrEmpty(csvInfo[(int)ENUM_CSV_INFO.SHADE_HW_BYTE_ADDRESS]) ? DEFAULT_STM32_SHADE_HW_BYTE_ADDRESS : csvInfo[(int)ENUM_CSV_INFO.SHADE_HW_BYTE_ADDRESS];
                    eepromAddressWidth = ValidateAddressWidth(csvInfo[(int)ENUM_CSV_INFO.EEPROM_ADDRESS_WIDTH]);
                    maxMemoryReadLength = string.IsNullOrEmpty(csvInfo[(int)ENUM_CSV_INFO.MAX_MEMORY_READ_LENGTH]) ? 64 : Convert.ToInt32(csvInfo[(int)ENUM_CSV_INFO.MAX_MEMORY_READ_LENGTH]);

                    DeviceInfo deviceInfo = new DeviceInfo(serialNumber, productIdDevice, productIdFromCsv, osMajor, osMinor, bootMajor, bootMinor, isInBootMode,
                        deviceDescription, devName,
                        operateSignature, operateSignatureAddress,
                        stm32ShadeConstantsSupported,
                        stm32ShadeConstantsValidAddress, stm32ShadeHwByteAddress,
                        eepromAddressWidth, maxMemoryReadLength);

                    // The indexer overwrites any existing entry with the same serial number.
                    DeviceDict[serialNumber] = deviceInfo;
                }
                else 
                {
                    if (ShowUnknownDevices) // Whether we show unknown devices in the dropdown, or only devices we support with fw upgrade sw
                    {
                        // Add the device to DeviceDict, but mark its description, csv product id and operate signature as unknown
                        DeviceInfo deviceInfo = new DeviceInfo(serialNumber, productIdDevice, UNKNOWN_STRING, osMajor, osMinor, bootMajor, bootMinor, isInBootMode,
                                                               UNKNOWN_DEVICE_STRING, UNKNOWN_STRING,
                                                               UNKNOWN_STRING, UNKNOWN_STRING,
                                                               false, DEFAULT_STM32_SHADE_CONSTANTS_VALID_ADDRESS, DEFAULT_STM32_SHADE_HW_BYTE_ADDRESS,
                                                               DeviceInfo.AddressWidth.EE_Unknown, 64);

                        // No need to check ContainsKey() because OS and Boot devices do not respond to the other side's requests
                        DeviceDict[serialNumber] = deviceInfo;
                    }

                    Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "SN: " + serialNumber + " with product ID: " + productIdDevice + " was not not found in the csv file");
                }
            }
        }

        /// <summary>
        /// Stores the 16-digit unique identifier from a code revision reply on the device's entry;
        /// a null or empty reply stores an empty string. The serial number must already be a key in
        /// DeviceDict, which holds because the caller passes keys taken from it.
        /// </summary>
        private void processCodeRevRequestResponse(string serialNumber, string codeRevRequestResponsePacket)
        {
            if (!string.IsNullOrEmpty(codeRevRequestResponsePacket))
            {
                Regex codeRevRegEx = new Regex(CODE_REV_RESPONSE_PATTERN);
                Match groups = codeRevRegEx.Match(codeRevRequestResponsePacket);
                if (groups.Groups.Count >= (int)ENUM_CODE_REV_REQUEST_RESPONSE.MAX_CODE_REV_RESPONSE_GROUP)
                {
                    DeviceDict[serialNumber].UniqueIdentifier = groups.Groups[(int)ENUM_CODE_REV_REQUEST_RESPONSE.UNIQUE_IDENTIFIER].Value;
                }
                else
                {
                    DeviceDict[serialNumber].UniqueIdentifier = string.Empty;
                }
            }
            else
            {
                DeviceDict[serialNumber].UniqueIdentifier = string.Empty;
            }
        }
        
        /// <summary>
        /// Finds the most precise row of the embedded device list for a product ID, or returns null
        /// when no row matches. The ID is cut into four candidates by zeroing trailing byte pairs;
        /// for 1A2B3C4D these are 1A2B3C4D (custom revision), 1A2B3C00 (hardware revision),
        /// 1A2B0000 (product) and 1A000000 (family). The ID needs at least eight characters, or
        /// Substring throws. The whole file is read on every call.
        /// </summary>
        private string [] getDeviceInformationFromCsv(string productIdDevice)
        {            
            string line;            
            string[] csvDeviceInfo;
            string currentLineProductId;

            string csvProductIdCustomRevision = productIdDevice.Substring(0, 8);
            string csvProductIdHwRevision = productIdDevice.Substring(0, 6) + "00";
            string csvProductIdProduct = productIdDevice.Substring(0, 4) + "0000";
            string csvProductIdFamily = productIdDevice.Substring(0, 2) + "000000";

            string resourceName = "";
            // If several resource names contain the file name, the last one listed wins.
            foreach (string resourceCandidate in Assembly.GetExecutingAssembly().GetManifestResourceNames())
            {
                if (resourceCandidate.Contains(RESOURCE_FILE_NAME))
                {
                    resourceName = resourceCandidate;
                }
            }                    

            Assembly assembly = Assembly.GetExecutingAssembly();

            string[] bestMatchDeviceInformation = null; // By default, device was not present (return NULL)

            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using(StreamReader sr = new StreamReader(stream))
            {
                ENUM_DEVICE_CLASS_MATCH currentDevClassMatch = ENUM_DEVICE_CLASS_MATCH.MATCH_NONE; // Default to none                

                while ((line = sr.ReadLine()) != null)
                {
                    ENUM_DEVICE_CLASS_MATCH lineParsedDevClassMatch = ENUM_DEVICE_CLASS_MATCH.MATCH_NONE; // Default to none
                    // Lines are split on every comma with no quoting, so no field may contain a
                    // comma; callers check the returned row's length against MAX_CSV_INFO. A 0x
                    // prefix on the first column is removed before comparing. The comparisons are
                    // case-sensitive, so IDs in the file must use uppercase hex, as the device
                    // replies do.
                    csvDeviceInfo = line.Split(',');

                    // First is ProductId, then OpSig, then OpSigAddr, then Device Description
                    currentLineProductId = csvDeviceInfo[(int)ENUM_CSV_INFO.PRODUCT_ID].Replace("0x", "");                    

                    // Check to see hierarchically if we have a match
                    if (currentLineProductId.Equals(csvProductIdCustomRevision))
                    {
                        // Tests run from most to least precise and stop at the first hit, so a
                        // device ID that ends in zeros, such as 1A2B0000, rates a row 1A2B0000 as
                        // a custom-revision match.
                        lineParsedDevClassMatch = ENUM_DEVICE_CLASS_MATCH.MATCH_CUSTOM_REVISION;
                    }
                    else if (currentLineProductId.Equals(csvProductIdHwRevision))
                    {
                        lineParsedDevClassMatch = ENUM_DEVICE_CLASS_MATCH.MATCH_HARDWARE_REVISION;
                    }
                    else if (currentLineProductId.Equals(csvProductIdProduct))
                    {
                        lineParsedDevClassMatch = ENUM_DEVICE_CLASS_MATCH.MATCH_PRODUCT;
                    }
                    else if (currentLineProductId.Equals(csvProductIdFamily))
                    {
                        lineParsedDevClassMatch = ENUM_DEVICE_CLASS_MATCH.MATCH_FAMILY;
                    }

                    // Report the highest match which is the enum val is not NONE and greater than the last recorded match
                    if (lineParsedDevClassMatch > currentDevClassMatch)
                    {
                        // The test is strictly greater, so among rows at the same level the first
                        // one in the file is kept. A later row at a better level still replaces
                        // it; for example, a family row followed by a product row yields the
                        // product row.
                        currentDevClassMatch = lineParsedDevClassMatch;
                        bestMatchDeviceInformation = csvDeviceInfo;
                    }
                }
            } 

            return bestMatchDeviceInformation;
        }
     
        /// <summary>
        /// Writes the ToString of every stored DeviceInfo between banner lines.
        /// </summary>
        private void logDiscoveredDevices()
        {
            Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "===========================================================");
            Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "Discovered Devices");
            Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "===========================================================");
            foreach (DeviceInfo info in DeviceDict.Values)
            {
                Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + info.ToString());
            }
            Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "===========================================================");
            Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "End of Discovered Devices");
            Logger.WriteToLogAndWait(LOGGING_PREPEND_DEVICE_MANAGER + "===========================================================");
        }        

        /// <summary>
        /// Parses a decimal column and accepts it only if it names a defined
        /// DeviceInfo.AddressWidth value; empty, non-numeric or undefined numbers give EE_Unknown.
        /// </summary>
        private DeviceInfo.AddressWidth ValidateAddressWidth(string addressWidth)
        {
            DeviceInfo.AddressWidth eepromAddressWidth;
            int parsedAddrWidth;

            if (!string.IsNullOrEmpty(addressWidth) && int.TryParse(addressWidth, out parsedAddrWidth) && Enum.IsDefined(typeof(DeviceInfo.AddressWidth), (DeviceInfo.AddressWidth)parsedAddrWidth))
            {
                eepromAddressWidth = (DeviceInfo.AddressWidth)(parsedAddrWidth);
            }
            else
            {
                eepromAddressWidth = DeviceInfo.AddressWidth.EE_Unknown;
            }

            return eepromAddressWidth;
        }

        /// <summary>
        /// Maps the baud rate to the reply timeout passed to NwkSerialComm. Slower rates wait
        /// longer, and any rate not listed, such as 57600, gets 10000, the same value as 9600.
        /// </summary>
        public int GetTimeoutForDeviceResponse(int serialBaudRate)
        {
            switch(serialBaudRate)
            {
                case 9600:
                    return 10000;
                case 19200:
                    return 7000;
                case 38400:
                    return 4000;
                case 115200:
                    return 2000;
                default:
                    return 10000; // 10000 can be a default timeout for unknown baud rates, this will be the Older Panel / Excel / linear SC9600 Rate
            }            
        }

        /// <summary>
        /// Matches on ProductIdFromCsv, the matched CSV row's ID, so every device that fell into
        /// the same row is returned, whatever its own full ID. Unknown devices all share
        /// UNKNOWN_STRING.
        /// </summary>
        public List<string> GetSerialNumbersWithCsvProductId(string csvProductId)
        {
            List<string> serialNumbers = new List<string>();

            // We need to get valid serial numbers for devices with our specified product id
            foreach (DeviceInfo info in DeviceDict.Values)
            {
                if (csvProductId == info.ProductIdFromCsv)
                {
                    serialNumbers.Add(info.SerialNumber);
                }
            }

            return serialNumbers;
        }
        /// <summary>
        /// Each by-serial getter returns the stored field, or a fallback when the serial number is
        /// absent: null for the string getters and -1 for OS revisions. The shade, width and memory
        /// getters fall back to the class defaults. Devices found in boot mode also return -1 for
        /// their OS revisions.
        /// </summary>
        public string GetOpSigAddressBySerialNumber(string serialNumber)
        {
            string deviceDescription = null;

            if(DeviceDict.ContainsKey(serialNumber))
            {
                deviceDescription = DeviceDict[serialNumber].OperateSignatureAddress;
            }

            return deviceDescription;
        }
        public string GetDeviceDescriptionBySerialNumber(string serialNumber)
        {
            string deviceDescription = null;

            if(DeviceDict.ContainsKey(serialNumber))
            {
                deviceDescription = DeviceDict[serialNumber].DeviceDescription;
            }

            return deviceDescription;
        }

        public string GetOpSigBySerialNumber(string serialNumber)
        {
            string opSig = null;
            if(DeviceDict.ContainsKey(serialNumber))
            {
                opSig = DeviceDict[serialNumber].OperateSignature;
            }
            return opSig;
        }

        public int GetOsMajorRevBySerialNumber(string serialNumber)
        {
            int osMajor = -1;

            if (DeviceDict.ContainsKey(serialNumber))
            {
                osMajor = DeviceDict[serialNumber].OsMajorRev;
            }
            return osMajor;
        }

        public int GetOsMinorRevBySerialNumber(string serialNumber)
        {
            int osMinor = -1;
            if (DeviceDict.ContainsKey(serialNumber))
            {
                osMinor = DeviceDict[serialNumber].OsMinorRev;
            }
            return osMinor;
        }

        public string GetCsvProductIdBySerialNumber(string serialNumber)
        {
            string csvProductId = null;

            if (DeviceDict.ContainsKey(serialNumber))
            {
                csvProductId = DeviceDict[serialNumber].ProductIdFromCsv;
            }
            return csvProductId;
        }

        public bool GetStm32ShadeConstantsSupportedBySerialNumber(string serialNumber)
        {
            bool stm32ShadeConstantsSupported;

            if (DeviceDict.ContainsKey(serialNumber))
            {
                stm32ShadeConstantsSupported = DeviceDict[serialNumber].Stm32ShadeConstantsSupported;
            }
            else // Default to false if serial number is not in the dictionary for any reason
            {
                stm32ShadeConstantsSupported = DEFAULT_STM32_SHADE_CONSTANTS_SUPPORTED_VALUE;
            }

            return stm32ShadeConstantsSupported;
        }

        public string GetStm32ShadeConstantsValidAddressBySerialNumber(string serialNumber)
        {
            string stm32ShadeConstantsValidAddress;

            if (DeviceDict.ContainsKey(serialNumber))
            {
                stm32ShadeConstantsValidAddress = DeviceDict[serialNumber].Stm32ShadeConstantsValidAddress;
            }
            else // Default to ffffffff if serial number is not in the dictionary for any reason
            {
                stm32ShadeConstantsValidAddress = DEFAULT_STM32_SHADE_CONSTANTS_VALID_ADDRESS;
            }

            return stm32ShadeConstantsValidAddress;
        }

        public string GetStm32ShadeHwByteAddressBySerialNumber(string serialNumber)
        {
            string stm32ShadeHwByteAddress;

            if (DeviceDict.ContainsKey(serialNumber))
            {
                stm32ShadeHwByteAddress = DeviceDict[serialNumber].Stm32ShadeHwByteAddress;
            }
            else // Default to ffffffff if serial number is not in the dictionary for any reason
            {
                stm32ShadeHwByteAddress = DEFAULT_STM32_SHADE_HW_BYTE_ADDRESS;
            }

            return stm32ShadeHwByteAddress;
        }

        public DeviceInfo.AddressWidth GetEepromAddressWidthBySerialNumber(string serialNumber)
        {
            DeviceInfo.AddressWidth EepromAddressWidth;

            if (DeviceDict.ContainsKey(serialNumber))
            {
                EepromAddressWidth = DeviceDict[serialNumber].EepromAddressWidth;
            }
            else // Default to unknown if serial number is not in the dictionary for any reason
            {
                EepromAddressWidth = DeviceInfo.AddressWidth.EE_Unknown;
            }

            return EepromAddressWidth;
        }

        public int GetMaxMemoryReadLengthBySerialNumber(string serialNumber)
        {
            int maxMemReadLength;

            if (DeviceDict.ContainsKey(serialNumber))
            {
                maxMemReadLength = DeviceDict[serialNumber].MaxMemoryReadLength;
            }
            else // Default to 64 if serial number is not in the dictionary for any reason
            {
                // Same 64 as is given to devices whose CSV read-length column is empty, and to
                // unknown devices.
                maxMemReadLength = 64;
            }

            return maxMemReadLength;
        }
        /// <summary>
        /// The by-product-ID getters bypass DeviceDict and rescan the embedded CSV on every call,
        /// picking the best row as discovery does. The ID needs at least eight characters, and no
        /// match or a short row gives false or null.
        /// </summary>
        public bool GetStm32ShadeConstantsSupportedByProductId(string productId)
        {
            bool stm32ShadeConstantsSupported;

            string[] csvInfo = getDeviceInformationFromCsv(productId);
            if (csvInfo != null && csvInfo.Length >= (int)ENUM_CSV_INFO.MAX_CSV_INFO)
            {
                stm32ShadeConstantsSupported = csvInfo[(int)ENUM_CSV_INFO.FW_UPGRADE_SPECIAL_FEATURE] == "STM32_SHADE_CONSTANTS_SUPPORTED";
            }
            else
            {
                stm32ShadeConstantsSupported = false;
            }
            
            return stm32ShadeConstantsSupported;
        }
        public string GetOpSigAddressByProductId(string productId)
        {
            string deviceDescription = null;

            string[] csvInfo = getDeviceInformationFromCsv(productId);
            if (csvInfo != null && csvInfo.Length >= (int)ENUM_CSV_INFO.MAX_CSV_INFO)
            {
                deviceDescription = csvInfo[(int)ENUM_CSV_INFO.OP_SIG_ADDR].Replace("0x", "");
            }

            return deviceDescription;          
        }
        public string GetDeviceDescriptionByProductId(string productId)
        {
            string deviceDescription = null;

            string[] csvInfo = getDeviceInformationFromCsv(productId);
            if (csvInfo != null && csvInfo.Length >= (int)ENUM_CSV_INFO.MAX_CSV_INFO)
            {
                // Replace removes every 0x in the description text, not only a prefix.
                deviceDescription = csvInfo[(int)ENUM_CSV_INFO.DEVICE_DESCRIPTION].Replace("0x", "");
            }

            return deviceDescription;            
        }

        public string GetOpSigByProductId(string productId)
        {
            string opSig = null;

            string[] csvInfo = getDeviceInformationFromCsv(productId);
            if (csvInfo != null && csvInfo.Length >= (int)ENUM_CSV_INFO.MAX_CSV_INFO)
            {
                opSig = csvInfo[(int)ENUM_CSV_INFO.OP_SIG].Replace("0x", "");
            }

            return opSig; 
        }
        /// <summary>
        /// Returns a copy of the keys, so a later discovery run does not change a list already
        /// handed out.
        /// </summary>
        public List<string> GetListOfDiscoveredDeviceSerialNumbers()
        {
            return new List<string>(DeviceDict.Keys);
        }

        /// <summary>
        /// The order follows the dictionary's enumeration, which is not guaranteed to match
        /// discovery order or serial order.
        /// </summary>
        public List<string> GetListOfDiscoveredDeviceInfoForDisplay(bool engineering_mode_enabled = false)
        {
            List<string> deviceInfo = new List<string>();

            foreach(DeviceInfo info in DeviceDict.Values)
            {
                deviceInfo.Add(info.ToStringForDisplay(engineering_mode_enabled));
            }                    

            return deviceInfo;
        }

        /// <summary>
        /// Builds one line per distinct CSV product ID. For example, two devices matched to row
        /// 1A2B0000 with description Sensor give "--All Sensors (Product Id: 1A2B0000) [2 found]".
        /// The description is looked up again by product ID, which rescans the CSV once for each
        /// group.
        /// </summary>
        public List<string> GetListOfDiscoveredDeviceGroupsForDisplay()
        {
            List<string> deviceInfo = new List<string>();
            Dictionary<string, int> productIdCountDictionary = new Dictionary<string, int>();

            // Count occurrences in our dictionary via productId
            foreach (DeviceInfo info in DeviceDict.Values)
            {
                if (productIdCountDictionary.ContainsKey(info.ProductIdFromCsv))
                {
                    productIdCountDictionary[info.ProductIdFromCsv]++;
                }
                else
                {
                    productIdCountDictionary[info.ProductIdFromCsv] = 1;
                }
            }
          
            foreach (var productIdKey in productIdCountDictionary.Keys)
            {
                StringBuilder groupInfo = new StringBuilder();
                groupInfo.Append("--All ");
                groupInfo.Append(string.Format("{0}s", productIdKey == UNKNOWN_STRING ? UNKNOWN_DEVICE_STRING : GetDeviceDescriptionByProductId(productIdKey)));
                groupInfo.Append(" (Product Id: " + productIdKey +  ") ");
                groupInfo.Append("[" + productIdCountDictionary[productIdKey] + " found]");
                deviceInfo.Add(groupInfo.ToString());
            }            

            return deviceInfo;
        }
        /// <summary>
        /// A product ID is checked against the ProductIdFromCsv of stored devices, not against
        /// their own IDs; a serial number is checked as a dictionary key.
        /// </summary>
        public bool DoesDeviceExist(string serialOrProductId, bool isProductId)
        {
            bool serialNumberFound = false;

            if (isProductId)
            {
                if (GetSerialNumbersWithCsvProductId(serialOrProductId).Count >= 1)
                {
                    serialNumberFound = true;
                }
            }
            else
            {
                if (DeviceDict.ContainsKey(serialOrProductId))
                {
                    serialNumberFound = true;
                }
            }
            return serialNumberFound;   
        }

        /// <summary>
        /// The list is new but holds the same DeviceInfo objects, so changes made to them also show
        /// in DeviceDict.
        /// </summary>
        public List<DeviceInfo> GetDeviceDictionary()
        {
            return DeviceDict.Values.ToList();
        }

        /// <summary>
        /// Returns null when the serial number was not discovered in the last run.
        /// </summary>
        public DeviceInfo GetDeviceInfoBySerial(string serialNumber)
        {
            DeviceInfo deviceInfo;

            if (DeviceDict.ContainsKey(serialNumber))
            {
                deviceInfo = DeviceDict[serialNumber];
            }
            else
            {
                deviceInfo = null;
            }

            return deviceInfo;
        }

        /// <summary>
        /// Puts the serial number in place of SnSnSnSn in the point-to-point template; only an
        /// eight-character serial, as captured from a reply, keeps the request at its expected
        /// length.
        /// </summary>
        private string buildQsCommandGetCodeRev(string serialNumber)
        {
            return POINT_TO_POINT_CODE_REV_REQUEST.Replace("SnSnSnSn", serialNumber);
        }
    }
}
