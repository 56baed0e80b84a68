/*
 * Reads the configurator's error body, which has a code, a message and a timestamp.
 */
using System;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class LogikIoErrorResponseDto
    {
        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Parsed by Newtonsoft.Json into a DateTime, so the JSON value must be a date string it
        /// can read.
        /// </summary>
        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; }
    }
}
