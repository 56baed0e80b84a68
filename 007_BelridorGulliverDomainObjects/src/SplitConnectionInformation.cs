/*
 * Holds what is needed to split a connection: the connection, the device after which the split is
 * made, and whether that device is the last one on the connection.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class SplitConnectionInformation(IConnection connection, DomainDeviceBase deviceAfterWhichToSplitConnection, bool isLastDeviceOnConnection)
    {
        private static ILogger<SplitConnectionInformation> Log => BelridorLogging<SplitConnectionInformation>.Log;
        /// <summary>
        /// The values are taken from the primary-constructor parameters, and the private setters
        /// leave them read-only outside this class.
        /// </summary>
        public IConnection Connection { get; private set; } = connection;

        public DomainDeviceBase DeviceAfterWhichToSplitConnection { get; private set; } = deviceAfterWhichToSplitConnection;

        public bool IsLastDeviceOnConnection { get; private set; } = isLastDeviceOnConnection;
    }
}
