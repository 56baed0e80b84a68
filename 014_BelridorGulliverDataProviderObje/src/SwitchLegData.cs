/*
 * Exposes one switch leg (a load output) to the processor loader as numbers and strings, and each
 * getter reads the wrapped domain object only when it is asked for. Levels go through the
 * compiler's processor-level conversion. Two load types are handled apart: switched Arrow LVNP for
 * the minimum level, and dimmed Arrow LVNP for the load type code. Outputs on a GP panel get a
 * fixed panel level for bypass and manual override. Read the getters before Dispose clears the
 * field.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using System;

    public class SwitchLegData : DataObjectBase
    {
        /// <summary>
        /// Null when the constructor gets anything other than a SwitchLeg, and then every getter
        /// that reads it throws.
        /// </summary>
        private DomainObjects.SwitchLeg switchLeg;

        public SwitchLegData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            switchLeg = domainObject as DomainObjects.SwitchLeg;
        }

        public long? IntegrationID => GetDefaultValue((long?)switchLeg.IntegrationId);

        public long AssociatedZoneId => GetDefaultID(switchLeg.AssociatedZone);

        public long? OutputNumberOnLink => GetDefaultValue(switchLeg.OuputNumberOnLink);

        /// <summary>
        /// The controller comes from the leg's zonable controller for the processor, not from the
        /// SwitchLegControllerAssignedTo used by the GP panel checks below.
        /// </summary>
        public long? ControllerID => GetDefaultID(switchLeg.GetAssociatedZonableControllerForProcessor());

        public long? GainGroupAssignedToID => GetDefaultID(switchLeg.GainGroupAssignedTo);

        public long AbsoluteMaximumLevel => Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevel(switchLeg.AbsoluteMaximumLevel);

        public long AbsoluteMinimumLevel
        {
            get
            {
                // For any load type other than switched Arrow LVNP, the stored byte is converted
                // unchanged; for that type a stored 0 becomes 100 before conversion.
                byte minLevel = switchLeg.AbsoluteMinimumLevel;

                // For EDD LVNP, the min allowed value is 0 (OFF).
                // But for DataCompiler, the value pushed down will be 100 (because of level clipping setting)
                // This is to workaround the value, to make sure 0 is pushed down.
                if (switchLeg.LoadType == Infrastructure.DomainObjectFramework.LoadType.SwitchedArrowLVNP)
                {
                    minLevel = 100;
                }

                return Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevel(minLevel);
            }
        }

        public long BurnInTime => switchLeg.BurnInTime;

        public long ElectronicBypassLevel
        {
            get
            {
                // The GP panel case needs the whole chain: an assigned controller whose parent is
                // an enclosure device, whose own parent is an enclosure flagged IsGPPanel. A null
                // controller or any other parent type falls through.
                if (switchLeg.SwitchLegControllerAssignedTo?.BelridorParent is DomainObjects.EnclosureDevice enclosure &&
                    enclosure.BelridorParent is DomainObjects.Enclosure panel &&
                    panel.IsGPPanel)
                {
                    return Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevelForGPPanel();
                }

                // Outside a GP panel this returns the same value as EmergencyLevel.
                return switchLeg.GetEmergencyLevel();
            }
        }

        public long HighEnd => switchLeg.GetProcessorHighEndValue();

        public long InrushDelay => switchLeg.InrushDelay;

        public long LampRunHoursThreshold => switchLeg.LampRunHoursThreshold;

        public long LowEnd => switchLeg.GetProcessorLowEndValue();

        public long ManualOverrideLevel
        {
            get
            {
                // Uses the same GP panel chain as ElectronicBypassLevel; otherwise the stored
                // manual override level goes through the processor-level conversion.
                if (switchLeg.SwitchLegControllerAssignedTo?.BelridorParent is DomainObjects.EnclosureDevice enclosure &&
                    enclosure.BelridorParent is DomainObjects.Enclosure panel &&
                    panel.IsGPPanel)
                {
                    return Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevelForGPPanel();
                }

                return Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevel(switchLeg.ManualOverrideLevel);
            }
        }

        /// <summary>
        /// Convert.ToUInt32 on the flag yields 1 for true and 0 for false, as it does for AFCI
        /// below.
        /// </summary>
        public long IsNightLight => Convert.ToUInt32(switchLeg.IsNightLight);

        public long EmergencyModeType => (int)switchLeg.EmergencyModeType;

        public long EmergencyLevel => switchLeg.GetEmergencyLevel();

        public long NightlightLevel => switchLeg.GetNightLightLevel();

        public long LoadType
        {
            // Every load type except dimmed Arrow LVNP passes through as its enum's numeric value.
            get { var loadType = (long)switchLeg.LoadType;
                // The switched Arrow LVNP (DCL-2360) and Dimmed Arrow LVNP does not have same load type as per DCLED
                // The Loadtype are mapped to the processor loadtype which is the union of both
                // EDD does not have this distinction
                // Properties and the back conversion will be taken care in GangedDeviceInterface class DCLED
                if (switchLeg.LoadType == Infrastructure.DomainObjectFramework.LoadType.DimmedArrowLVNP)
                {
                    loadType = 116;
                }
                return loadType; }
        }

        /// <summary>
        /// Unlike LoadType, this asks the leg for its processor load type and reduces it to the
        /// hardware load type before taking the number.
        /// </summary>
        public long ProcessorLoadType => (int)Infrastructure.DomainObjectFramework.LoadTypeExtensionMethods.HardwareLoadType(switchLeg.GetProcessorLoadType());

        public string ControllableOutputNumber => GetDefaultValue(switchLeg.ControllableOutputNumber);

        public string Feed => GetDefaultValue(switchLeg.Feed);

        public long AFCI => Convert.ToUInt32(switchLeg.AFCI);

        public long? BallastInterfaceID => GetDefaultID(switchLeg.BallastInterface);

        public long? LifeExpectancy => GetDefaultValue((long?)switchLeg.LampSettingsContainer.LampLifeExpectancy);

        public long? EndOfLifeWarningTime => GetDefaultValue(switchLeg.LampSettingsContainer.LampPreWarningTime);

        /// <summary>
        /// Whether high and low end are editable depends only on the load type, looked up in the
        /// model's default values.
        /// </summary>
        public bool IsTuningSettingsSupported => Belridor.Gulliver.InfoObjects.ModelInfo.LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(switchLeg.LoadType);

        public string Xid => switchLeg.Xid;

        protected override void Dispose(bool disposing)
        {
            // isDisposed comes from the base class. The field is cleared only on an explicit
            // dispose, and base.Dispose is reached only while isDisposed is still false.
            if (!isDisposed)
            {
                if (disposing)
                {
                    switchLeg = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
