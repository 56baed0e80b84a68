/*
 * Holds one template download's status, target file path, and optional version id.
 */
using System;

namespace Belridor.Gulliver.ConnectSyncService;

internal record TemplateDownloadInformation
{
    #region public properties

    public RequestProcessorStatus DownloadStatus { get; set; }

    public required string FilePath { get; set; }

    public Guid? VersionId { get; set; }

    #endregion
}
