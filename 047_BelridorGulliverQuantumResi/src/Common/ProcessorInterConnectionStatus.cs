/*
 * Result of checking processor interconnection: unverified, no reply, all connected, some missing,
 * or timed out.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum ProcessorInterConnectionStatus
    {
        ConnectionNotVerified,
        ConnectionStatusNotReceived,
        AllProcConnected,
        SomeProcConnectionMissing,
        ConnectionCommunicationTimeout
    }
}
