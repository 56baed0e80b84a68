/*
 * JSON object that holds an optional logical system Guid under logical_system_id.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    [JsonObject("logical_system")]
    public class LogicalSystemDto
    {
        [JsonProperty("logical_system_id")]
        public Guid? LogicalSystemId { set; get; }
    }
}
