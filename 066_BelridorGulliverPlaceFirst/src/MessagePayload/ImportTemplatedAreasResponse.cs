/*
 * Response that returns the summaries of imported templated areas under the JSON name items.
 */
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload;

public class ImportTemplatedAreasResponse : IPlaceFirstMessagePayload
{
    [JsonProperty("items")]
    public List<AreaSummaryDTO>? Items { get; set; }

    /// <summary>
    /// Passes only when the list holds at least one item; a null or empty list fails.
    /// </summary>
    public bool Validate()
    {
        return Items?.Count > 0;
    }
}
