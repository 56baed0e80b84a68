/*
 * Models a processor database status reply: a logical system id and an array of processors. Each
 * processor carries its thing name, transfer id, schema and config revisions, an edit count, a MAC
 * address and a status, all mapped to snake_case JSON keys.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    public class ProcessorDbStatusDto
    {
        [JsonProperty("logical_system_id")]
        public string LogicalSystemID { get; set; }

        [JsonProperty("processors")]
        public ProcessorDto[] Processors { get; set; }
    }

    public class ProcessorDto
    {
        [JsonProperty("thing_name")]
        public string Name { get; set; }

        [JsonProperty("transfer_guid")]
        public string TransferGuid { get; set; }

        [JsonProperty("db_schema_rev")]
        public string DbSchemaRev { get; set; }

        [JsonProperty("config_state_revision")]
        public string ConfigStateRevision { get; set; }

        [JsonProperty("num_edits")]
        public int NumberOfEdits { get; set; }

        [JsonProperty("mac_address")]
        public string MacAdddress { get; set; }

        /// <summary>
        /// Status is read and written as the enum member name, so a name with no matching member
        /// fails to deserialize.
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public RemoteProcessorStatus Status { get; set; }
    }
}
