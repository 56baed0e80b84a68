/*
 * Holds one page of drawn plan areas with a continuation token. It uses snake_case JSON keys.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class PagedPlanViewArea
    {
        /// <summary>
        /// Unlike Items in PagedDTO, this list has no initial value, so a missing "drawn_areas" key
        /// leaves it null.
        /// </summary>
        [JsonProperty("drawn_areas")]
        public List<PlanViewAreaDTO> Items { get; set;}

        [JsonProperty("continuation_token")]
        public string ContinuationToken { get; set; }
    }
}
