/*
 * A plain data holder for one SFTP transfer: where to connect, which user and key material to
 * authenticate with, and which source and target paths to use. SftpSenderManager passes it to a
 * new SftpSender for each upload or download, and reads HostIPAddress back to tag the status event
 * it raises. Every property is a freely settable auto-property with no validation, so the caller
 * must fill in all the fields an operation needs before handing the object over.
 */
#region Using Directives

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

#endregion

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    #region Classes

    /// <summary>
    /// A class to hold all the SFTP connection info data
    /// </summary>
    [BelridorLogging]
    public class SftpConnectionInfo
    {
        #region Properties

        /// <summary>
        /// Host IP address
        /// </summary>
        public string HostIPAddress
        {
            get;
            set;
        }

        /// <summary>
        /// Port Number
        /// </summary>
        public int PortNumber
        {
            get;
            set;
        }

        /// <summary>
        /// User name for private key
        /// </summary>
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// private key
        /// </summary>
        public byte[] PrivateKey
        {
            // The array reference is stored as given, so later changes to the caller's array show
            // through this property.
            get;
            set;
        }

        /// <summary>
        /// Public Key
        /// </summary>
        public byte[] PublicKeyFingerprint
        {
            // Held as a byte array like PrivateKey; the caller's array is stored by reference, not
            // copied.
            get;
            set;
        }

        /// <summary>
        /// Source file path
        /// </summary>
        public string SourceFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Destination file path
        /// </summary>
        public string TargetFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Get private key password
        /// </summary>
        public string PrivateKeyPassword
        {
            get;
            set;
        }

        #endregion

    }

    #endregion


}
