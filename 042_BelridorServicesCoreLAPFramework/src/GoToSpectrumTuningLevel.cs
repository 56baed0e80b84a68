/*
 * Defines the spectrum tuning command and its parameters. The command's constructor fixes the
 * command type, so callers only fill in the parameters. Every parameter is nullable or a reference
 * type, so any of them can be left unset.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class GotoSpectrumTuningLevelCommand : LeapCommand
    {
        [JsonProperty("SpectrumTuningLevelParameters")]
        public SpectrumTuningLevelParameters SpectrumTuningLevelParameters { get; set; }

        public GotoSpectrumTuningLevelCommand()
        {
            CommandType = CommandTypes.GoToSpectrumTuningLevel;
        }
    }

    public class SpectrumTuningLevelParameters
    {
        [JsonProperty("Level")]
        public double? Level { get; set; }

        [JsonProperty("Vibrancy")]
        public double? Vibrancy { get; set; }

        [JsonProperty("AutoVibrancy")]
        public string AutoVibrancy { get; set; }

        [JsonProperty("ColorTuningStatus")]
        public ColorTuningStatus ColorTuningStatus { get; set; }

        [JsonProperty("FadeTime")]
        public string FadeTime { get; set; }

        [JsonProperty("DelayTime")]
        public string DelayTime { get; set; }
    }
}
