/*
 * Request to bulk upload system clusters to one place, each cluster given as an id string and a
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload;

public class BulkUploadDto: IPlaceFirstMessagePayload
{
    public required IList<SystemClusterInfo> SystemClusters { get; set; }
    public Guid PlaceId { get; set; }

    /// <summary>
    /// Fails on an empty list, on any cluster whose Id does not parse as a Guid or whose Name is
    /// blank, and on an empty PlaceId.
    /// </summary>
    public bool Validate()
    {
        return SystemClusters?.Count > 0 && SystemClusters.All(x =>
                Guid.TryParse(x.Id, out _) && !string.IsNullOrWhiteSpace(x.Name)) &&
               PlaceId != Guid.Empty;
    }
}

/// <summary>
/// Id is kept as a string and checked as a Guid only in BulkUploadDto.Validate.
/// </summary>
public class SystemClusterInfo
{
    public required string Id { get; set; }
    public required string Name { get; set; }
}
