/*
 * Carries one processor's last known address and whether it is answering; both properties are
 * settable, so NetworkTopology updates them in place inside the owning system's processor map.
 */
using System.Net;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    // This class defines the Processor VO
    [BelridorLoggingAttribute]
    public class ProcessorDefVO
    {
        // Constructor
        public ProcessorDefVO(IPAddress ipAddr, bool isResponding)
        {
            IPAddr = ipAddr;
            IsResponding = isResponding;
        }

        #region Properties

        public IPAddress IPAddr { get; set; }

        public bool IsResponding { get; set; }

        #endregion
        /// <summary>
        /// Creates a log object
        /// </summary>
        private static ILogger<ProcessorDefVO> Log => BelridorLogging<ProcessorDefVO>.Log;
    }
}
