/*
 * Starts a remote transfer session for a database package held in cloud storage. UpdateFileDetails
 * records the package location, and it must run before BeginTransferSessionInternal, because the
 * remote begin-transfer request is built from fileDetails. The session href does not come from the
 * direct reply. It comes from a BeginTransferSessionResponse raised through the ResponseReceived
 * event, which stores the href and signals a wait handle, and the calling thread waits on that
 * handle for up to the configured remote transfer timeout. OnUploadToCloudComplete turns the
 * upload result into a progress or failure message.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.MQTTFramework;
using System.Threading;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// To Handle MQTT Transfer Manager
    /// </summary>
    public class MqttTransferManager : ProcessorTransferManagerBase
    {
        #region Private

        /// <summary>
        /// Set by CommunicationManager_ResponseReceived when the begin-transfer response arrives;
        /// HandleBeginTransferSessionResponse waits on it.
        /// </summary>
        private readonly ManualResetEvent responseWaitHandle = new ManualResetEvent(false);
        private string thingName = string.Empty;
        private string transferHref = string.Empty;
        private CloudFileDetails fileDetails;
        /// <summary>
        /// In milliseconds, read once from configuration in the constructor.
        /// </summary>
        private readonly int BeginTransferCommandWaitTimeout;
        #endregion

        #region Internal Properties
        internal string ThingName
        {
            get
            {
                // Looked up lazily by processor id and cached only once a non-empty name is found;
                // when no parameters are cached, an empty name is returned and the lookup is
                // retried on the next read.
                if (string.IsNullOrEmpty(thingName))
                {
                    MqttConnectionParameters connectionParameters = Singleton<MqttConnectionParametersCacheManager>.Instance.GetMQTTConnectionParameters(Processor.Id);
                    if (connectionParameters != null)
                    {
                        thingName = connectionParameters.ThingName;
                    }
                }

                return thingName;
            }
        }
        internal override CommunicationClientType CommunicationClientType => CommunicationClientType.MQTTCommunicationClient;
        /// <summary>
        /// Named from the project's transfer GUID, not from the processor.
        /// </summary>
        internal override string FilePath => SftpFileManager.Instance.GetTempFilePath(Project.Fetch().TransferGuid.ToString());
        #endregion  Internal Properties

        #region Constructor

        public MqttTransferManager(ProcessorModelView processor, TransferStatusObject transferStatusObject) : base(processor, transferStatusObject)
        {
            BeginTransferCommandWaitTimeout = GulliverConfiguration.Instance.RemoteTransferTimeout;
        }
        #endregion  Constructor

        #region Internal Methods

        protected override string BeginTransferSessionInternal()
        {
            // Cleared so that a href from an earlier call is never returned.
            transferHref = string.Empty;
            responseWaitHandle.Reset();
            // The last argument is true only when the configured timeout is at least 120000 ms.
            using (LeapCommunicationManager processorCommunicationManager = new LeapCommunicationManager(Processor, CommunicationClientType, BeginTransferCommandWaitTimeout >= 120000))
            {
                // Attached before sending so the response event is caught, and detached again
                // before the manager is disposed.
                processorCommunicationManager.ResponseReceived += CommunicationManager_ResponseReceived;
                LeapCommandRequest databaseTransferRequest = CreateBeginTransferRequest(Singleton<DatabaseDefinitionManager>.Instance.GetDatabaseHref(Processor));
                transferHref = HandleBeginTransferSessionResponse(processorCommunicationManager.SendRequestAndGetBackResponse<BeginTransferSessionResponse>(databaseTransferRequest));
                processorCommunicationManager.ResponseReceived -= CommunicationManager_ResponseReceived;
            }
            return transferHref;
        }

        private LeapCommandRequest CreateBeginTransferRequest(string databaseHref)
        {            
            // fileDetails is null until UpdateFileDetails has run.
            return new BeginRemoteTransferSessionRequest(databaseHref, fileDetails);
        }

        private string HandleBeginTransferSessionResponse(BeginTransferSessionResponse commandResponse)
        {
            // A valid reply starts a wait of up to the configured timeout, which ends early once
            // the event signals. If no event arrives, the still-empty href is returned. An invalid
            // reply returns at once.
            if (commandResponse != null && commandResponse.IsValid())
            {
                responseWaitHandle.WaitOne(this.BeginTransferCommandWaitTimeout);
            }
            return transferHref;
        }

        private void CommunicationManager_ResponseReceived(LeapCommandResponse response)
        {
            if (response != null && response.ResponseType == LeapResponseType.BeginTransferSessionResponse)
            {
                BeginTransferSessionResponse beginTransferResponse = (BeginTransferSessionResponse)response;
                // Only a valid response with a session body sets the href, but the handle is set
                // either way, so an invalid reply ends the wait early with an empty href.
                if (beginTransferResponse.IsValid() && (beginTransferResponse.Body?.BeginTransferSession != null))
                {
                    transferHref = beginTransferResponse.Body.BeginTransferSession.Href;
                }
                responseWaitHandle.Set();
            }
        }
        #endregion

        #region Public Methods

        internal void UpdateFileDetails(string bucketName, string filePath, string version)
        {
            fileDetails = new CloudFileDetails(bucketName, filePath, version);
        }
                
        internal void OnUploadToCloudComplete(bool isUploadCompleted)
        {
            // Success reports progress text and failure goes through FailureMessageHandler; both
            // messages name the processor path.
            if (isUploadCompleted)
            {
                UpdateCurrentTransferCommand(GUIStringManager.GetString(I18NStringKey.Gulliver_TransferManager_UploadZipToCloudComplete, ProcessorPath));
            }
            else
            {
                FailureMessageHandler(GUIStringManager.GetString(I18NStringKey.Gulliver_TransferManager_UploadZipToCloudFailed, ProcessorPath));
            }
        }
        #endregion
    }
}
