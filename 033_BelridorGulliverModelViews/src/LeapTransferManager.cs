/*
 * Starts a direct transfer session with a processor over LEAP and turns the processor's answer
 * into connection details for the file upload. BeginTransferSessionInternal sends a local
 * begin-transfer request for the processor's database and returns the session href. When the
 * answer names a file destination, SftpConnectionInfo is filled from it, together with the
 * processor's address and keys, and points at a local temp file derived from the processor's IP
 * address.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// To Handle LEAP Transfer Manager
    /// </summary>
    public class LeapTransferManager : ProcessorTransferManagerBase
    {
        #region Public Properties
        /// <summary>
        /// SftpConnectionInfo
        /// </summary>
        public SftpConnectionInfo SftpConnectionInfo { get; private set; }
        internal override CommunicationClientType CommunicationClientType => CommunicationClientType.LeapCommunicationClient;
        /// <summary>
        /// The temp file path is derived from the processor's IP address.
        /// </summary>
        internal override string FilePath => SftpFileManager.Instance.GetTempFilePath(Processor.IPAddress.ToString());
        #endregion

        #region Constructor 
        public LeapTransferManager(ProcessorModelView processor, TransferStatusObject transferStatusObject) : base(processor, transferStatusObject)
        {
            // Stays null until a begin-transfer response with a file destination arrives.
            SftpConnectionInfo = null;
        }
        #endregion

        #region Methods

        protected override string BeginTransferSessionInternal()
        {
            // The manager is disposed as soon as the single request and its response are done.
            using (LeapCommunicationManager processorCommunicationManager = new LeapCommunicationManager(Processor, CommunicationClientType))
            {
                LeapCommandRequest databaseTransferRequest = CreateBeginTransferRequest(Singleton<DatabaseDefinitionManager>.Instance.GetDatabaseHref(Processor));
                return HandleBeginTransferSessionResponse(processorCommunicationManager.SendRequestAndGetBackResponse<BeginTransferSessionResponse>(databaseTransferRequest));
            }
        }

        protected virtual void InitializeSFTPConnectionInfo(SftpFileParameters filePackageDestination)
        {
            // The host comes from the processor rather than the response, while the port, user
            // name and target path come from the response.
            SftpConnectionInfo = new SftpConnectionInfo()
            {
                HostIPAddress = Processor.IPAddress.ToString(),
                PortNumber = filePackageDestination.Port,
                UserName = filePackageDestination.Username,
                TargetFilePath = filePackageDestination.Path,
                SourceFilePath = FilePath,
                PrivateKey = Processor.SubSystemPrivateKey,
                PublicKeyFingerprint = Processor.PublicKeyFingerprint
            };
        }
                
        private LeapCommandRequest CreateBeginTransferRequest(string databaseHref)
        {            
            return new BeginLocalTransferSessionRequest(databaseHref);
        }

        private string HandleBeginTransferSessionResponse(BeginTransferSessionResponse commandResponse)
        {
            // An empty href signals failure. It is returned when the response is missing, invalid
            // or has no destination, and in those cases SftpConnectionInfo is left untouched.
            string transferHref = string.Empty;
            if (commandResponse != null && commandResponse.IsValid() && commandResponse.Body?.BeginTransferSession?.FilePackageDestination != null)
            {
                transferHref = commandResponse.Body.BeginTransferSession.Href;
                InitializeSFTPConnectionInfo(commandResponse.Body.BeginTransferSession.FilePackageDestination);
            }
            return transferHref;
        }
        #endregion Methods
    }
}
