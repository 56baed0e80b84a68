/*
 * Wraps a HyperionSettings domain object and exposes each setting as a property that reads and
 * writes the domain object directly, with no conversion or validation here.
 * HyperionSettingPropertyData edits these members through one shared instance.
 */
using Belridor.Gulliver.DomainObjects;


namespace Belridor.Gulliver.ModelViews
{
    public class HyperionSettingsModelView:DomainObjectModelViewBase
    {

        /// <summary>
        /// The cast throws InvalidCastException if the wrapped domain object is not a
        /// HyperionSettings.
        /// </summary>
        internal HyperionSettings HyperionSettings { get { return (HyperionSettings)DomainObject; } }

        public double WorkSurfaceHeight { get => HyperionSettings.WorkSurfaceHeight; set => HyperionSettings.WorkSurfaceHeight = value; }
       
        /// <summary>
        /// Also holds the sensitivity setting: HyperionSettingPropertyData stores the chosen
        /// HyperionSensitivity here as a number and truncates it back to the enum.
        /// </summary>
        public double CivilTwilight { get => HyperionSettings.CivilTwilight; set => HyperionSettings.CivilTwilight = value; }

        public double MaxSunlightPenetration { get => HyperionSettings.MaxSunlightPenetration; set => HyperionSettings.MaxSunlightPenetration = value; }

        
        public ushort? MinTimeBetweenShadeMovements { get => HyperionSettings.MinTimeBetweenShadeMovements; set => HyperionSettings.MinTimeBetweenShadeMovements = value; }

        
        public HyperionBehavior? HyperionBehavior { get => HyperionSettings.HyperionBehavior; set => HyperionSettings.HyperionBehavior = value; }

        
        public ushort? OverrideTime { get => HyperionSettings.OverrideTime; set => HyperionSettings.OverrideTime = value; }

        
        public ushort? HyperionStartTimeOfDay { get => HyperionSettings.HyperionStartTimeOfDay; set => HyperionSettings.HyperionStartTimeOfDay = value; }

        
        public ushort? HyperionEndTimeOfDay { get => HyperionSettings.HyperionEndTimeOfDay; set => HyperionSettings.HyperionEndTimeOfDay = value; }

        
        /// <summary>
        /// Signed, unlike the start and end times, so an offset can be negative; null passes
        /// through unchanged.
        /// </summary>
        public short? OffsetStartTimeOfDay { get => HyperionSettings.OffsetStartTimeOfDay; set => HyperionSettings.OffsetStartTimeOfDay = value; }

        
        public short? OffsetEndTimeOfDay { get => HyperionSettings.OffsetEndTimeOfDay; set => HyperionSettings.OffsetEndTimeOfDay = value; }

        
        public HyperionEndBehaviourEnum? HyperionEndBehaviour { get => HyperionSettings.HyperionEndBehaviour; set => HyperionSettings.HyperionEndBehaviour = value; }

    }
}
