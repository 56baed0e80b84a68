/*
 * Holds one daily lighting-curve template: colour-temperature and intensity limits, vibrancy, and
 * four ramp points. Each ramp point is a time setting, either fixed or relative to sunrise or
 * sunset, plus an offset. The constructor picks defaults by product type, and assigning a ramp
 * string parses it into an offset and setting pair. IsValidTemplate checks the ranges and then
 * turns all four points into times of day using the current project's location, requiring them to
 * rise in order with gaps of at least 2. The derived preset templates run this constructor and
 * then overwrite the values.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A class to create templates for natural show
    /// </summary>
    public class BasicNaturalShowTemplate
    {
        #region Constants
        /// <summary>
        /// Public defaults that the derived preset templates copy into their own settings.
        /// </summary>
        public const bool DefaultCurveGuideIsAutoVibrancy = true;
        public const uint DefaultCurveGuideVibrancyValue = 25;
        public const uint DefaultCurveGuideMaxIntensity = 100;
        public const int DefaultStepTimeOffset = 0;
        /// <summary>
        /// The HWQS and Athena constants hold the same values, so both constructor branches produce
        /// identical numbers.
        /// </summary>
        private const uint DefaultCurveGuideMinIntensityForAthena = 30;
        private const uint DefaultCurveGuideMinIntensityForHWQS = 30;
        private const uint DefaultCurveGuideMaxCCTForHWQS = 4000;
        private const uint DefaultCurveGuideMaxCCTForAthena = 4000;
        private const uint DefaultCurveGuideMinCCTForHWQS = 1800;
        private const uint DefaultCurveGuideMinCCTForAthena = 1800;
        /// <summary>
        /// The parser turns "H:MM" into hours times 60 plus minutes, so as fixed times these
        /// offsets equal the parsed values of 4:00, 10:00, 17:00 and 22:00.
        /// </summary>
        private const int HwqsRampUpStartTimeOffset = 240;
        private const int HwqsRampUpEndTimeOffset = 600;
        private const int HwqsRampDownStartTimeOffset = 1020;
        private const int HwqsRampDownEndTimeOffset = 1320;
        private const int AthenaRampUpStartTimeOffset = 240;
        private const int AthenaRampUpEndTimeOffset = 600;
        private const int AthenaRampDownStartTimeOffset = 1020;
        private const int AthenaRampDownEndTimeOffset = 1320;
        /// <summary>
        /// Inclusive bounds that IsValidTemplate checks for both intensity limits and for vibrancy.
        /// </summary>
        private const uint MaximumAllowIntensityValue = 100;
        private const uint MinimumAllowIntensityValue = 0;
        private const uint MaximumAllowVibrancyValue = 100;
        private const uint MinimumAllowVibrancyValue = 0;
        /// <summary>
        /// The check uses DisplayName, so a localized name, not Name, counts against this limit
        /// whenever a name key is set.
        /// </summary>
        private const uint MaximumAllowableNameLength = 46;
        #endregion

        #region Private Fields
        /// <summary>
        /// Raw text last assigned to each ramp string property. Assigning an offset or setting
        /// property directly does not update these strings.
        /// </summary>
        private string rampUpStartTimeString;
        private string rampUpStopTimeString;
        private string rampDownStartTimeString;
        private string rampDownStopTimeString;
        #endregion

        #region Constant Regex Strings
        /// <summary>
        /// Substrings that tell the two astronomic events apart inside a matched time string.
        /// </summary>
        private const string sunrise = "sunrise";
        private const string sunset = "sunset";
        /// <summary>
        /// Fixed times look like 7:30 or 07:30: one or two hour digits, a colon, and two minute
        /// digits.
        /// </summary>
        private const string fixedRegexString = @"([0-9]{1,2}:[0-9]{2})";
        private const string astroRegexString = @"(@(sunrise|sunset)(\+|-)[0-9]{1,4})";
        #endregion

        #region Properties

        /// <summary>
        /// The unique id of the template
        /// </summary>
        public uint? TemplateID { get; set; }

        /// <summary>
        /// The max cct of the curve guide represented by this template
        /// </summary>
        public uint MaxCCT { get; set; }

        /// <summary>
        /// The minimum cct of the curve guide represented by this template
        /// </summary>
        public uint MinCCT { get; set; }

        /// <summary>
        /// The maximum intensity of the curve guide represented by this template
        /// </summary>
        public uint MaxIntensity { get; set; }

        /// <summary>
        /// The minimum intensity of the curve guide represented by this template
        /// </summary>
        public uint MinIntensity { get; set; }

        /// <summary>
        /// Indicates if the generated curve guide should be automatically vibrant
        /// </summary>
        public bool AutoVibrancy { get; set; }

        /// <summary>
        /// The vibrancy level of the curve guide represented by this template
        /// </summary>
        public uint Vibrancy { get; set; }

        /// <summary>
        /// The ramp up start time of the curve guide represented by this template
        /// </summary>
        public string RampUpStartTimeString
        {
            get
            {
                return rampUpStartTimeString;

            }
            set
            {
                // Null, empty and unchanged values are ignored, so clearing the string keeps the
                // previous offset and setting.
                if (!string.IsNullOrEmpty(value) && rampUpStartTimeString != value)
                {
                    rampUpStartTimeString = value;
                    // Text that cannot be parsed is still stored, with offset -1 and setting
                    // FixedTime, and IsValidTemplate then rejects it through its negative-offset
                    // check.
                    RampUpStartTimeOffset = GetTimeOffsetFromString(rampUpStartTimeString);
                    RampUpStartTimeSetting = GetTimeTypeFromString(rampUpStartTimeString);
                }
            }
        }

        /// <summary>
        /// The ramp up stop time of the curve guide represented by this template
        /// </summary>
        public string RampUpStopTimeString
        {
            get
            {
                return rampUpStopTimeString;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && rampUpStopTimeString != value)
                {
                    rampUpStopTimeString = value;
                    // Parsed the same way; for example "@sunrise+15" gives offset 15 with
                    // AfterSunrise.
                    RampUpStopTimeOffset = GetTimeOffsetFromString(rampUpStopTimeString);
                    RampUpStopTimeSetting = GetTimeTypeFromString(rampUpStopTimeString);
                }
            }
        }

        /// <summary>
        /// The ramp down start time of the curve guide represented by this template
        /// </summary>
        public string RampDownStartTimeString
        {
            get
            {
                return rampDownStartTimeString;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && rampDownStartTimeString != value)
                {
                    rampDownStartTimeString = value;
                    // For example "@sunset-45" gives offset 45 with BeforeSunset.
                    RampDownStartTimeOffset = GetTimeOffsetFromString(rampDownStartTimeString);
                    RampDownStartTimeSetting = GetTimeTypeFromString(rampDownStartTimeString);
                }
            }
        }

        /// <summary>
        /// The ramp down stop time of the curve guide represented by this template
        /// </summary>
        public string RampDownStopTimeString
        {
            get
            {
                return rampDownStopTimeString;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && rampDownStopTimeString != value)
                {
                    rampDownStopTimeString = value;
                    // For example "22:00" gives offset 1320 with FixedTime.
                    RampDownStopTimeOffset = GetTimeOffsetFromString(rampDownStopTimeString);
                    RampDownStopTimeSetting = GetTimeTypeFromString(rampDownStopTimeString);
                }
            }
        }

        /// <summary>
        /// Indicates the setting of ramp up start time of the curve guide represented by this template
        /// </summary>
        public BelridorTime RampUpStartTimeSetting { get; set; }

        /// <summary>
        /// The time offset of ramp up start time of the curve guide represented by this template
        /// </summary>
        public int RampUpStartTimeOffset { get; set; }

        /// <summary>
        /// Indicates the setting of ramp up stop time of the curve guide represented by this template
        /// </summary>
        public BelridorTime RampUpStopTimeSetting { get; set; }

        /// <summary>
        /// The time offset of ramp up stop time of the curve guide represented by this template
        /// </summary>
        public int RampUpStopTimeOffset { get; set; }

        /// <summary>
        /// Indicates the setting of ramp down start time of the curve guide represented by this template
        /// </summary>
        public BelridorTime RampDownStartTimeSetting { get; set; }

        /// <summary>
        /// The time offset of ramp down start time of the curve guide represented by this template
        /// </summary>
        public int RampDownStartTimeOffset { get; set; }

        /// <summary>
        /// Indicates the setting of ramp down stop time of the curve guide represented by this template
        /// </summary>
        public BelridorTime RampDownStopTimeSetting { get; set; }

        /// <summary>
        /// The time offset of ramp down stop time of the curve guide represented by this template
        /// </summary>
        public int RampDownStopTimeOffset { get; set; }

        /// <summary>
        /// Indicates if the curve guide represented by this template affects intensity
        /// </summary>
        public bool AffectsIntensity { get; set; }

        /// <summary>
        /// Specifies the market string key of localized name of the template
        /// </summary>
        public I18NStringKey LocalizedNameStringKey { get; set; }

        /// <summary>
        /// Specifies the market string key of localized description of the template
        /// </summary>
        public I18NStringKey LocalizedDescriptionStringKey { get; set; }

        /// <summary>
        /// The name of the template
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The description of the template
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The localized name of the template based on current locale if localized name is defined
        /// else returns the name
        /// </summary>
        public string DisplayName => LocalizedNameStringKey != null ? VisualIdManager.GetManager().GetString(LocalizedNameStringKey) : Name;

        /// <summary>
        /// The localized description of the template based on current locale if localized name is defined
        /// else returns the description
        /// </summary>
        public string DisplayDescription => LocalizedDescriptionStringKey != null ? VisualIdManager.GetManager().GetString(LocalizedDescriptionStringKey) : Description;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public BasicNaturalShowTemplate()
        {
            // No id by default; the preset subclasses assign their own.
            this.TemplateID = null;
            this.MaxIntensity = DefaultCurveGuideMaxIntensity;
            this.AutoVibrancy = DefaultCurveGuideIsAutoVibrancy;
            this.Vibrancy = DefaultCurveGuideVibrancyValue;
            // All four points start as fixed times of day, and the preset subclasses switch them
            // to sunrise and sunset.
            this.RampUpStartTimeSetting = BelridorTime.FixedTime;
            this.RampUpStopTimeSetting = BelridorTime.FixedTime;
            this.RampDownStartTimeSetting =  BelridorTime.FixedTime;
            this.RampDownStopTimeSetting = BelridorTime.FixedTime;
            // By default intensity is affected only for products that are not quantum products;
            // the same check chooses the colour and timing defaults below.
            this.AffectsIntensity = !GulliverConfiguration.Instance.ProductType.IsQuantumProduct();

            // Both branches set a CCT band of 1800 to 4000, a minimum intensity of 30 and offsets
            // of 240, 600, 1020 and 1320; only the constant names differ.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumProduct())
            {
                this.MaxCCT = DefaultCurveGuideMaxCCTForHWQS;
                this.MinCCT = DefaultCurveGuideMinCCTForHWQS;
                this.MinIntensity = DefaultCurveGuideMinIntensityForHWQS;
                this.RampUpStartTimeOffset = HwqsRampUpStartTimeOffset;
                this.RampUpStopTimeOffset = HwqsRampUpEndTimeOffset;
                this.RampDownStartTimeOffset = HwqsRampDownStartTimeOffset;
                this.RampDownStopTimeOffset = HwqsRampDownEndTimeOffset;
            }
            else
            {
                this.MaxCCT = DefaultCurveGuideMaxCCTForAthena;
                this.MinCCT = DefaultCurveGuideMinCCTForAthena;
                this.MinIntensity = DefaultCurveGuideMinIntensityForAthena;
                this.RampUpStartTimeOffset = AthenaRampUpStartTimeOffset;
                this.RampUpStopTimeOffset = AthenaRampUpEndTimeOffset;
                this.RampDownStartTimeOffset = AthenaRampDownStartTimeOffset;
                this.RampDownStopTimeOffset = AthenaRampDownEndTimeOffset; 
            }
        }

        /// <summary>
        /// A method to validate if the template is valid or not
        /// </summary>
        /// <returns><see langword="true"/> if valid; otherwise <see langword="false"/></returns>
        public bool IsValidTemplate()
        {
            // Every condition must hold: both CCT limits within 1400 to 10000 with max not below
            // min; both intensity limits within 0 to 100 with max not below min; vibrancy within 0
            // to 100; ordered ramp times; and a display name of at most 46 characters. Because &&
            // stops at the first false, ValidateTimeValues and its project lookups run only when
            // all the range checks pass.
            return this.MaxCCT >= this.MinCCT
                    && this.MaxIntensity >= this.MinIntensity
                    && this.MaxIntensity <= MaximumAllowIntensityValue
                    && this.MaxIntensity >= MinimumAllowIntensityValue
                    && this.MinIntensity <= MaximumAllowIntensityValue
                    && this.MinIntensity >= MinimumAllowIntensityValue
                    && this.MaxCCT <= 10000
                    && this.MaxCCT >= 1400
                    && this.MinCCT <= 10000
                    && this.MinCCT >= 1400
                    && this.Vibrancy >= MinimumAllowVibrancyValue
                    && this.Vibrancy <= MaximumAllowVibrancyValue
                    && ValidateTimeValues()
                    && this.DisplayName != null && this.DisplayName.Length <= MaximumAllowableNameLength;
        }

        /// <summary>
        /// Gets the step execution time offset for specific step
        /// </summary>
        /// <param name="basicNaturalShowStepNumber">The step to get execution time</param>
        /// <returns>The execution time offset</returns>
        public int GetStepExecutionTime(BasicNaturalShowStepNumber basicNaturalShowStepNumber)
        {
            // Only the four main ramp points have offsets; mid steps and any other number return
            // 0.
            switch (basicNaturalShowStepNumber)
            {
                case BasicNaturalShowStepNumber.RampUpStartStepNumber:
                    return RampUpStartTimeOffset;
                case BasicNaturalShowStepNumber.RampUpStopStepNumber:
                    return RampUpStopTimeOffset;
                case BasicNaturalShowStepNumber.RampDownStartStepNumber:
                    return RampDownStartTimeOffset;
                case BasicNaturalShowStepNumber.RampDownStopStepNumber:
                    return RampDownStopTimeOffset;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the time types for execution time settings
        /// </summary>
        /// <param name="basicNaturalShowStepNumber">The step to get execution time types</param>
        /// <returns>The <see cref="BelridorTime"/> representing scope of execution time</returns>
        public BelridorTime GetStepTimeSettings(BasicNaturalShowStepNumber basicNaturalShowStepNumber)
        {
            // Mid steps and unknown numbers fall back to the ramp-up start setting.
            switch (basicNaturalShowStepNumber)
            {
                case BasicNaturalShowStepNumber.RampUpStartStepNumber:
                    return RampUpStartTimeSetting;
                case BasicNaturalShowStepNumber.RampUpStopStepNumber:
                    return RampUpStopTimeSetting;
                case BasicNaturalShowStepNumber.RampDownStartStepNumber:
                    return RampDownStartTimeSetting;
                case BasicNaturalShowStepNumber.RampDownStopStepNumber:
                    return RampDownStopTimeSetting;
                default:
                    return RampUpStartTimeSetting;
            }
        }

        /// <summary>
        /// Evaluates the invalid execution time configurations
        /// </summary>
        /// <returns><see langword="true"/> if the execution times are valid; otherwise <see langword="false"/></returns>
        private bool ValidateTimeValues()
        {
            // A negative offset is how the string parser marks unreadable input, so such a
            // template fails before any project times are computed.
            if (RampUpStartTimeOffset < 0 || RampUpStopTimeOffset < 0 || RampDownStartTimeOffset < 0 || RampDownStopTimeOffset < 0)
            {
                return false;
            }

            // Each point becomes a time of day: fixed offsets pass through unchanged, and
            // astronomic ones are resolved from the project's coordinates and time-zone offset.
            var rampUpStart = CalculateFixedTime(RampUpStartTimeSetting, RampUpStartTimeOffset);
            var rampUpStop = CalculateFixedTime(RampUpStopTimeSetting, RampUpStopTimeOffset);
            var rampDownStart = CalculateFixedTime(RampDownStartTimeSetting, RampDownStartTimeOffset);
            var rampDownStop = CalculateFixedTime(RampDownStopTimeSetting, RampDownStopTimeOffset);

            // The times must rise in the order ramp-up start, ramp-up stop, ramp-down start,
            // ramp-down stop, and neighbouring times must differ by more than 1. Fixed times of
            // 240, 600, 1020 and 1320 pass, but 600 followed by 601 fails because the difference
            // is only 1.
            var stepTimings = new System.Collections.Generic.List<int> { rampUpStart, rampUpStop, rampDownStart, rampDownStop };
            bool validtime = true;
            for (int i = 1; i < stepTimings.Count; i++)
            {
                // A failing pair clears the flag; the loop still runs to the end, but the result
                // stays false.
                if ((stepTimings[i] - stepTimings[i - 1]) <= 1)
                {
                    validtime = false;
                }
            }
            return validtime;
        }

        /// <summary>
        /// Gets the time type of execution time by evaluating passed execution time string
        /// </summary>
        /// <param name="timeString">The string to evaluate</param>
        /// <returns>A <see cref="BelridorTime"/> representing the execution time type</returns>
        private static BelridorTime GetTimeTypeFromString(string timeString)
        {
            // Anything without an astronomic pattern is classed as FixedTime, including text that
            // fails to parse.
            var astroRegex = new Regex(astroRegexString);
            BelridorTime timeType = BelridorTime.FixedTime;
            if (astroRegex.IsMatch(timeString))
            {

                // The sign picks the side: "@sunrise-30" gives BeforeSunrise, and "@sunrise+30"
                // gives AfterSunrise.
                if (timeString.Contains(sunrise))
                {
                    if (timeString.Contains('-'))
                    {
                        timeType = BelridorTime.BeforeSunrise;
                    }
                    else if (timeString.Contains('+'))
                    {
                        timeType = BelridorTime.AfterSunrise;
                    }

                    // A zero offset overrides the sign, so "@sunrise+0" and "@sunrise-0" both give
                    // AtSunrise.
                    if (GetTimeOffsetFromString(timeString) == 0)
                    {
                        timeType = BelridorTime.AtSunrise;
                    }
                }
                else if (timeString.Contains(sunset))
                {
                    if (timeString.Contains('-'))
                    {
                        timeType = BelridorTime.BeforeSunset;
                    }
                    else if (timeString.Contains('+'))
                    {
                        timeType = BelridorTime.AfterSunset;
                    }

                    // The same rule applies to sunset: "@sunset-0" becomes AtSunset.
                    if (GetTimeOffsetFromString(timeString) == 0)
                    {
                        timeType = BelridorTime.AtSunset;
                    }
                }
            }

            return timeType;
        }

        /// <summary>
        /// Gets the time offset from passed execution time string
        /// </summary>
        /// <param name="timeString">The string to evaluate</param>
        /// <returns>The execution time offset</returns>
        private static int GetTimeOffsetFromString(string timeString)
        {
            // Returns the offset to store beside the setting, or -1 when the text cannot be read.
            var astroRegex = new Regex(astroRegexString);
            var fixedRegex = new Regex(fixedRegexString);
            int offsetInSeconds = 0;
            if (astroRegex.IsMatch(timeString))
            {
                char[] separators = { '+', '-' };
                // Splitting "@sunset+120" on both signs gives "@sunset" and "120". Any other
                // number of pieces, as when a second sign appears, marks the string as invalid
                // with -1.
                string[] timeArray = timeString.Split(separators);
                if (timeArray != null && timeArray.Length == 2)
                {
                    // If the trailing piece is not a whole number, TryParse leaves the offset at
                    // 0.
                    int.TryParse(timeArray.Last(), out offsetInSeconds);
                }
                else
                {
                    offsetInSeconds = -1;
                }
            }
            else if (fixedRegex.IsMatch(timeString))
            {
                // Example: "7:30" splits into 7 and 30, giving 7 times 60 plus 30, which is 450.
                string[] timeArray = timeString.Split(':');
                int hours, minutes;
                // Hours must be 0 to 24 and minutes 0 to 59; "25:00" matches the pattern but fails
                // here with -1.
                if (timeArray.Length == 2 && int.TryParse(timeArray[0], out hours) && int.TryParse(timeArray[1], out minutes) && hours < 25 && minutes < 60 && hours >= 0 && minutes >= 0)
                {
                    offsetInSeconds = (hours * 60) + minutes;
                }
                else
                {
                    offsetInSeconds = -1;
                }
            }
            else
            {
                // Text that matches neither pattern, such as "noon", also yields -1.
                offsetInSeconds = -1;
            }
            return offsetInSeconds;
        }

        /// <summary>
        /// Calculates fixed time of execution time 
        /// </summary>
        /// <param name="timeSettings">Execution time settings</param>
        /// <param name="timeOffset">Time offset to be added to the execution time</param>
        /// <returns>The fixed calculated execution time in seconds</returns>
        private int CalculateFixedTime(BelridorTime timeSettings, int timeOffset)
        {
            // The current project is read for its coordinates and time-zone offset even for fixed
            // settings, whose result does not use them.
            var projectDomainObject = Project.Fetch();
            // Before-event settings count back from the event, so an offset of 30 with
            // BeforeSunrise is passed as -30.
            var timeOffsetCalculated = timeSettings.IsBeforeEvent() ? -timeOffset : timeOffset;

            // Latitude and longitude are divided by 10 before the astronomic calculation, and its
            // result is truncated to int.
            return timeSettings != BelridorTime.FixedTime ?
                (int)AstronomicUtilities.GetAstronomicTimeOfDay(projectDomainObject.Latitude / 10d, projectDomainObject.Longitude / 10d, projectDomainObject.HourOffsetFromGreenwichTime, timeSettings.AstronomicEventType, timeOffsetCalculated)
                : timeOffset;
        }
    }
}
