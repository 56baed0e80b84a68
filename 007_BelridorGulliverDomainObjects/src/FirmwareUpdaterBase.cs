/*
 * Holds the state and notifications that every firmware updater shares. This includes maps from
 * system id to firmware file names, from file name to file bytes and from processor file name to
 * local file name, along with counters, a progress queue and a list of failed systems. These
 * collections are static, so every updater reads and writes one shared set, and each construction
 * or reset replaces them with empty ones. The constructor records the new object as
 * CurrentInstance. Derived updaters report through the protected Raise methods, and the file
 * uploader reports back through OnCleanFileSystemStart, OnFileUploadStart and
 * NotifyFileUploadProgress.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.RuntimeServerProxy;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
    using Belridor.Gulliver.Infrastructure.Utilities;

    /// <summary>
    /// Concrete updaters must implement Dispose(bool); the public Dispose calls it with true and
    /// then suppresses finalization.
    /// </summary>
    [BelridorLogging]
    public abstract class FirmwareUpdaterBase : IDisposable, IFirmwareFileUploadRequester
    {
        /// <summary>
        /// When sending commands to a range of devices at a time, 
        /// I couldn't find the max number of bytes allowed in the ASCII format.
        /// This is a potential problem yet to be encountered.
         /// </summary>
        internal const int MaxNumberOfBytesInBitmap = 64;
        /// <summary>
        /// Together with MaxNumberOfBytesInBitmap this gives 64 × 8 = 512 bit positions in a device
        /// bitmap.
        /// </summary>
        internal const int NumberOfBitsInAByte = 8; // 8 bits in a Byte;

        /// <summary>
        /// Stays null until DefaultDeviceBitmap is first read, which allocates it.
        /// </summary>
        protected byte[] defaultDeviceBitmap;

        // The string (file name) is device firmware update file that should be taken from the ByteArray 
        // created from the file and used in uploading to the processor.
        protected static Dictionary<uint, List<String>> systemIdToFileNames;
        /// <summary>
        /// Firmware file contents keyed by file name, handed out as the live dictionary by
        /// FirmwareFiles.
        /// </summary>
        protected static Dictionary<string, byte[]> firmwareFiles;
        /// <summary>
        /// Maps a file name as stored on the processor to the local file path; exposed as
        /// DeviceFileNameToWindowsFilename.
        /// </summary>
        protected static Dictionary<string, string> filenameOnProcessorToWindowsFilename;
        /// <summary>
        /// Wait handles keyed by system id; unlike the other statics these are created by
        /// ResetFirmwareUpdater rather than by InitializeObjects.
        /// </summary>
        protected static Dictionary<uint, ManualResetEvent> manualResetEvents;
        protected static List<ManualResetEvent> manualResetEventsList;

        /// <summary>
        /// Replaced with a new empty queue whenever InitializeObjects runs.
        /// </summary>
        protected static ReaderWriterQueue<ProgressInfo> progressInfoQueue;
        /// <summary>
        /// System ids whose upload failed; emptied by every InitializeObjects call.
        /// </summary>
        protected static List<uint> systemsFailedToUpload;

        protected bool firmwareUpdateInProgress;
        protected bool updateBoot;

        /// <summary>
        /// ResetCounts zeroes all four counters. InitializeObjects leaves devicesUpdatedSoFarCount
        /// alone, and ResetFirmwareUpdater zeroes that one separately.
        /// </summary>
        internal int devicesToUpdateCount;
        internal int devicesUpdatedSoFarCount;
        protected int commandsToSendCount;
        protected float commandsFinishedCount;

        /// <summary>
        /// Localized string source used when building failure messages, such as the
        /// file-name-length error raised by the by-class updater.
        /// </summary>
        protected IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();

        /* Access singleton instance in registering to FirmwareUpdateProcessProgressUpdate event and handle
         * the overall progress of selecting, deselecting, uploading, updating, etc. to the loads */
        internal static FirmwareUpdaterBase CurrentInstance { get; private set; }

        protected FirmwareUpdaterBase()
        {
            // Every construction overwrites CurrentInstance, so it refers to the updater built
            // last. The call to InitializeObjects also replaces the static collections that any
            // earlier instance was using.
            CurrentInstance = this;
            InitializeObjects();
        }

        public event FirmwareUpdateProcessProgressUpdateEventDelegate OverallProgressUpdate;
        protected void RaiseOverallProgressUpdateEvent(FirmwareUpdateProcessAction action)
        {
            if (OverallProgressUpdate != null)
            {
                OverallProgressUpdate(this, new FirmwareUpdateProcessProgressUpdateEventArgs(action));
            }
        }

        protected void RaiseOverallProgressUpdateEvent(FirmwareUpdateProcessAction action, BitArray deviceBitmap, uint linkId)
        {
            if (OverallProgressUpdate != null)
            {
                OverallProgressUpdate(this, new FirmwareUpdateProcessProgressUpdateEventArgs(action, deviceBitmap, linkId));
            }
        }


        public event FirmwareUpdateFailedEvent FirmwareUpdateFailed;
        protected void RaiseFirmwareUpdateFailedEvent(String reason, Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType firmwareUpdateErrorType)
        {
            if (FirmwareUpdateFailed != null)
            {
                // The log entry sits inside the subscriber check, so it is written only when a
                // handler is attached.
                Log.LogInformation("QS Firmware Update: Raising FirmwareUpdateFailed Event: {FirmwareUpdateErrorType}, Message: {Reason}", firmwareUpdateErrorType, reason);
                FirmwareUpdateFailed(this, new FirmwareUpdateFailedEventArgs(reason, firmwareUpdateErrorType));
            }
        }

        protected void RaiseFirmwareUpdateFailedEvent(String reason, Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType firmwareUpdateErrorType, List<uint> systemsFailed)
        {
            if (FirmwareUpdateFailed != null)
            {
                Log.LogInformation("QS Firmware Update: Raising FirmwareUpdateFailed Event: {FirmwareUpdateErrorType}, Message: {Reason}, SystemsFailed: {SystemsFailed}", firmwareUpdateErrorType, reason, systemsFailed);
                FirmwareUpdateFailed(this, new FirmwareUpdateFailedEventArgs(reason, firmwareUpdateErrorType, systemsFailed));
            }
        }

        /// <summary>
        /// This overload ties the failure to one link and to the devices whose bits are set in
        /// deviceBitmap.
        /// </summary>
        protected void RaiseFirmwareUpdateFailedEvent(String reason, Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.UpdateDeviceFirmwareErrorType firmwareUpdateErrorType, BitArray deviceBitmap, uint linkId)
        {
            if (FirmwareUpdateFailed != null)
            {
                Log.LogInformation("QS Firmware Update: Raising FirmwareUpdateFailed Event: {FirmwareUpdateErrorType}, Message: {Reason}, LinkID: {LinkId}", firmwareUpdateErrorType, reason, linkId);
                FirmwareUpdateFailed(this, new FirmwareUpdateFailedEventArgs(reason, firmwareUpdateErrorType, deviceBitmap, linkId));
            }
        }

        public event ProgressEventDelegate ProgressUpdate;
        protected void RaiseProgressUpdateEvent(TaskTypeOfProgress taskType, int total, int numberDoneSoFar, double percentageDone, List<ProgressInfo> progressData, int commandsToSend)
        {
            if (ProgressUpdate != null)
            {
                ProgressUpdate(this, new ProgressEventArgs(taskType, total, numberDoneSoFar, percentageDone, progressData, commandsToSend));
            }
        }

        public bool FirmwareUpdateInProgress
        {
            get { return firmwareUpdateInProgress; }
            set { firmwareUpdateInProgress = value; }
        }

        // Make sure it is readonly to avoid devices at wrong indices
        internal byte[] DefaultDeviceBitmap
        {
            get
            {
                // Built on first read as 64 zero bytes. The same array is returned on every later
                // call, so callers set their bits in a copy of it.
                if (defaultDeviceBitmap == null)
                {
                    defaultDeviceBitmap = new byte[MaxNumberOfBytesInBitmap];
                    for (int i = 0; i < defaultDeviceBitmap.Length; i++)
                    {
                        defaultDeviceBitmap[i] = (byte)0;
                    }
                }

                return defaultDeviceBitmap;
            }
        }

        protected byte[] ConvertFirmwareFileToByteArray(String fileName)
        {
            // The file's length decides how many bytes are read. FileInfo.Length throws
            // FileNotFoundException if the file does not exist.
            FileInfo fileInformation = new FileInfo(fileName);
            long fileLengthInBytes = fileInformation.Length;
            byte[] firmwareFile = new byte[fileLengthInBytes];

            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader reader = new BinaryReader(fileStream))
                {
                    // The cast to int limits this to files shorter than 2^31 bytes.
                    firmwareFile = reader.ReadBytes((int)fileLengthInBytes);
                }

                fileStream.Close();
            }

            return firmwareFile;
        }

        /// <summary>
        /// Prepares the shared state for a new run in four steps. InitializeObjects clears the
        /// static collections and three counters. The progress count and in-progress flag are
        /// cleared here. The device command server is told an Upgrading operation begins. Fresh
        /// wait-handle collections are created. Subclasses clear their singleton before calling
        /// this.
        /// </summary>
        protected virtual void ResetFirmwareUpdater()
        {
            InitializeObjects();
            devicesUpdatedSoFarCount = 0;
            firmwareUpdateInProgress = false;
            Belridor.Gulliver.RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().BeginOperation(ServerStatus.Upgrading);
            manualResetEvents = new Dictionary<uint, ManualResetEvent>();
            manualResetEventsList = new List<ManualResetEvent>();
        }

        private void InitializeObjects()
        {
            // Called by both the constructor and ResetFirmwareUpdater. Because the collections are
            // replaced rather than cleared, references handed out earlier through the public
            // properties keep the old contents.
            systemIdToFileNames = new Dictionary<uint, List<String>>();
            firmwareFiles = new Dictionary<string, byte[]>();
            filenameOnProcessorToWindowsFilename = new Dictionary<string, string>();

            progressInfoQueue = new ReaderWriterQueue<ProgressInfo>();

            devicesToUpdateCount = 0;
            commandsToSendCount = 0;
            commandsFinishedCount = 0;
            systemsFailedToUpload = new List<uint>();
        }

        /// <summary>
        /// Zeroes the four counters without touching the collections; the by-class updater calls
        /// this before each device class.
        /// </summary>
        protected void ResetCounts()
        {
            devicesToUpdateCount = 0;
            commandsToSendCount = 0;
            commandsFinishedCount = 0;
            devicesUpdatedSoFarCount = 0;
        }

        /// <summary>
        /// Returns the live shared dictionary, not a copy, so callers see and can change the
        /// updater's state.
        /// </summary>
        public Dictionary<uint, List<String>> SystemIdToFileNames
        {
            get { return systemIdToFileNames; }
        }

        public Dictionary<string, string> DeviceFileNameToWindowsFilename
        {
            get { return filenameOnProcessorToWindowsFilename; }
        }

        public Dictionary<string, byte[]> FirmwareFiles
        {
            get { return firmwareFiles; }
        }

        public virtual void OnCleanFileSystemStart()
        {
            RaiseOverallProgressUpdateEvent(FirmwareUpdateProcessAction.CleaningFileSystemOnProcessors);
        }

        // Will be overriden by FirmwareUpdaterBase* as a hook for any changes needed at this step.
        public virtual void OnFileUploadStart()
        {
            RaiseOverallProgressUpdateEvent(FirmwareUpdateProcessAction.UploadingFirmwareFilesToProcessors);
        }

        // Invoked internally to render progress on file upload that occurs.
        public void NotifyFileUploadProgress(int totalNumberOfFilesToBeSent, int totalNumberOfFilesSent, List<ProgressInfo> firmwareFileUploadProgressData)
        {
            // The ratio is rounded to three places before scaling. For example, 1 of 3 files gives
            // 0.333 and then about 33.3, and 2 of 3 gives about 66.7. Because the division is in
            // double, a total of zero yields NaN or infinity rather than an exception.
            double percentComplete = Math.Round((double)totalNumberOfFilesSent / totalNumberOfFilesToBeSent, 3) * 100;

            // The file total is also passed as the commands-to-send argument.
            RaiseProgressUpdateEvent(TaskTypeOfProgress.File,
                                    totalNumberOfFilesToBeSent,
                                    totalNumberOfFilesSent,
                                    percentComplete,
                                    firmwareFileUploadProgressData,
                                    totalNumberOfFilesToBeSent);
        }
        private static ILogger<FirmwareUpdaterBase> Log { get { return BelridorLogging<FirmwareUpdaterBase>.Log; } }

        #region Dispose implementation
        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Derived classes can override this method
        protected abstract void Dispose(bool disposing);
        #endregion Dispose implementation
    }
}
