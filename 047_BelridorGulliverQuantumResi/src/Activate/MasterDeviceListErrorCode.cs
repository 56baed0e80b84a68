/*
 * Internal error codes for master device list handling, with Unknown as the zero default.
 */
namespace Belridor.Gulliver.QuantumResi.Activate
{
    internal enum MasterDeviceListErrorCode
    {
        Unknown,
        ProcNotInWhitelist,
        ProcInWhitelistIncorrectLOOBK
    }
}
