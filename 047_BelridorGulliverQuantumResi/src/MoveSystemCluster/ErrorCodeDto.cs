/*
 * Maps a failed cloud request's JSON error body, reading its error_code field into ErrorCode.
 */
using Newtonsoft.Json;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.MoveSystemCluster
{
    [BelridorLogging]
    public class ErrorCodeDto
    {
        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }
        private static ILogger<ErrorCodeDto> Log => BelridorLogging<ErrorCodeDto>.Log;
    }
}
