/*
 * Holds two string constants, AllDevices and PowerCycledDevices, each set by nameof to its own
 * name, plus a static logger for LogT.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    [BelridorLogging]
    public static partial class PowerCycleDiscovery
    {
        public const string AllDevices = nameof(PowerCycleDiscovery.AllDevices);
        public const string PowerCycledDevices = nameof(PowerCycleDiscovery.PowerCycledDevices);
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
    }
}
