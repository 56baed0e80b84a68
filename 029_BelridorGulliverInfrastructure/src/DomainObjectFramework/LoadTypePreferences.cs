/*
 * Holds six preference settings for one load type, each a PreferenceInfoType: manual override
 * level, high end, low end, voltage compensation, and the manual override level and emergency
 * level switches.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public class LoadTypePreferences
    {
        public PreferenceInfoType ManualOverrideLevelPreference { get; set; }
        public PreferenceInfoType HighEndPreference { get; set; }
        public PreferenceInfoType LowEndPreference { get; set; }
        public PreferenceInfoType VoltageCompensationPreference { get; set; }
        public PreferenceInfoType ManualOverrideLevelSwitchPreference { get; set; }
        public PreferenceInfoType EmergencyLevelSwitchPreference { get; set; }

        /// <summary>
        /// Every preference starts as PreferenceInfoType.Unknown, so a new instance reports no
        /// known setting until a caller assigns one.
        /// </summary>
        public LoadTypePreferences()
        {
            ManualOverrideLevelPreference = PreferenceInfoType.Unknown;
            HighEndPreference = PreferenceInfoType.Unknown;
            LowEndPreference = PreferenceInfoType.Unknown;
            VoltageCompensationPreference = PreferenceInfoType.Unknown;
            ManualOverrideLevelSwitchPreference = PreferenceInfoType.Unknown;
            EmergencyLevelSwitchPreference = PreferenceInfoType.Unknown;
        }
    }
}
