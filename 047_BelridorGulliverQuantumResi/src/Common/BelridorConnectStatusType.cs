/*
 * Connection state: PlaceConnected, FileBasedConnected or Disconnected, with PlaceConnected as the
 * zero default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum BelridorConnectStatusType
    {
        PlaceConnected,
        FileBasedConnected,
        Disconnected
    }
}
