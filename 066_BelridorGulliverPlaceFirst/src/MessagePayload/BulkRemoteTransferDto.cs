/*
 * Request for a bulk remote transfer of several system clusters within one place under one
 * transfer session id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload;

public class BulkRemoteTransferDto: IPlaceFirstMessagePayload
{
    public IList<string>? SystemClusterIDs { get; set; }
    public string? TransferSessionId { get; set; }
    public Guid PlaceID { get; set; } = Guid.Empty;

    /// <summary>
    /// Needs at least one cluster id, a non-blank session id and a non-empty PlaceID. A null list
    /// makes the lifted comparison false, so it fails; the individual ids are not checked.
    /// </summary>
    public bool Validate()
    {
        var result = false;
        if (SystemClusterIDs?.Count > 0 && !string.IsNullOrWhiteSpace(TransferSessionId) && !PlaceID.Equals(Guid.Empty)) result = true;
        return result;
    }
}
