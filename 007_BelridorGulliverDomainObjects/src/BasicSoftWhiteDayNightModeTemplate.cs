/*
 * Preset template that ties all four ramp points to sunrise and sunset, each 30 from its event,
 * with a warmer colour-temperature band of 2300 to 3000 and a minimum intensity of 80. It runs the
 * base constructor and then replaces every product-dependent value, so no product-specific default
 * survives.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A class to create templates for softwhite day night mode natural show
    /// </summary>
    public class BasicSoftWhiteDayNightModeTemplate : BasicNaturalShowTemplate
    {
        #region Constants
        private const uint DefaultCurveGuideMinIntensity = 80;
        private const uint DefaultCurveGuideMaxCCT = 3000;
        private const uint DefaultCurveGuideMinCCT = 2300;
        private const int rampUpStartTimeOffset = 30;
        private const int rampUpEndTimeOffset = 30;
        private const int rampDownStartTimeOffset = 30;
        private const int rampDownEndTimeOffset = 30;

        #endregion
        public BasicSoftWhiteDayNightModeTemplate() : base()
        {
            // Id 201 marks this preset; the daylight and multichannel presets use 202 and 203.
            this.TemplateID = 201;
            this.MaxIntensity = DefaultCurveGuideMaxIntensity;
            this.AutoVibrancy = DefaultCurveGuideIsAutoVibrancy;
            this.Vibrancy = DefaultCurveGuideVibrancyValue;
            // With BeforeSunrise, CalculateFixedTime negates the offset, so the ramp-up start
            // lands 30 before sunrise.
            this.RampUpStartTimeSetting = BelridorTime.BeforeSunrise;
            this.RampUpStopTimeSetting = BelridorTime.AfterSunrise;
            this.RampDownStartTimeSetting = BelridorTime.BeforeSunset;
            this.RampDownStopTimeSetting = BelridorTime.AfterSunset;
            this.AffectsIntensity = true;
            this.MaxCCT = DefaultCurveGuideMaxCCT;
            this.MinCCT = DefaultCurveGuideMinCCT;
            this.MinIntensity = DefaultCurveGuideMinIntensity;
            this.RampUpStartTimeOffset = rampUpStartTimeOffset;
            this.RampUpStopTimeOffset = rampUpEndTimeOffset;
            this.RampDownStartTimeOffset = rampDownStartTimeOffset;
            this.RampDownStopTimeOffset = rampDownEndTimeOffset; 
        }
    }
}
