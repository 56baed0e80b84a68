/*
 * Uploads one firmware file to one processor system as a work item and reports the outcome through
 * state shared with the base FileUploader. Each call enqueues a Started progress entry, executes a
 * data-transfer command, then enqueues Completed or Failed. On failure it appends localized text
 * to a StringBuilder guarded by a lock object from the command data, and records the system as
 * failed. The per-system count of files sent is incremented whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    [BelridorLogging]
    public class FirmwareFileUploader : FileUploader
    {
        public FirmwareFileUploader(IFirmwareFileUploadRequester requester)
            : base(requester)
        {
        }

        /// <summary>
        /// The state argument must be a FirmwareFileUploadCommandData; any other type makes the
        /// cast throw before the try block, so no progress entry is queued and the sent counter is
        /// not incremented.
        /// </summary>
        protected override void UploadFileToSystem(object state)
        {
            FileUploader.FirmwareFileUploadCommandData data = ((FileUploader.FirmwareFileUploadCommandData)state);

            uint systemId = data.SystemId;
            object LockObject = data.LockObject;
            StringBuilder MessageString = data.MessageString;

            string firmwareFileName = data.FirmwareFileName;

            MessageResult result = null;
            List<uint> systemIds = new List<uint>();
            systemIds.Add(systemId);
            try
            {
                // The indexer throws if the device file name has no entry in the requester's map;
                // the catch below turns that into a failed result.
                FirmwareFileUploadProgressInfo progressInfo = new FirmwareFileUploadProgressInfo(ProcessorSystem.Fetch(systemId), (FileUploader.requester).DeviceFileNameToWindowsFilename[firmwareFileName], FirmwareOperationStatus.Started, string.Empty);
                FileUploader.progressInfoQueue.Enqueue(progressInfo);

                // The command targets a list holding only this system and carries the requester's
                // FirmwareFiles entry for this file name.
                result = (MessageResult)(RuntimeDomainObjects.DataTransferCommand.CreateFirmwareUploadCommand(firmwareFileName, systemIds.AsReadOnly(), (FileUploader.requester).FirmwareFiles[firmwareFileName]) as IDataTransferCommand).Execute();
            }
            catch (OutOfMemoryException) { throw; }
            catch (StackOverflowException) { throw; }
            catch (Exception ex)
            {
                // Any exception other than out-of-memory or stack-overflow becomes a failed
                // result, so the finally block reports it like a command failure.
                result = new MessageResult();
                result.Failed = true;
                result.AddException(ex);

                Log.LogError(ex);
            }
            finally
            {
                // Result is null if Execute returned null or a rethrown exception skipped the
                // catch; then nothing is enqueued, but the counter below still increments.
                if (result != null)
                {
                    if (result.Failed == true)
                    {
                        // The lock serializes writes to the shared builder and the failed-system
                        // set across concurrent uploads.
                        lock (LockObject)
                        {
                            // A file name with no entry in the name map falls back to the raw
                            // device file name in the message.
                            if ((FileUploader.requester).DeviceFileNameToWindowsFilename.ContainsKey(firmwareFileName))
                                MessageString.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NetworkReport_FirmwareUploadProgress, (FileUploader.requester).DeviceFileNameToWindowsFilename[firmwareFileName], ProcessorSystem.Fetch(systemId).Name));
                            else
                                MessageString.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NetworkReport_FirmwareUploadProgress, firmwareFileName, ProcessorSystem.Fetch(systemId).Name));

                            foreach (Exception ex in result.MessageExceptions)
                                MessageString.AppendFormat("{0} {1}{1}", ex.Message, Environment.NewLine);

                            FileUploader.failedSystemIds.Add(systemId);

                            // The Failed entry carries the builder's whole text so far, which can
                            // include messages appended by other failed uploads sharing it.
                            FirmwareFileUploadProgressInfo progressInfo;
                            if ((FileUploader.requester).DeviceFileNameToWindowsFilename.ContainsKey(firmwareFileName))
                                progressInfo = new FirmwareFileUploadProgressInfo(ProcessorSystem.Fetch(systemId), (FileUploader.requester).DeviceFileNameToWindowsFilename[firmwareFileName], FirmwareOperationStatus.Failed, MessageString.ToString());
                            else
                                progressInfo = new FirmwareFileUploadProgressInfo(ProcessorSystem.Fetch(systemId), firmwareFileName, FirmwareOperationStatus.Failed, MessageString.ToString());

                            FileUploader.progressInfoQueue.Enqueue(progressInfo);
                        }
                    }
                    else
                    {
                        FirmwareFileUploadProgressInfo progressInfo = new FirmwareFileUploadProgressInfo(ProcessorSystem.Fetch(systemId), (FileUploader.requester).DeviceFileNameToWindowsFilename[firmwareFileName], FirmwareOperationStatus.Completed, string.Empty);
                        FileUploader.progressInfoQueue.Enqueue(progressInfo);
                    }
                }

                (FileUploader.systemIdToNumberOfFilesSent)[systemId]++;
            }
        }

        private static Microsoft.Extensions.Logging.ILogger<FirmwareFileUploader> Log => BelridorLogging<FirmwareFileUploader>.Log;
    }
}
