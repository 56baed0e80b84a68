/*
 * Holds a page of places of type T under the JSON key places, with a continuation_token string
 * alongside them. Both default to empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremServerDTOs;

public class PagedPlaceDto<T>
{
    [JsonProperty("places")]
    public IEnumerable<T> Places { get; set; } = [];

    [JsonProperty("continuation_token")]
    public string ContinuationToken { get; set; } = string.Empty;
}
