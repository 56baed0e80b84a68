/*
 * Bit flags for sync outcomes that combine. For example, ImportSuccess | ExportSuccess equals 3.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    [Flags]
    internal enum SyncStatus
    {
        None = 0,
        ImportSuccess = 1 << 0,
        ExportSuccess = 1 << 1,
        NoDataFound = 1 << 2,
        NoDeviceFound = 1 << 3
    }
}
