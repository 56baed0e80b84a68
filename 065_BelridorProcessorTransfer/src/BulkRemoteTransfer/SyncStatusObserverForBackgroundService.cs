/*
 * Stores a cloud sync status value that callers set and read back.
 */
using Belridor.Gulliver.BelteVan;

namespace Belridor.ProcessorTransfer.BulkRemoteTransfer;

public class SyncStatusObserverForBackgroundService : ISyncStatusObserver
{
    /// <inheritdoc />
    public CloudSyncStatusEnum CloudSyncStatus { get; set; }
}
