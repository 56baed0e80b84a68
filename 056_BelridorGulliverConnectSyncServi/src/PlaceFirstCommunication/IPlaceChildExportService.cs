/*
 * Contract for exporters of a place's child data: Export maps each id to its ExportResult (the
 * class beside SyncServiceRequest); ExportedContent tells whether only metadata or metadata and
 * data were exported.
 */
using System;
using System.Collections.Concurrent;

namespace Belridor.Gulliver.ConnectSyncService.PlaceFirstCommunication
{
    public interface IPlaceChildExportService
    {
        ConcurrentDictionary<Guid, ExportResult> Export(Guid placeId, string path);
    }

    public enum ExportedContent
    {
        MetadataOnly,
        MetadataAndData
    }
}
