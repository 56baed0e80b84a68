/*
 * Records one firmware update run in a per-day text file through the shared LoggerHelper text
 * writer. InitializeLogging keeps the link map, opens the file, and writes a banner and the
 * distinct device classes found on all links. It then subscribes OnProgressChanged to the
 * QSFirmwareUpdaterByDeviceClass progress event, which turns each progress batch into Started,
 * Completed, Failed or skipped lines. A class enters updatedDeviceClass once its Started entry is
 * written. FinalizeLogging lists the starting classes that never got a Started entry, stamps the
 * finish time, unsubscribes and closes the writer, so it must follow InitializeLogging on the same
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    /// <summary>
    /// This Class takes care of logging data of all devices that supports Firmware Update, Logs is saved in "DeviceFirmwareUpdaterLogs.txt"
    /// </summary>
    [BelridorLogging]
    public class DeviceFirmwareUpdaterLog
    {
        /// <summary>
        /// Guards only the lazy creation of the singleton in Instance.
        /// </summary>
        private static readonly object instanceLocker = new object();

        /// <summary>
        /// Created on first access to Instance and reused for every run, so each InitializeLogging
        /// call replaces the per-run fields below.
        /// </summary>
        private static DeviceFirmwareUpdaterLog instance;
        /// <summary>
        /// The caller's dictionary itself, keyed by link id; progress events whose LinkId is not a
        /// key are ignored by WriteDeviceTypeUpdateProgressInfo.
        /// </summary>
        private Dictionary<uint, LinkFirmwareUpdateInfo> linkFirmwareUpdateInfos;
        /// <summary>
        /// Distinct device classes that have had a Started entry written during this run; recreated
        /// empty by InitializeLogging.
        /// </summary>
        private List<DeviceClass> updatedDeviceClass;
        /// <summary>
        /// Distinct device classes seen on all links when logging started, in first-seen order;
        /// filled by ListDeviceTypes and compared with updatedDeviceClass in WritePendingDevices.
        /// </summary>
        private List<DeviceClass> deviceClassesToBeUpdated;
        /// <summary>
        /// Read once from configuration when the type is initialized. InitializeLogging appends the
        /// month, day and four-digit year and ".txt" directly with no separator, so every run on
        /// the same day resolves to the same file name, and the value must carry its own trailing
        /// path separator to name a directory.
        /// </summary>
        private static string logFilePath = GulliverConfiguration.Instance.FirmwareUpdateLogFileDirectory;

        /// <summary>
        /// stringManager object is used to fetch strings from string table
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Logger for this class
        /// </summary>
        private static ILogger<DeviceFirmwareUpdaterLog> Log
        {
            get
            {
                return BelridorLogging<DeviceFirmwareUpdaterLog>.Log;
            }
        }

        /// <summary>
        /// Device Firmware Updater class constructor, Private as it is a singleton 
        /// </summary>
        private DeviceFirmwareUpdaterLog()
        {
            // Empty for now
        }

        /// <summary>
        /// Singleton instance that should be used to access methods while Updating Device Firmware Versions
        /// </summary>
        public static DeviceFirmwareUpdaterLog Instance
        {
            get
            {
                // Creation happens inside the lock, so concurrent first callers still share one
                // instance; every later read also takes the lock.
                lock (instanceLocker)
                {
                    if (instance == null)
                    {
                        instance = new DeviceFirmwareUpdaterLog();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        ///  Get or Set Log File name
        /// </summary>
        private static string LogFilePath
        {
            get
            {
                return DeviceFirmwareUpdaterLog.logFilePath;
            }
            set
            {
                DeviceFirmwareUpdaterLog.logFilePath = value;
            }
        }
        /// <summary>
        /// Method to initialize Device Firmware Log Entry.
        /// </summary>
        /// <param name="linkFirmwareInfos">Dictionary of all link id as key, and their corresponding firmware update info as value</param>
        internal void InitializeLogging(Dictionary<uint, LinkFirmwareUpdateInfo> linkFirmwareInfos)
        {
            //Ensure Network Writer Format is correct when logging for Device Firmware Updates
            LoggerHelper.Instance.LoggingMode = NetworkWriterLoggingMode.TextFiles;
            //List of all device class that succesfully updated it's device firmware 
            updatedDeviceClass = new List<DeviceClass>();
            deviceClassesToBeUpdated = new List<DeviceClass>();
            //all links firmware update info, stores all link id as key and firmware update info as value 
            linkFirmwareUpdateInfos = linkFirmwareInfos;
            //If log file Name is provided by config file then only initialize logging
            if (LogFilePath != string.Empty && LogFilePath != null)
            {
                //Add the file name with Date in MMddyyyy format so that a new file is used every day to log all Device Firmware update, so that logs do not interfere with each other 
                LoggerHelper.Instance.InitializeTextWriter(LogFilePath + DateTime.Now.ToString(@"MMddyyyy", I18NManager.CurrentCulture) + ".txt");
                //Write the starting log that can be differentiatiable from various other log entries 
                WriteInitialData();
                //register for progress change events during firmware update
                RegisterFirmwareUpdateEvents();
            }
            else
            {
                // Reached when the configured value is null or empty: no text writer is opened, no
                // banner or device list is written and OnProgressChanged is not subscribed,
                // although the link map and both class lists have already been reset.
                Log.LogInformation("Device firmware update process is not going to be logged as the log file name is not provided in config file. Please provide the value for the key FirmwareUpdateLogFileDirectory in config");
            }
        }

        /// <summary>
        /// Write Initial Device Information Logs while Updating Firmware
        /// </summary>
        private void WriteInitialData()
        {
            // Writes the banner, then the start time in the current culture's "G" general pattern,
            // then the class list; ListDeviceTypes relies on linkFirmwareUpdateInfos, which
            // InitializeLogging sets before calling this.
            PrintStartingAndEndingText();
            WriteDeviceFirmwareUpdaterLog(stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceFirmwareUpdaterWrite11, DateTime.Now.ToString(@"G", I18NManager.CurrentCulture))); // @" _Write1_ Firmware Update Device List:" 
            ListDeviceTypes();
        }

        /// <summary>
        /// Find out number of Devices by class and write it into the log
        /// </summary>
        private void ListDeviceTypes()
        {
            //@"_Write1_The following device types will be updated:"
            WriteDeviceFirmwareUpdaterLog(stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceFirmwareUpdaterWrite7), false);
            // Each class name is written once, at the first device of that class; for example two
            // links holding devices of classes A, B and A, C produce the indented lines A, B, C.
            // Null entries in the link map are skipped.
            string deviceTypeName=string.Empty;
            //list of all device class to keep track of those devices whose firmware has been updated till now, this list is compared with list of
            //device class of updated devices to know which device class still left to update
            deviceClassesToBeUpdated = new List<DeviceClass>();
            foreach (LinkFirmwareUpdateInfo linkUpdateInfo in linkFirmwareUpdateInfos.Values)
            {
                if (linkUpdateInfo != null)
                {
                    foreach (DeviceInfo deviceInfo in linkUpdateInfo.DeviceInfos)
                    {
                        //get the device class string 
                        deviceTypeName = BelridorEnum.GetValueString(deviceInfo.DeviceClassType, TextFlavor.ScreenDisplay, null);
                        // The list keeps first-appearance order, which is the order printed here
                        // and later in WritePendingDevices.
                        if (!deviceClassesToBeUpdated.Contains(deviceInfo.DeviceClassType)) 
                        {
                            //write the device type name in log file
                            WriteDeviceFirmwareUpdaterLog("         " + deviceTypeName, false);
                            //add the device class to list of device classes to be updated in near future 
                            deviceClassesToBeUpdated.Add(deviceInfo.DeviceClassType);
                        }
                    }
                }
            }
            // Ends the indented type list with one blank line, since the entries above were
            // written without surrounding blank lines.
            LoggerHelper.Instance.TextWriter.WriteLine();
        }

        /// <summary>
        /// Write all about when a specific device class starts updating and when a specific device class is updated after updating it's firmware
        /// </summary>
        /// <param name="progressInfo">progressInfo object contains device related data</param>
        public void WriteDeviceTypeUpdateProgressInfo(QSDeviceFirmwareUpdateProgressInfo progressInfo, FirmwareOperationStatus progressStatus)
        {
            // Writes only when the event's link is in the link map and that link has class info
            // for the event's device; otherwise the event is dropped silently. deviceCount is the
            // number of devices in that class on that link, not a number carried by the event.
            DeviceInfo deviceInfo = progressInfo.GetDeviceInfo();
            if (linkFirmwareUpdateInfos.ContainsKey(progressInfo.LinkId))
            {
                LinkFirmwareUpdateInfo linkFirmwareUpdateInfo = linkFirmwareUpdateInfos[progressInfo.LinkId];
                if (linkFirmwareUpdateInfo.GetQSDeviceClassFirmwareUpdateInfo(deviceInfo) != null)
                {
                    int deviceCount = linkFirmwareUpdateInfo.GetQSDeviceClassFirmwareUpdateInfo(deviceInfo).Devices.Count;
                    string deviceTypeName = BelridorEnum.GetValueString(deviceInfo.DeviceClassType, TextFlavor.ScreenDisplay, null);
                    string stringToLog = string.Empty;
                    // Only Completed, Failed and Started produce text; any other status passed in
                    // writes nothing. Failed always writes the failure line: a non-empty
                    // ErrorMessage is given with it, otherwise the item's status name is given.
                    switch (progressStatus)
                    {
                        //write this when device update is completed successfully
                        case FirmwareOperationStatus.Completed:
                            {
                                //@" _Write1_{0}_t _write2_{1}_t _write3_ updated"
                                stringToLog = stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceFirmwareUpdaterWrite1, progressInfo.DateTimeHeader, deviceCount, deviceTypeName);
                                WriteDeviceFirmwareUpdaterLog(stringToLog);
                                break;
                            }
                        //write this when device update is failed
                        case FirmwareOperationStatus.Failed:
                            {
                                // If not blank
                                if (!string.IsNullOrEmpty(progressInfo.ErrorMessage))
                                {
                                    //@" _Write1_{0}_t _write2_{1}_t _write3_ failed_t _write4_{3}"
                                    stringToLog = stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceFirmwareUpdaterWrite2, progressInfo.DateTimeHeader, deviceCount, deviceTypeName, progressInfo.ErrorMessage);
                                }
                                else
                                {
                                    //@" _Write1_{0}_t _write2_{1}_t _write3_ failed_t _write4_{3}"
                                    stringToLog = stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceFirmwareUpdaterWrite2, progressInfo.DateTimeHeader, deviceCount, deviceTypeName, progressInfo.FirmwareOperationStatus.ToString());
                                }
                                // write the failure string
                                WriteDeviceFirmwareUpdaterLog(stringToLog);
                                break;
                            }
                        //write this when starts updating the firmware 
                        case FirmwareOperationStatus.Started:
                            {
                                //@" _Write1_{0} _write2_Links [{1}] _write3_to be updated - {2} _write4_ devices"
                                stringToLog = stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceFirmwareUpdaterWrite3, progressInfo.DateTimeHeader, linkFirmwareUpdateInfo.LinkPath, deviceCount, deviceTypeName);
                                // Started writes the summary line with the link path, then one
                                // line per device in the class, and only then records the class as
                                // updated, so for WritePendingDevices a class counts once it
                                // starts, whatever its later outcome.
                                WriteDeviceFirmwareUpdaterLog(stringToLog);
                                //if device updating is started, write initial device related information such as device serial number, 
                                //its firmware revision before updating, its current firmware revision and its attached system address
                                WriteInitialDeviceData(linkFirmwareUpdateInfo, deviceInfo);
                                //add the device type name to the list of device classes that has already updated it's device firmware 
                                if (!updatedDeviceClass.Contains(deviceInfo.DeviceClassType))
                                {
                                    // Added at most once, so the list stays distinct like
                                    // deviceClassesToBeUpdated and the two counts can be compared.
                                    updatedDeviceClass.Add(deviceInfo.DeviceClassType);
                                }
                                break;
                            }
                    }
                }
            }            
        }

        /// <summary>
        /// this method returns a stirng containing some details of device such as device serial number,
        /// device firmware revision before updating, current firmware revision of the device that is available and the core system address of the device 
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private string GetCompleteDeviceString(DomainDeviceBase device)
        {
            //device serial number
            string serialNum = device.SerialNumber.ToString("X8");
            // The serial number is formatted as eight upper-case hex digits with leading zeros,
            // e.g. 0x1A2B becomes 00001A2B. Enclosure devices read both revisions from their
            // enclosure runtime object; any other device is cast to ControlStationDevice and
            // ControlStationDeviceRuntimeDomainObject, and a device of another type throws
            // InvalidCastException at that cast.
            string firmware = string.Empty, availableFirmware = string.Empty;
            if (device is EnclosureDevice)
            {
                //device firmware revision before updating
                firmware = ((EnclosureDeviceRuntimeDomainObject)((EnclosureDevice)device).RuntimeDomainObject).FirmwareRevStatus.DisplayProcessorFirmwareRev;
                //current firmware revision of the device that is available
                availableFirmware = ((EnclosureDeviceRuntimeDomainObject)((EnclosureDevice)device).RuntimeDomainObject).FirmwareRevStatus.DisplayAvailableFirmwareRev;
            }
            else
            {
                //device firmware revision before updating
                firmware = ((ControlStationDeviceRuntimeDomainObject)((ControlStationDevice)device).RuntimeDomainObject).FirmwareRevStatus.DisplayProcessorFirmwareRev;
                //current firmware revision of the device that is available
                availableFirmware = ((ControlStationDeviceRuntimeDomainObject)((ControlStationDevice)device).RuntimeDomainObject).FirmwareRevStatus.DisplayAvailableFirmwareRev;
            }
            //@" _write1_Serial #: _write2_{0} _write3_Device Firmware: _write4_{1}  _write5_Available Firmware: _write6_{2}"
            return stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceFirmwareUpdaterWrite4, serialNum, firmware, availableFirmware);
        }

        /// <summary>
        /// Write Initial Data once a device class is started to update and below are the details basically given in log file used for each device type that is updating 
        /// Link path , device type, serial number of device, firm1 = old firmware of the device in hex format, 
        /// firm2 = available firmware bundled in the file system for the device.
        /// </summary>
        /// <param name="linkFirmwareInfo"></param>
        /// <param name="deviceInfo"></param>
        internal void WriteInitialDeviceData(LinkFirmwareUpdateInfo linkFirmwareInfo, DeviceInfo deviceInfo)
        {
            // Writes one line per device of the event's class on this link, without blank lines,
            // so the devices form a block under the Started line. Each line is the link path, a
            // backslash, the class display name, then the text from GetCompleteDeviceString, with
            // no separator added between the class name and that text.
            string deviceTypeName = BelridorEnum.GetValueString(deviceInfo.DeviceClassType, TextFlavor.ScreenDisplay, null);
            string linkPath = linkFirmwareInfo.LinkPath;
            foreach (DomainDeviceBase device in linkFirmwareInfo.GetQSDeviceClassFirmwareUpdateInfo(deviceInfo).Devices.Values)
            {
                //write link path, device type, serial number of device, firm1 = old firmware of the device in hex format, 
                //firm2 = available firmware bundled in the file system for the device.
                WriteDeviceFirmwareUpdaterLog(linkPath + "\\" + deviceTypeName + GetCompleteDeviceString(device), false);
            }
        }

        /// <summary>
        /// This method writes the final Device Firmware Updater Log
        /// </summary>
        /// <param name="stringMessage">stringMessage contains the exact message that should be written into the log</param>
        public void WriteDeviceFirmwareUpdaterLog(string stringMessage)
        {
            // Default form used for headline entries: the message is framed by a blank line before
            // and after.
            WriteDeviceFirmwareUpdaterLog(stringMessage, true);
        }


        // Write firmware updater log with or without blank lines after it
        public void WriteDeviceFirmwareUpdaterLog(string stringMessage, bool newBlankLine)
        {
            // Any exception from the writer is sent to the debug log and swallowed, so a failed
            // log write never stops the update; only OutOfMemoryException and
            // StackOverflowException are rethrown.
            try
            {
                //write blank line
                if (newBlankLine)
                {
                    LoggerHelper.Instance.TextWriter.WriteLine();
                }
                //write string message in log 
                LoggerHelper.Instance.TextWriter.WriteLine(stringMessage);
                //write blank line
                if (newBlankLine)
                {
                    LoggerHelper.Instance.TextWriter.WriteLine();
                }
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (Exception exception)
            {
                Log.LogDebug(exception, "Exception writing firmware updater log");
            }
        }

        /// <summary>
        /// Finalize the Logging Device Firmware Update Event
        /// </summary>
        public void FinalizeLogging()
        {
            //write final log to specify about failure at sending file or those devices that didn't update their firmware
            WritePendingDevices();
            //Time when device firmware upater stopped running
            WriteDeviceFirmwareUpdaterLog(stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceFirmwareUpdaterWrite12, DateTime.Now.ToString(@"G", I18NManager.CurrentCulture)), true);//@" Finished firmware update    Time: {0}"
            //unregister events that registered while initializog logging of device firmware upadte
            UnregisterFirmwareUpdateEvents();
            // The order matters. The pending list and finish time are written while the writer is
            // still open, and the handler is removed so later progress events write nothing. The
            // closing banner is the last line before CleanUpTextWriterAndStream releases the
            // writer.
            PrintStartingAndEndingText();
            LoggerHelper.Instance.CleanUpTextWriterAndStream();
        }

        /// <summary>
        /// Write Pending Devices. This method finds out those devices that hasn't updated it's firmware, reasons can be due to errors while sending file to processor or device didn't need firmware update after comparing it's available firmware with current firmware 
        /// </summary>
        public void WritePendingDevices()
        {
            //if not all device's firmware have been updated :
            // 1. failed to send firmware file to processor
            // 2. devices don't need firmware update after comparing it's available firmware with current firmware 
            if (deviceClassesToBeUpdated.Count != updatedDeviceClass.Count)
            {
                //@" _Write1_The following device types may not have been updated:"
                WriteDeviceFirmwareUpdaterLog(stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateDeviceFirmwareUpdaterWrite10), false);
                // Only the counts are compared. When they differ, every class from the starting
                // list without a Started entry is written as an indented line. Equal counts write
                // nothing, and a class that started but then failed is not listed here.
                string deviceTypeName = string.Empty;
                //foreach device class that hasn't updated write device class name in log
                foreach (DeviceClass deviceClassName in deviceClassesToBeUpdated)
                {
                    if (!updatedDeviceClass.Contains(deviceClassName))
                    {
                        deviceTypeName = BelridorEnum.GetValueString(deviceClassName, TextFlavor.ScreenDisplay, null);
                        WriteDeviceFirmwareUpdaterLog("         " + deviceTypeName, false);
                    }
                }
            }
        }

        /// <summary>
        /// Write Starting or Ending text of Device Firmware  Update Log
        /// </summary>
        public void PrintStartingAndEndingText()
        {
            //@"***************************************************************************************"
            WriteDeviceFirmwareUpdaterLog("*********************************************************************************************************************************");
        }

        /// <summary>
        /// Register firmware update events to update ui and log things while updating device firmware
        /// </summary>
        private void RegisterFirmwareUpdateEvents()
        {
            // Removing before adding keeps exactly one subscription even though InitializeLogging
            // can run many times on the singleton. A new delegate for the same instance method
            // compares equal, so the removal matches an earlier registration and is a no-op when
            // there is none.
            QSFirmwareUpdaterByDeviceClass firmwareUpdater = (QSFirmwareUpdaterByDeviceClass)QSFirmwareUpdaterByDeviceClass.Instance;
            //First Remove Update Event handler if any, so that while updating event is registered only once
            firmwareUpdater.ProgressUpdate -= new ProgressEventDelegate(OnProgressChanged);
            //Register for Update Event Before Update Starts
            firmwareUpdater.ProgressUpdate += new ProgressEventDelegate(OnProgressChanged);
        }

        /// <summary>
        /// Unregister firmware update events 
        /// </summary>
        private void UnregisterFirmwareUpdateEvents()
        {
            ((QSFirmwareUpdaterByDeviceClass)QSFirmwareUpdaterByDeviceClass.Instance).ProgressUpdate -= new ProgressEventDelegate(OnProgressChanged);
        }

        /// <summary>
        /// Change event of firmware update. Write progress info in GUI etc 
        /// </summary>
        /// <param name="sender">Unused in function definition. </param>
        /// <param name="eventArgs">Contains progressdata and task type. task type describes the task progress event of 4 categories. 
        /// These categories are 1. File 2. Device 3. Link 4. ProcessorSystem</param>
        private void OnProgressChanged(object sender, ProgressEventArgs eventArgs)
        {
            // Each item in the batch is handled on its own. For a device item, a block-locked
            // error type is written as Started; otherwise an error message or a Failed,
            // ResponseTimeOut or RespondedWithDifferentVersion status is written as Failed.
            // Separately, Device-task batches also write Completed and Skipped items.
            if (eventArgs.ProgressData != null)
            {
                foreach (ProgressInfo progressInfo in eventArgs.ProgressData)
                {
                    //if it's a device update progress event
                    if (progressInfo is QSDeviceFirmwareUpdateProgressInfo)
                    {
                        // Checked first, so a block-locked item is logged as Started even if it
                        // also carries an error message.
                        if (((QSDeviceFirmwareUpdateProgressInfo)progressInfo).ErrorType == Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType.S7ReporedBlockLockedErrorType)
                        {
                            //if error type is S7 reported block locked , it means it is a lost progress event that should be logged as it arrives. This lost event occurs when block is locked
                            WriteDeviceTypeUpdateProgressInfo((QSDeviceFirmwareUpdateProgressInfo)progressInfo, FirmwareOperationStatus.Started);
                        }
                        else if (!string.IsNullOrEmpty(progressInfo.ErrorMessage) || progressInfo.FirmwareOperationStatus == FirmwareOperationStatus.Failed || progressInfo.FirmwareOperationStatus == FirmwareOperationStatus.ResponseTimeOut || progressInfo.FirmwareOperationStatus == FirmwareOperationStatus.RespondedWithDifferentVersion)
                        {
                            //if error message is not empty or update is failed or response time out occurs or responded with firmware version for device other than requested version
                            //, then also it's lost event that should be written in log
                            WriteDeviceTypeUpdateProgressInfo((QSDeviceFirmwareUpdateProgressInfo)progressInfo, FirmwareOperationStatus.Failed);
                        }
                        // This check is separate from the chain above, so it runs for every device
                        // item in a Device-task batch.
                        if (eventArgs.TaskType == TaskTypeOfProgress.Device)
                        {
                            //When device update is completed write it in log to notify user that update is completed successfully, 
                            if (progressInfo.FirmwareOperationStatus == FirmwareOperationStatus.Completed)
                            {
                                WriteDeviceTypeUpdateProgressInfo((QSDeviceFirmwareUpdateProgressInfo)progressInfo, FirmwareOperationStatus.Completed);
                            }
                            //Log in if a particular  firmware update is skipped, reason here is already using latest firmware 
                            if (progressInfo.FirmwareOperationStatus == FirmwareOperationStatus.Skipped)
                            {
                                // Skipped items bypass WriteDeviceTypeUpdateProgressInfo and use
                                // the item's own text, so they need no entry in the link map and
                                // never touch updatedDeviceClass.
                                WriteDeviceFirmwareUpdaterLog(progressInfo.DateTimeHeader + progressInfo.GetProgressInfoAsString());
                            }
                        }

                    }
                    //if it's a firmware file upload event to system, then write it into log as it can have clue for device update problems 
                    if (progressInfo is FirmwareFileUploadProgressInfo)
                    {
                        // File upload items are written without blank lines as header, item text
                        // and status name, plus the error message when one is present.
                        if (!string.IsNullOrEmpty(progressInfo.ErrorMessage))
                        {
                            WriteDeviceFirmwareUpdaterLog(progressInfo.DateTimeHeader + progressInfo.GetProgressInfoAsString() + progressInfo.FirmwareOperationStatus.ToString() + " " + progressInfo.ErrorMessage, false);
                        }
                        else
                        {
                            WriteDeviceFirmwareUpdaterLog(progressInfo.DateTimeHeader + progressInfo.GetProgressInfoAsString() + progressInfo.FirmwareOperationStatus.ToString(), false);
                        }
                    }
                }
            }
        }
    }
}
