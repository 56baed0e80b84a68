/*
 * Models tuning replies. A read returns TuningSettings with its href and its high and low end
 * trims, and a switch leg controller reply carries only the generic body.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class ReadTuningSettingsRequestResponse : LeapCommandResponse
    {
        public ReadTuningSettingsRequestResponseBody Body { get; set; }
    }
    
    public class ReadTuningSettingsRequestResponseBody
    {
        public TuningSettings TuningSettings { get; set; }
    }
    
    public class SwitchLegControllerRequestResponse : LeapCommandResponse
    {
        public LeapCommandResponseBody Body { get; set; }
    }
    
    public class TuningSettings
    {
        /// <summary>
        /// Fixes the JSON name to lowercase "href" for both reading and writing.
        /// </summary>
        [JsonProperty("href")]
        public string Href { get; set; }
        public double HighEndTrim { get; set; }
        public double LowEndTrim { get; set; }
    }
}
