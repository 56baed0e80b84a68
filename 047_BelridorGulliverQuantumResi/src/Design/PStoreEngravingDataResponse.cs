/*
 * Describes the JSON reply from the store's engraving page: an engraving ID, a status string, and
 * a meta object with a message and a numeric status code, mapped by Newtonsoft.Json attribute
 * names.
 */
using Newtonsoft.Json;
namespace Belridor.Gulliver.QuantumResi.Design
{
    public class PStoreEngravingDataResponse
    {
        [JsonProperty("ENGRAVING_ID")]
        public string EngravingId
        {
            get; set;
        }
        [JsonProperty("status")]
        public string Status
        {
            get; set;
        }

        [JsonProperty("meta")]
        public MetaDataInt MetaDataInt
        {
            get;set;
        }
    }

    public class MetaDataInt
    {
        [JsonProperty("message")]
        public string Message
        {
            get;set;
        }

        [JsonProperty("status_code")]
        public int StatusCode
        {
            get;set;
        }
    }
}
