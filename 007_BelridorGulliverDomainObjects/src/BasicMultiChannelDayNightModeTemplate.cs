/*
 * Preset template with the same timing as the daylight one: ramp points 30 before and after
 * sunrise and sunset, and a minimum intensity of 80. Its colour-temperature band comes from the
 * physical range of the ContinuumCW load type. The base constructor runs first, and then every
 * product-dependent default is replaced.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A class to create templates for multichannel day night mode natural show
    /// </summary>
    public class BasicMultiChannelDayNightModeTemplate : BasicNaturalShowTemplate
    {
        #region Constants
        private const uint DefaultCurveGuideMinIntensity = 80;
        private const int rampUpStartTimeOffset = 30;
        private const int rampUpEndTimeOffset = 30;
        private const int rampDownStartTimeOffset = 30;
        private const int rampDownEndTimeOffset = 30;

        #endregion
        public BasicMultiChannelDayNightModeTemplate() : base()
        {
            // Id 203 marks this preset; the soft white and daylight presets use 201 and 202.
            this.TemplateID = 203;
            this.MaxIntensity = DefaultCurveGuideMaxIntensity;
            this.AutoVibrancy = DefaultCurveGuideIsAutoVibrancy;
            this.Vibrancy = DefaultCurveGuideVibrancyValue;
            this.RampUpStartTimeSetting = BelridorTime.BeforeSunrise;
            this.RampUpStopTimeSetting = BelridorTime.AfterSunrise;
            this.RampDownStartTimeSetting = BelridorTime.BeforeSunset;
            this.RampDownStopTimeSetting = BelridorTime.AfterSunset;
            this.AffectsIntensity = true;
            // Both CCT limits follow LoadTypeDefaultValues for ContinuumCW, so any change there
            // changes this template's band.
            this.MaxCCT = LoadTypeDefaultValues.GetPhysicalHighEnd(Infrastructure.DomainObjectFramework.LoadType.ContinuumCW).Value;
            this.MinCCT = LoadTypeDefaultValues.GetPhysicalLowEnd(Infrastructure.DomainObjectFramework.LoadType.ContinuumCW).Value;
            this.MinIntensity = DefaultCurveGuideMinIntensity;
            this.RampUpStartTimeOffset = rampUpStartTimeOffset;
            this.RampUpStopTimeOffset = rampUpEndTimeOffset;
            this.RampDownStartTimeOffset = rampDownStartTimeOffset;
            this.RampDownStopTimeOffset = rampDownEndTimeOffset;
        }
    }
}
