/*
 * One suggested remedy for a failed check, given as a code and readable text.
 */
namespace Belridor.PCDesigner.OnPremSupport
{
    using Newtonsoft.Json;

    public class ServerDiagnosticsRemediation
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
