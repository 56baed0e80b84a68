/*
 * Session error details listing database generation errors, each with a user message and a string
 * id. When keys are absent, the defaults leave Errors as an empty array and StringId as "0".
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class DbGenerationErrorDetails : ISystemSessionError
    {
        [JsonProperty("generation_errors")]
        public DBGenerationError [] Errors { get; set; } = Array.Empty<DBGenerationError>();
    }

    public class DBGenerationError
    {
        [JsonProperty("user_message")]
        public string UserMessage { get; set; } = string.Empty;

        [JsonProperty("gui_string_id")]
        public string StringId { get; set; } = "0";
    }
}
