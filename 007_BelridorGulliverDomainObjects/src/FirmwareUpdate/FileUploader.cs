/*
 * Sends firmware files to controller systems in parallel, one thread-pool work item per system,
 * while the calling thread blocks until all finish. UploadFileToAllSystems picks the systems whose
 * requested list contains the file and optionally clears their file storage with one command. It
 * then starts a notifier that periodically reports totals and queued progress to the requester,
 * and waits on a shared collection of pending systems and an event. UploadSingleFirmwareFile does
 * the same for one system with a per-system event. Error text gathered in a shared StringBuilder
 * is thrown as one BelridorTransferException after the wait; much of the state is static and shared
 * with the notifier, so one upload must finish before the next starts.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Proxy;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using DataTransferCommand = Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.DataTransferCommand;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public partial class FileUploader
    {
        /// <summary>
        /// Static and overwritten by each constructor call, so the most recently constructed
        /// uploader's requester serves all instances and the notifier.
        /// </summary>
        internal static IFirmwareFileUploadRequester requester;
        private static Dictionary<uint, ManualResetEvent> manualResetEvents;
        private static ManualResetEvent[] manualResetEventsArray;
        /// <summary>
        /// Sum of the file list lengths across all systems for the current upload; reported to the
        /// requester as the total on every notifier tick.
        /// </summary>
        private static int totalNumberOfFilesToBeSent;
        /// <summary>
        /// Files-sent count per system, starting at zero for each system in the current upload; the
        /// notifier sums its values.
        /// </summary>
        protected static Dictionary<uint, int> systemIdToNumberOfFilesSent;
        /// <summary>
        /// Recreated at the start of each upload; the notifier drains it on each tick.
        /// </summary>
        protected static ReaderWriterQueue<ProgressInfo> progressInfoQueue;
        protected Dictionary<uint, List<string>> systemIdToFileNames;
        /// <summary>
        /// Static and reset only when an uploader is constructed; ClearFileSystems appends the
        /// systems that did not answer or timed out.
        /// </summary>
        protected static List<uint> failedSystemIds;
        /// <summary>
        /// Systems whose work item has not finished yet; the last work item to remove its id
        /// signals updateCompleteManualResetEvent.
        /// </summary>
        private SynchronizedCollection<uint> systemListToWaitForTransferCompletion;
        private ManualResetEvent updateCompleteManualResetEvent;
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #region Multi Threaded Upload

        internal FileUploader(IFirmwareFileUploadRequester requester)
        {
            FileUploader.requester = requester;
            failedSystemIds = new List<uint>();
        }

        public void UploadFileToAllSystems(string firmwareFileName, bool isClearingFileSystemRequired = true)
        {
            // Keeps only the systems whose requested list in the requester contains this file,
            // each with a one-element list holding that file. For example, a requester map of 1 →
            // [a, b] and 2 → [b] uploading "a" yields {1: [a]}, so system 2 is neither cleared nor
            // sent to.
            systemIdToFileNames = new Dictionary<uint, List<string>>();
            foreach (uint systemId in requester.SystemIdToFileNames.Keys)
            {
                if (requester.SystemIdToFileNames[systemId].Contains(firmwareFileName))
                {
                    if (!systemIdToFileNames.ContainsKey(systemId))
                    {
                        systemIdToFileNames.Add(systemId, new List<string>());
                    }
                    if (!systemIdToFileNames[systemId].Contains(firmwareFileName))
                    {
                        systemIdToFileNames[systemId].Add(firmwareFileName);
                    }
                }
            }
            this.UploadFilesPrivate(isClearingFileSystemRequired);
        }
         
        private void UploadFilesPrivate(bool isClearingFileSystemRequired)
        {
            // lockObject and messageString are shared by every work item of this call; any text in
            // messageString after the wait marks the upload as failed.
            object lockObject = new object();
            StringBuilder messageString = new StringBuilder();
            progressInfoQueue = new ReaderWriterQueue<ProgressInfo>();
            List<uint> systemIds = new List<uint>();
            this.systemListToWaitForTransferCompletion = new SynchronizedCollection<uint>();
            this.updateCompleteManualResetEvent = new ManualResetEvent(false);
            // Copy list so that list contents don't change when enumerating the collection
            foreach (uint systemId in systemIdToFileNames.Keys)
            {
                systemIds.Add(systemId);
                systemListToWaitForTransferCompletion.Add(systemId);
            }
            // Clearing runs before the notifier starts and before any work item is queued, and
            // ClearFileSystems throws on any failure, so a failed clear ends the call with nothing
            // sent.
            if (isClearingFileSystemRequired)
            {
                ClearFileSystems(systemIds);
            }

            // Start progress notification task
            FileUploadProgressNotifier progressNotifier;

            // For example, three systems with one file each give a total of 3.
            totalNumberOfFilesToBeSent = 0;
            foreach (List<string> firmwareFileNames in systemIdToFileNames.Values)
            {
                totalNumberOfFilesToBeSent += firmwareFileNames.Count;
            }
            // Recreated before the notifier starts because every tick sums its values; entries are
            // added here, before the notifier starts and before any work item is queued.
            systemIdToNumberOfFilesSent = new Dictionary<uint, int>();
            foreach (uint systemId in systemIdToFileNames.Keys)
            {
                systemIdToNumberOfFilesSent.Add(systemId, 0);
            }
            
            progressNotifier = new FileUploadProgressNotifier();
            progressNotifier.StartCrawler();

            if (isClearingFileSystemRequired)
            {
                // The requester is told the upload is starting only when clearing was requested.
                requester.OnFileUploadStart();
            }

            foreach (uint systemId in systemIdToFileNames.Keys)
            {
                // Each system gets its own command data, carrying the shared lock and message
                // builder.
                FirmwareFileUploadCommandData commandData = new FirmwareFileUploadCommandData(systemId, lockObject, messageString);
                ThreadPool.QueueUserWorkItem(new WaitCallback(UploadFilesToSystem), commandData);
            }

            // Nothing to wait for when no system needs the file
            if (systemListToWaitForTransferCompletion.Count == 0)
            {
                // With no systems, no work item would ever signal, so the event is set here to
                // keep the wait below from blocking forever.
                updateCompleteManualResetEvent.Set();
            }

            // Wait for all the commands to finish
            updateCompleteManualResetEvent.WaitOne();

            // Stopped only after every work item has finished, before the failure check.
            progressNotifier.StopCrawler();

            if (messageString.Length > 0)
            {
                // Update was not successful
                throw new BelridorTransferException(this.stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateFileUploaderExceptionMessage) + ": " + Environment.NewLine + Environment.NewLine + messageString);
            }
        }

        private void ClearFileSystems(List<uint> systemIds)
        {
            requester.OnCleanFileSystemStart();
            // A single clear command covers all listed systems.
            MessageResult result = DataTransferCommand.CreateClearFileSystemCommand(systemIds.AsReadOnly()).Execute();
            if (result.Failed)
            {
                
                StringBuilder sb = new StringBuilder();
                foreach (Exception ex in result.MessageExceptions)
                {
                    // Every exception message goes into the text, including the no-reply and
                    // timeout cases that also record their systems.
                    sb.Append(ex.Message + Environment.NewLine + Environment.NewLine);

                    NoReplyException noReplyException = ex as NoReplyException;
                    if (noReplyException != null && noReplyException.ReplySet != null && noReplyException.ReplySet.NoResponseSystems != null)
                    {
                        //Some systems didn't respond, add these to failed system ids
                        foreach (ushort systemAddressUint in noReplyException.ReplySet.NoResponseSystems.Keys)
                        {
                            // Each no-response key is narrowed to a byte before the
                            // address-to-system-id lookup, so only its low eight bits are used;
                            // e.g. 0x0105 becomes 0x05.
                            byte systemAddress = (byte)systemAddressUint;
                            failedSystemIds.Add(ProcessorToSystemMap.Instance.GetSystemIdFromItsAddress(systemAddress).Value);
                        }
                    }
                    else if (ex is BadResponseException)
                    {
                        // Bad response from processor, so clean up failed; its message is already in the text
                    }
                    else
                    {
                        // A timeout records the system id carried by the exception in
                        // failedSystemIds.
                        BelridorCommunicationTimeoutOccurredException timeoutException = ex as BelridorCommunicationTimeoutOccurredException;
                        if (timeoutException != null)
                        {
                            // Timeout occurred while performing the command. 
                            failedSystemIds.Add((uint)timeoutException.SystemId.Value);
                        }
                    }
                }
                // Thrown only after every exception has been processed, so failedSystemIds already
                // holds all systems recorded from this result when the caller sees the error.
                throw new BelridorTransferException(sb.ToString() + Environment.NewLine + Environment.NewLine + stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateFileUploaderClearFileSystemFailed));
            }
        }
        /// <summary>
        /// Upload all file names under a particular system.
        /// </summary>
        /// <param name="state"></param>
        private void UploadFilesToSystem(object state)
        {
            // Runs on a thread-pool thread. The system's files are sent one after another through
            // the same command data, whose FirmwareFileName is replaced before each call.
            FirmwareFileUploadCommandData commandData = state as FirmwareFileUploadCommandData;
            uint systemId = commandData.SystemId;

            try
            {
                foreach (string firmwareFileName in systemIdToFileNames[systemId])
                {
                    commandData.FirmwareFileName = firmwareFileName;
                    this.UploadFileToSystem(commandData);
                }
            }
            finally
            {
                // In finally, so the waiting thread is released even when an upload throws; if two
                // finishing threads both see zero, setting the event twice is harmless.
                systemListToWaitForTransferCompletion.Remove(systemId);
                if (systemListToWaitForTransferCompletion.Count == 0)
                {
                    updateCompleteManualResetEvent.Set();
                }
            }
        }

        public void UploadSingleFirmwareFile(uint systemId, string firmwareFileName)
        {
            object lockObject = new object();
            StringBuilder messageString = new StringBuilder();
            progressInfoQueue = new ReaderWriterQueue<ProgressInfo>();

            // Clean up file systems
            requester.OnCleanFileSystemStart();
            // Only this system's storage is cleared, and a failure throws before the notifier or
            // any work item starts.
            MessageResult result = DataTransferCommand.CreateClearFileSystemCommand(new List<uint>() { systemId }.AsReadOnly()).Execute();
            if (result.Failed)
            {
                string messages = string.Empty;
                foreach (Exception ex in result.MessageExceptions)
                {
                    messages += ex.Message + Environment.NewLine + Environment.NewLine;
                }
                throw new BelridorTransferException(messages + Environment.NewLine + Environment.NewLine + stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateFileUploaderClearFileSystemFailed));
            }
            // Start progress notification task
            systemIdToNumberOfFilesSent = new Dictionary<uint,int>();
            systemIdToNumberOfFilesSent.Add(systemId, 0);
            FileUploadProgressNotifier progressNotifier = new FileUploadProgressNotifier();
            progressNotifier.StartCrawler();
            // The event is keyed by system id so the worker can find it, and is also held in a
            // one-element array for WaitAll.
            manualResetEvents = new Dictionary<uint, ManualResetEvent>();
            manualResetEventsArray = new ManualResetEvent[1];

            // The requester's map is used as it is, so the total sums the files of every system it
            // lists; e.g. 1 → [a, b] and 2 → [c] gives 3.
            systemIdToFileNames = requester.SystemIdToFileNames;
            totalNumberOfFilesToBeSent = 0;
            foreach (List<string> firmwareFileNames in systemIdToFileNames.Values)
            {
                totalNumberOfFilesToBeSent += firmwareFileNames.Count;
            }

            ManualResetEvent manualResetEvent = new ManualResetEvent(false);
            manualResetEvents.Add(systemId, manualResetEvent);
            manualResetEventsArray[0] = manualResetEvent;
            // On this path the start notice is always sent, whereas the multi-system path sends it
            // only when clearing.
            requester.OnFileUploadStart();
                // The file name is set up front, since this path sends exactly one file.
                FirmwareFileUploadCommandData commandData = new FirmwareFileUploadCommandData(systemId, lockObject, messageString, firmwareFileName);
                ThreadPool.QueueUserWorkItem(new WaitCallback(UploadSingleFirmwareFileToSystem), commandData);

            // Wait for all the commands to finish
            System.Threading.WaitHandle[] waitHandles = manualResetEventsArray;
            WaitHandle.WaitAll(waitHandles);
            // The events are discarded once the wait returns.
            manualResetEvents.Clear();
            progressNotifier.StopCrawler();
            
            if (messageString.Length > 0)
            {
                // Update was not successful
                throw new BelridorTransferException(this.stringManager.GetString(I18NStringKey.ComponentsDomainObjectsFirmwareUpdateFileUploaderExceptionMessage) + ": " + Environment.NewLine + Environment.NewLine + messageString);
            }
        }

        private void UploadSingleFirmwareFileToSystem(object state)
        {
            FirmwareFileUploadCommandData commandData = state as FirmwareFileUploadCommandData;
            try
            {
                this.UploadFileToSystem(commandData);
            }
            finally
            {
                // Set in finally, so WaitAll returns even when the upload throws.
                manualResetEvents[commandData.SystemId].Set();
            }
        }
        #endregion

        #region progressNotification
        private class FileUploadProgressNotifier : ProgressNotifier
        {
            /// <summary>
            /// Each tick reports the upload total, the files sent summed across systems, and the
            /// progress items queued since the last tick, or null when none were queued. It reads
            /// the static fields directly, so both upload methods set them before StartCrawler.
            /// </summary>
            protected override void TimerElapsedDo()
            {
                int numberOfFilesTransferred = 0; //Total in all systems
                foreach (int transferred in systemIdToNumberOfFilesSent.Values)
                {
                    numberOfFilesTransferred += transferred;
                }
                List<ProgressInfo> progressInfoList = null;
                if (progressInfoQueue.Count > 0)
                {
                    progressInfoList = progressInfoQueue.DequeueAll();
                }
                requester.NotifyFileUploadProgress(totalNumberOfFilesToBeSent, numberOfFilesTransferred, progressInfoList);
            }
        }
        #endregion 

        #region FirmwareFileUploadCommandData
        /// <summary>
        /// Data for one work item: MessageString and LockObject are shared by every work item of
        /// the same upload call, while SystemId and FirmwareFileName belong to this item.
        /// </summary>
        protected class FirmwareFileUploadCommandData
        {
            public StringBuilder MessageString { get; private set; }
            public object LockObject { get; private set; }
            public uint SystemId { get; private set; }
            /// <summary>
            /// Settable within the assembly, so UploadFilesToSystem can point the same object at
            /// each file in turn.
            /// </summary>
            public string FirmwareFileName { get; internal set; }

            public FirmwareFileUploadCommandData(uint systemId, object lockObject, StringBuilder messageString)
            {
                this.SystemId = systemId;
                this.LockObject = lockObject;
                this.MessageString = messageString;
            }

            public FirmwareFileUploadCommandData(uint systemId, object lockObject, StringBuilder messageString, string firmwareFileName)
            {
                this.SystemId = systemId;
                this.LockObject = lockObject;
                this.MessageString = messageString;
                this.FirmwareFileName = firmwareFileName;
            }
        }
        #endregion
    }
}
