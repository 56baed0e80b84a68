/*
 * Defines three internal string constants, UserInitiatedChannelChange, UserInteraction and
 * UnassociatedDeviceDiscovery, each equal to its own identifier through nameof, plus a static
 * logger for LogT.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    [BelridorLogging]
    internal static partial class DeviceDiscoveryMechanism
    {
        internal const string UserInitiatedChannelChange = nameof(UserInitiatedChannelChange);
        internal const string UserInteraction = nameof(UserInteraction);
        internal const string UnassociatedDeviceDiscovery = nameof(UnassociatedDeviceDiscovery);
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
    }
}
