/*
 * Holds one page of items in a cloud listing, with a token for fetching the next page.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class PagedDTO<T>
    {
        [JsonProperty("continuationToken")]
        public string ContinuationToken { get; set; }

        /// <summary>
        /// Starts as an empty list, so a missing "items" key leaves Items empty instead of null.
        /// </summary>
        [JsonProperty("items")]
        public List<T> Items { get; set; } = new List<T>();

    }
}
