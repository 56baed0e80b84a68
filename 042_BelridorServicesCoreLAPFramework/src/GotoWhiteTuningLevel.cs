/*
 * Defines the white tuning command, whose constructor fixes the command type. Its parameters carry
 * a nullable level, an optional Kelvin wrapper, and fade and delay texts, each of which can be
 * left unset.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class GotoWhiteTuningLevelCommand : LeapCommand
    {
        [JsonProperty("WhiteTuningLevelParameters")]
        public WhiteTuningLevelParameters WhiteTuningLevelParameters { get; set; }

        public GotoWhiteTuningLevelCommand()
        {
            CommandType = CommandTypes.GoToWhiteTuningLevel;
        }
    }

    public class WhiteTuningLevelParameters
    {
        [JsonProperty("Level")]
        public double? Level { get; set; }

        [JsonProperty("WhiteTuningLevel")]
        public WhiteTuningLevel WhiteTuningLevel { get; set; }

        [JsonProperty("FadeTime")]
        public string FadeTime { get; set; }

        [JsonProperty("DelayTime")]
        public string DelayTime { get; set; }
    }
}
