/*
 * A mutable record holding an activation method and a USB sync flag, with a class logger read from
 * the shared logging type.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;


namespace Belridor.Gulliver.QuantumResi.Activate
{
    [BelridorLogging]
    public class UsbSyncEventData
    {
        /// <summary>
        /// Logger instance for the class
        /// </summary>
        private static ILogger<UsbSyncEventData> Log => BelridorLogging<UsbSyncEventData>.Log;

        public ActivationMethodForCCX activationMethodForCCX { get; set; }
        public bool isUsbSync { get; set; }
    }
}
