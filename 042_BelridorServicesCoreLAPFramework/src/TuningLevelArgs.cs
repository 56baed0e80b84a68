/*
 * Values for a zone's white or spectrum tuning command; each one left null is not sent.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class TuningLevelArgs
    {
        public uint ZoneId { get; set; }
        public double? Level { get; set; }
        public int? Kelvin { get; set; }
        public int? Curve { get; set; }
        public double? ChromacityX { get; set; }
        public double? ChromacityY { get; set; }
        public double? Vibrancy { get; set; }
        public string AutoVibrancy { get; set; }
        public string FadeTime { get; set; }
        public string DelayTime { get; set; }
    }
}
