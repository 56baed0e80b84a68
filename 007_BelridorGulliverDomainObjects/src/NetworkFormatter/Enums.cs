/*
 * Option sets for writing network data and for processor transfers. Only the logging mode combines
 * values; the other two enums each select exactly one value.
 */
using System;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    /// <summary>
    /// The values are powers of two, so they combine bitwise: BinaryFiles | CSVFiles is 9. Because
    /// None is 0, HasFlag(None) is true for every value.
    /// </summary>
    [Flags]
    public enum NetworkWriterLoggingMode
    {
        None = 0,
        BinaryFiles = 1,
        TextFiles = 2,
        XMLFiles = 4,
        CSVFiles = 8,
        XMLContainingDomainObjects = 16,
        // members named by 047, written here; numbers not in the first commit
        DeltaLogs = 32,
        DoNotLog = 64,
        FullLogs = 128,
        SaveToFile = 256,
    }
    public enum ProcessorAction
    {
        DatabaseTransfer = 0,
        FirmwareUpgrade = 1,
        DatabaseModificationSync = 2

    }
    public enum TransferMode
    {
        Online = 0,
        Offline = 1,
        // members named by 007, written here; numbers not in the first commit
        ByRuntimeServer = 2
    }
}
