/*
 * Models an HVAC zone controlled through a third-party HVAC controller and identified by a
 * UniqueID string. Its capabilities (single setpoint, drift) and the ID sent to processors come
 * from the ThirdPartyDevice that owns the controller assigned to the zone's first switch leg; with
 * no such device the zone falls back to defaults and the raw ID. The static constructor registers
 * name, number, ID and assignment rules plus 0–65000 limits on nine power properties. Persistence
 * writes both the raw ID and its converted processor form, and UniqueID changes go through
 * prevalidation and dirty tracking like other properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	public class PhantomHVACZone : HVACZone
	{
        public const UInt32 MaxHvacZoneCount = 1;

        #region Construction and Initialization

	    /// <summary>
	    /// Runs once per type, so these rules apply to every zone of this class and to the
	    /// AssignItemCommand and AssignToLinkCommand validations that involve it.
	    /// </summary>
	    static PhantomHVACZone()
	    {
            HVACZoneUniqueName.Create(typeof(PhantomHVACZone), "Name", I18NStrings.LightingZone_Name_Duplicate_Invalid_Reason_Message);
            HVACZoneUniqueZoneNumber.Create(typeof(PhantomHVACZone), "ZoneNumber", I18NStrings.LightingZone_ZoneNumber_Duplicate_Invalid_Reason_Message);
            ZoneNumberRangeChecking.Create(typeof(PhantomHVACZone), "ZoneNumber", I18NStrings.LightingZone_ZoneNumber_Range_Invalid_Reason_Message);
            MultipleSwitchlegCannotBeAssignedToZone.Create(typeof(PhantomHVACZone), typeof(Commands.AssignItemCommand), I18NStrings.HVACZone_MultipleSwitchleg_Assignment_NotAllowed_Invalid_Invalid_Message);
            UniquePhantomHVACZoneUniqueIDPerCoolMaster.Create(typeof(PhantomHVACZone), "UniqueID", I18NStrings.HVACZone_UniqueID_Invalid_Invalid_Reason_Message);
            LoadAssignedToCompatibleLinkRule.Create(typeof(Commands.AssignToLinkCommand), typeof(PhantomHVACZone), I18NStrings.LightingZone_Invalid_Assignment_Invalid_Message);
            MultiSWLCannotBeAssignedtoZoneWithSWLC.Create(typeof(PhantomHVACZone), typeof(Commands.AssignItemCommand), I18NStrings.HVACZone_MultiSWLC_Assignment_NotAllowed_Invalid_Message);
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(PhantomHVACZone), typeof(Commands.AssignItemCommand), I18NStrings.LightingZone_Invalid_Assignment_Invalid_Message);
            HVACControllerAssignmentOverThermostatRule.Create(typeof(Commands.AssignItemCommand), typeof(PhantomHVACZone), I18NStrings.HVACZone_Override_Programming_Switchleg_Zone_Button_Group_Invalid_Invalid_Reason_Message);
            RangeValidationRules<uint>.Create(typeof(PhantomHVACZone), "Heat1Power", 0u, 65000u);
            RangeValidationRules<uint>.Create(typeof(PhantomHVACZone), "Heat2Power", 0u, 65000u);
            RangeValidationRules<uint>.Create(typeof(PhantomHVACZone), "Heat3Power", 0u, 65000u);
            RangeValidationRules<uint>.Create(typeof(PhantomHVACZone), "EmergencyHeatPower", 0u, 65000u);
            RangeValidationRules<uint>.Create(typeof(PhantomHVACZone), "Cool1Power", 0u, 65000u);
            RangeValidationRules<uint>.Create(typeof(PhantomHVACZone), "Cool2Power", 0u, 65000u);
            RangeValidationRules<uint>.Create(typeof(PhantomHVACZone), "FanHighPower", 0u, 65000u);
            RangeValidationRules<uint>.Create(typeof(PhantomHVACZone), "FanMediumPower", 0u, 65000u);
            RangeValidationRules<uint>.Create(typeof(PhantomHVACZone), "FanLowPower", 0u, 65000u);
	    }

        string uniqueID = String.Empty;

	    protected PhantomHVACZone(ObjectType objectType, string name, Area parentArea, uint zoneNumber)
			: base(objectType, name, parentArea, zoneNumber)
		{
		}

	    internal PhantomHVACZone(ObjectType objectType)
		{
			this.ObjectType = objectType;
		}
        #endregion

        #region Thermostat Button Group

        /// <summary>
        /// Builds a new list on each read, containing only the BACnet device instance type.
        /// </summary>
        public override ReadOnlyCollection<ObjectType> RelatedBACNetAssignableObjects
        {
            get
            {
                return
                    new List<ObjectType>()
                        {
                            BACnetDeviceInstance.TypeID
                        }.AsReadOnly();
            }
        }

        #endregion

        #region Min/Max setpoints

        /// <summary>
        /// True when no controlling device is found; otherwise true only when the device has
        /// third-party HVAC properties whose setpoint type is single setpoint.
        /// </summary>
        public override bool DoesSupportSingleSetPoint
        {
            get
            {
                return (ControllingDevice == null) ||
                    ((ControllingDevice.ThirdPartyHVACProperties != null) &&
                    (ControllingDevice.ThirdPartyHVACProperties.SetpointType == SetpointTypes.Single));
            }
        }

        #endregion

        #region Controller Profile

        /// <summary>
        /// Only the first assigned switch leg is consulted; null when there are no legs, the leg
        /// has no assigned controller, or the controller's parent is not a ThirdPartyDevice.
        /// </summary>
        internal ThirdPartyDevice ControllingDevice
        {
            get
            {
                ThirdPartyDevice controllingDevice = null;

                if ((GetAssignedSwitchLegs().Any()) && (GetAssignedSwitchLegs().First().ZonableControllerAssignedTo != null))
                {
                    controllingDevice = GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as ThirdPartyDevice;
                }

                return controllingDevice;
            }
        }

        #endregion

        #region Drift Programming

        /// <summary>
        /// Defaults to true and is overridden only when a ThirdPartyDevice controller is found on
        /// the first switch leg.
        /// </summary>
        public override bool DoesSupportDrift
        {
            get
            {
                bool supports = true;

                if (GetAssignedSwitchLegs().Any())
                {
                    if (GetAssignedSwitchLegs().First().ZonableControllerAssignedTo != null)
                    {
                        var controllingDevice = GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as ThirdPartyDevice;

                        if (controllingDevice != null)
                        {
                            supports = controllingDevice.DoesSupportDrift;
                        }
                    }
                }
                return supports;
            }
        }

        #endregion

        #region Unique ID 

        public string UniqueID
        {
            get
            {
                return uniqueID;
            }
            set
            {
                // Goes through SetProperty rather than assigning the field directly.
                SetProperty("UniqueID", value);
            }
        }

        #endregion

        internal static PhantomHVACZone Create(ObjectType objectType, string name,
            Area parent, uint zoneNumber)
        {
            return new PhantomHVACZone(objectType, name, parent, zoneNumber);
        }
        
        #region Create/Write From Reader

        /// <summary>
        /// The base fields load first; events are switched off while UniqueID is read, and MarkOld
        /// keeps the load from marking the zone dirty.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            SuppressEvent = true;
            uniqueID = reader.GetNotNullString("UniqueID");
            MarkOld();
            SuppressEvent = false;
        }

        /// <summary>
        /// Both forms are stored: the raw UniqueID and the converted value from
        /// CalculateUniqueIDToTransferToProcessor under UniqueID_PROCESSOR.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
            writer.Write("UniqueID", UniqueID);
            writer.Write("UniqueID_PROCESSOR", CalculateUniqueIDToTransferToProcessor());
        }

        /// <summary>
        /// Returns the raw UniqueID unless a ThirdPartyDevice controller is found on the first
        /// switch leg. For Daikin, only the first four characters are used; if they parse to 1000
        /// or more they become hex padded to four digits with the two bytes swapped: "1234" gives
        /// 4D2, then 04D2, then "D204"; "1000" gives 3E8, then 03E8, then "E803". For Gree and
        /// Mitshubi the whole ID is parsed and written as at least two hex digits: "12" gives "0C",
        /// "300" gives "12C". Unparsable IDs, and Daikin values below 1000, are returned unchanged.
        /// </summary>
        internal string CalculateUniqueIDToTransferToProcessor()
        {
            string uniqueIDToTransferToProcessor = uniqueID;
            if (GetAssignedSwitchLegs().Any())
            {
                var switchLeg = GetAssignedSwitchLegs().First();
                if (switchLeg.ZonableControllerAssignedTo != null)
                {
                    var controllingDevice = switchLeg.ZonableControllerAssignedTo.BelridorParent as ThirdPartyDevice;
                    if (controllingDevice != null)
                    {
                        if (controllingDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Daikin && uniqueID.Length >= 4)
                        {
                            string firstFourDigits = uniqueID.Substring(0, 4);
                            int intValue;
                            if (int.TryParse(firstFourDigits, out intValue) && intValue >= 1000)
                            {
                                firstFourDigits = intValue.ToString("X");
                                if (firstFourDigits.Length == 3)
                                {
                                    firstFourDigits = "0" + firstFourDigits;
                                }
                                uniqueIDToTransferToProcessor = firstFourDigits.Substring(2, 2) + firstFourDigits.Substring(0, 2);
                            }
                        }
                        else if (controllingDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Gree ||
                                 controllingDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Mitshubi)
                        {
                            int intValue;
                            if (int.TryParse(uniqueID, out intValue))
                            {
                                uniqueIDToTransferToProcessor = intValue.ToString("X2");
                            }
                        }
                    }
                }
            }
            return uniqueIDToTransferToProcessor;
        }

        /// <summary>
        /// For RadioRa products the zone maps only its own Id for transfer instead of using the
        /// base compilation.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

        /// <summary>
        /// Writes the default empty UniqueID for rows that carry no zone of this type.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("UniqueID", String.Empty);
        }

        #endregion

        /// <summary>
        /// The controller assigned to the first switch leg is deleted before the zone's own
        /// deletion runs.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (GetAssignedSwitchLegs().Any() && GetAssignedSwitchLegs().First().ZonableControllerAssignedTo != null)
            {
                GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.Delete();
            }            
            base.DeleteInternal();
        }
        #region IPropertyReader Members

        /// <summary>
        /// Prevalidation runs before any change; the old value is returned, and change and dirty
        /// notification is raised only when the ID really differs.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "UniqueID":
                    oldValue = UniqueID;
                    string value = (string)propertyValue;
                    if (uniqueID != value)
                    {
                        uniqueID = value;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        #endregion

        #region Clone and CopyTo

        /// <summary>
        /// The field is copied directly, so the target gets no change notification or dirty mark
        /// for UniqueID.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            base.CopySingleChildPropertyInternal(target);
            ((PhantomHVACZone)target).uniqueID = uniqueID;
        }
        #endregion

        #region Clone ( Only used in Color Tunable Controller clone command )
        /// <summary>
        /// Compares the state of this instance to the given clone and returns whether or not 
        /// the state of this instance is substantially identical to the given clone.
        /// </summary>
        /// <param name="cloneDomainObject">The candidate clone of this instance.</param>
        /// <returns>True if the given clone has identical state to this instance, false otherwise.</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // The cast throws InvalidCastException when the candidate is not a PhantomHVACZone.
            var phantomHVACZone = (PhantomHVACZone)cloneDomainObject;
            return base.IsCloneOfInternal(cloneDomainObject) && (UniqueID == phantomHVACZone.UniqueID);
        }

        #endregion

        /// <summary>
        /// Sets the Heat3, Cool2 and fan-speed drift parameters to 0 on every associated preset
        /// assignment.
        /// </summary>
        internal void RemoveDriftProgramming()
        {
            foreach (PresetAssignment presetAssignment in GetAllAssociatedPresetAssignments())
            {
                presetAssignment.UpdateParameter(AssignmentCommandParameterType.Heat3Drift, 0);
                presetAssignment.UpdateParameter(AssignmentCommandParameterType.Cool2Drift, 0);
                presetAssignment.UpdateParameter(AssignmentCommandParameterType.FanSpeedDrift, 0);
            }
        }

        /// <summary>
        /// A non-null ControllingDevice guarantees a first switch leg; the bitwise AND keeps only
        /// the operating modes and fan speeds the device also allows. The first switch leg needs at
        /// least one child fixture assignment, because index 0 is read.
        /// </summary>
        internal void RemoveInvalidOperatingModeAndFanSpeed()
        {
            if (ControllingDevice != null)
            {
                var fixture = GetAssignedSwitchLegs().First().ChildFixtureAssignments[0].AssignedFixture;
                fixture.AvailableOperatingModes = fixture.AvailableOperatingModes & ControllingDevice.ValidHVACOperatingModes;
                fixture.AvailableFanSpeeds = fixture.AvailableFanSpeeds & ControllingDevice.ValidFanSpeeds;
            }
        }

        internal override bool ShouldMoveAssociatedDevice()
        {
            // "== true" turns a parent that is not a ControlStationDevice (null after the cast)
            // into false.
            return IsSingleZonePerAreaAllowed() && GetAssignedZoneControlUIs().Any(control => (control.BelridorParent as ControlStationDevice)?.IsMasterPalladiomThermostat == true);
        }
    }
}
