/*
 * Serializes a record's type name under attributes; it is fixed once set by the constructor.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqAttributes
    {
        [JsonProperty("type")]
        public string Type { get; }

        public SalesforceCpqAttributes(string type)
        {
            this.Type = type;
        }
    }
}
