/*
 * Preset template that ties all four ramp points to sunrise and sunset, each 30 away from its
 * event, with a colour-temperature band of 2700 to 4000 and a minimum intensity of 80. It runs the
 * base constructor first and then overwrites every product-dependent default, so the result does
 * not depend on the product type.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A class to create templates for daylight day night mode natural show
    /// </summary>
    public class BasicDaylightDayNightModeTemplate : BasicNaturalShowTemplate
    {
        #region Constants
        private const uint DefaultCurveGuideMinIntensity = 80;
        private const uint DefaultCurveGuideMaxCCT = 4000;
        private const uint DefaultCurveGuideMinCCT = 2700;
        private const int rampUpStartTimeOffset = 30;
        private const int rampUpEndTimeOffset = 30;
        private const int rampDownStartTimeOffset = 30;
        private const int rampDownEndTimeOffset = 30;

        #endregion
        public BasicDaylightDayNightModeTemplate() : base()
        {
            // Template ids tell the presets apart: the soft white, daylight and multichannel
            // day-night templates use 201, 202 and 203.
            this.TemplateID = 202;
            this.MaxIntensity = DefaultCurveGuideMaxIntensity;
            this.AutoVibrancy = DefaultCurveGuideIsAutoVibrancy;
            this.Vibrancy = DefaultCurveGuideVibrancyValue;
            this.RampUpStartTimeSetting = BelridorTime.BeforeSunrise;
            this.RampUpStopTimeSetting = BelridorTime.AfterSunrise;
            this.RampDownStartTimeSetting = BelridorTime.BeforeSunset;
            this.RampDownStopTimeSetting = BelridorTime.AfterSunset;
            this.AffectsIntensity = true;
            this.MaxCCT = DefaultCurveGuideMaxCCT;
            this.MinCCT = DefaultCurveGuideMinCCT;
            this.MinIntensity = DefaultCurveGuideMinIntensity;
            // Offsets count in the direction the setting names, so ramp up runs from 30 before
            // sunrise to 30 after it.
            this.RampUpStartTimeOffset = rampUpStartTimeOffset;
            this.RampUpStopTimeOffset = rampUpEndTimeOffset;
            this.RampDownStartTimeOffset = rampDownStartTimeOffset;
            this.RampDownStopTimeOffset = rampDownEndTimeOffset; 
        }
    }
}
