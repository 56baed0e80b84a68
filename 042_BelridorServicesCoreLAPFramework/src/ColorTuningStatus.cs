/*
 * Colour of a zone: a white tuning level in Kelvin, a dimming curve, or an x/y chromaticity pair.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class ColorTuningStatus
    {
        public WhiteTuningLevel WhiteTuningLevel { get; set; }
        public CurveDimming CurveDimming { get; set; }
        public XYTuningLevel XYTuningLevel { get; set; }
    }

    public class WhiteTuningLevel
    {
        public double Kelvin { get; set; }
    }

    public class CurveDimming
    {
        public Curve Curve { get; set; }
    }

    public class Curve
    {
        [JsonProperty(LeapJsonTags.HrefTag)]
        public string Href { get; set; }
    }

    public class XYTuningLevel
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
