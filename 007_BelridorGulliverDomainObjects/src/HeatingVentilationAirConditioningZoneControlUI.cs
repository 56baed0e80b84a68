/*
 * Models the heating, ventilation and air-conditioning zone control of a load, holding its
 * temperature units and two LED intensity settings. The values are seeded in the constructor, or
 * read back in InitializeFromDatabase. A Palladiom thermostat parent supplies the project-level
 * units; any other parent takes them from the ZoneControlUIInfo. Edits arrive by property name in
 * SetPropertyInternal, which pre-validates and marks the object dirty only on a real change, and
 * WriteZoneControlUISpecificProperties stores the three values as bytes under the column names the
 * loader reads. For thermostat parents, the switch-leg controller and remote-zone status are
 * resolved through the thermostat's assigned third-party device instead of the base logic.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    ///<summary>
    ///Domain object class that represents the ZoneControlUI object that are associated to the loads.
    ///This is generated during the creation of any loads if it is a zone device.
    ///This object holds all the configurable properties specific to the associated domain object
    ///like ID, types like with OverrideType, it is also configurable.
    ///It acts as an agent between the design studio, database and the device to persist the data.
    ///Any configurable changes to the properties belonging to Device are communicated through this domain object.
    ///</summary>
    public class HeatingVentilationAirConditioningZoneControlUI : ZoneControlUI
    {
        #region Member Variables

        /// <summary>
        /// The constructor, the database load and SetPropertyInternal write these backing fields
        /// directly; the public setters never assign them but pass the property name and value to
        /// SetProperty.
        /// </summary>
        private TemperatureUnitType temperatureUnits;
        private SeeTempModeLedIntensityType seeTempModeLedIntensity;
        private TemperatureLedIntensityType temperatureLedIntensity;
        #endregion

        /// <inheritdoc/>
        public TemperatureUnitType TemperatureUnits
        {
            get { return temperatureUnits; }
            set { SetProperty(nameof(TemperatureUnits), value); }
        }

        /// <inheritdoc/>
        public SeeTempModeLedIntensityType SeeTempModeLedIntensity
        {
            get { return seeTempModeLedIntensity; }
            set { SetProperty(nameof(SeeTempModeLedIntensity), value); }
        }

        /// <inheritdoc/>
        public TemperatureLedIntensityType TemperatureLedIntensity
        {
            get { return temperatureLedIntensity; }
            set { SetProperty(nameof(TemperatureLedIntensity), value); }
        }

        /// <inheritdoc/>
        public override IEnumerable<ConnectionType> ConnectionTypes => new[] { OutputConnection.HVACZone };

        /// <inheritdoc/>
        public override SwitchLegController AssociatedSwitchLegController
        {
            // For a Palladiom thermostat parent the result comes only from the assigned
            // third-party device: its first child controller, or null when there is no device or
            // it has no children. It never falls back to the base lookup in that case. Every other
            // case, including a null parent, uses the base implementation.
            get
            {
                SwitchLegController associatedSwitchLegController = null;

                if (ParentControlStationDevice != null && ParentControlStationDevice.ModelInfo.IsPalladiomThermostat())
                {
                    // Special Handling in case of thermostat. As to find the correct thermostat output for the ZoneControlUI, we need to find the 3rd party device.
                    ThirdPartyDevice thirdPartyDevice = ParentControlStationDevice.GetAssignedThirdPartyDevice(IsConfiguredOnlyForCoolZone);
                    if (thirdPartyDevice != null)
                    {
                        // The null-conditional makes a null child list compare as false, so it is
                        // treated the same as an empty list.
                        if (thirdPartyDevice.ChildSwitchLegControllers?.Count > 0)
                        {
                            // Only one SwitchLegController will exist for third party device.
                            return thirdPartyDevice.ChildSwitchLegControllers[0];
                        }
                    }
                }
                else
                {
                    associatedSwitchLegController = base.AssociatedSwitchLegController;
                }

                return associatedSwitchLegController;
            }
        }

        public override bool IsRemoteZone_Processor
        {
            // Starts from IsRemoteZone and overrides it only when the parent is a Palladiom
            // thermostat and a zone is assigned. The zone then counts as remote exactly when no
            // third-party device is assigned for this cool-only setting. Example: thermostat
            // parent, zone assigned, no third-party device gives true whatever IsRemoteZone says.
            get
            {
                bool isRemoteZone = IsRemoteZone;
                if (ParentControlStationDevice != null && ParentControlStationDevice.ModelInfo.IsPalladiomThermostat())
                {
                    if (AssignedZone != null)
                    {
                        isRemoteZone = ParentControlStationDevice.GetAssignedThirdPartyDevice(IsConfiguredOnlyForCoolZone)
                            == null;
                    }
                }

                return isRemoteZone;
            }
        }

        #region Constructor
        /// <summary>
        /// The constructor that gets called during the creation
        /// of this domain object.
        /// </summary>
        /// <param name="name">Name for this object here</param>
        /// <param name="zoneControlUIInfo">ZoneControlUIInfo associated to this object</param>
        /// <param name="belridorParent">Reference to parent</param>
        private HeatingVentilationAirConditioningZoneControlUI(string name, ZoneControlUIInfo zoneControlUIInfo, DomainDeviceBase belridorParent) : base(name, zoneControlUIInfo, belridorParent, ObjectType.HeatingVentilationAirConditioningZoneControlUI)
        {
            // The type check runs before any of this class's fields are set, so an info object of
            // another zone control UI type never produces an instance of this class.
            if (zoneControlUIInfo.ZoneControlUIType != ZoneControlUIType.HeatingVentilationAirConditioning)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Invalid_ZoneControlUIType);
            }

            // In Hexagon Thermostat feature, HeatingVentilationAirConditioningZoneControlUI is single instance
            // TemperatureUnits property of HeatingVentilationAirConditioningZoneControlUI is configured at project level.
            // Whenever, new HeatingVentilationAirConditioningZoneControlUI is getting created, assign the project level TemperatureUnits value.
            if (belridorParent.IsPalladiomThermostat)
            {
                temperatureUnits = Project.Fetch().TemperatureUnits;
            }
            else
            {
                temperatureUnits = ZoneControlUIInfo.TemperatureUnits;
            }

            // Both LED intensities always come from the info object, for thermostat and
            // non-thermostat parents alike.
            temperatureLedIntensity = ZoneControlUIInfo.TemperatureLedIntensity;
            seeTempModeLedIntensity = ZoneControlUIInfo.SeeTempModeLedIntensity;
        }

        /// <summary>
        /// This is used in the creation of the XYZControlUIBuilder
        /// </summary>
        internal HeatingVentilationAirConditioningZoneControlUI()
        {
            // Only the object type is set here; the three settings keep their zero enum defaults
            // until something assigns them, such as InitializeFromDatabase.
            ObjectType = ObjectType.HeatingVentilationAirConditioningZoneControlUI;
        }
        #endregion

        #region Factory and Initialize methods

        /// <summary>
        /// The only route to the private full constructor, so every object built here passes the
        /// type check and gets its initial settings.
        /// </summary>
        internal static HeatingVentilationAirConditioningZoneControlUI Create(string name, ZoneControlUIInfo zoneControlUIInfo, DomainDeviceBase belridorParent)
        {
            return new HeatingVentilationAirConditioningZoneControlUI(name, zoneControlUIInfo, belridorParent);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The base fields load first. The three settings are then assigned to the fields
            // directly, bypassing SetPropertyInternal, so no pre-validation runs and no change is
            // raised for them.
            base.InitializeFromDatabase(reader);
            SuppressEvent = true;
            // Column names and byte casts mirror WriteZoneControlUISpecificProperties, so the enum
            // values must fit in a byte for the round trip to hold.
            temperatureUnits = (TemperatureUnitType)reader.GetByte("TemperatureUnitType");
            seeTempModeLedIntensity = (SeeTempModeLedIntensityType)reader.GetByte("SeeTempModeLedIntensityType");
            temperatureLedIntensity = (TemperatureLedIntensityType)reader.GetByte("TemperatureLedIntensityType");

            // MarkOld runs only after all values are in place, so the freshly loaded state becomes
            // the baseline, and SuppressEvent is cleared only after that.
            MarkOld();
            SuppressEvent = false;
        }
        #endregion

        #region Object-Specific Methods
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs for every property name, including those the base class handles,
            // and always before any field changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                // These labels are literal strings equal to the nameof values the setters pass to
                // SetProperty, so renaming a property needs its label changed too.
                case "TemperatureUnits":
                    // The value from before the call is returned whether or not it changes, so the
                    // caller always gets something to restore. An equal value raises no change and
                    // does not mark the object dirty.
                    object originalValue = TemperatureUnits;
                    if (temperatureUnits != (TemperatureUnitType)propertyValue)
                    {
                        temperatureUnits = (TemperatureUnitType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("TemperatureUnits");
                    }

                    return originalValue;
                case "SeeTempModeLedIntensity":
                    originalValue = SeeTempModeLedIntensity;
                    if (seeTempModeLedIntensity != (SeeTempModeLedIntensityType)propertyValue)
                    {
                        seeTempModeLedIntensity = (SeeTempModeLedIntensityType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("SeeTempModeLedIntensity");
                    }

                    return originalValue;
                case "TemperatureLedIntensity":
                    originalValue = TemperatureLedIntensity;
                    if (temperatureLedIntensity != (TemperatureLedIntensityType)propertyValue)
                    {
                        temperatureLedIntensity = (TemperatureLedIntensityType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("TemperatureLedIntensity");
                    }

                    return originalValue;
                default:
                    // Unrecognised names go to the base class with the value untouched.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        protected override void WriteZoneControlUISpecificProperties(IWriter writer)
        {
            // Each enum is stored as its byte value under the column names InitializeFromDatabase
            // reads back.
            writer.Write("TemperatureUnitType", (byte)TemperatureUnits);
            writer.Write("SeeTempModeLedIntensityType", (byte)SeeTempModeLedIntensity);
            writer.Write("TemperatureLedIntensityType", (byte)TemperatureLedIntensity);
            // Write default values for properties not shared by XYZ Sliders
            SliderZoneControlUI.WriteNullProperties(writer);
        }

        /// <summary>
        /// Writes null values for the HeatingVentilationAirConditioningZoneControlUI specific properties to the db
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            // Writes a nullable-byte null under each of the three column names the instance writer
            // fills, leaving those columns empty in a row that holds no HVAC settings.
            writer.Write("TemperatureUnitType", (byte?)null);
            writer.Write("SeeTempModeLedIntensityType", (byte?)null);
            writer.Write("TemperatureLedIntensityType", (byte?)null);
        }
        #endregion

        /// <summary>
        /// The function returns following objects,
        /// Third party device in case of Heating type and control type is default,
        /// Enclosure Device in other scenarios.
        /// </summary>
        /// <returns></returns>
        private EnclosureDevice GetThirdPartyOrEnclosureDeviceBasedOnControlType()
        {
            EnclosureDevice enclosureDevice = null;
            // ParentControlStationDevice is dereferenced without a check, so a non-null parent is
            // required. The Default control type returns the third-party device for this cool-only
            // setting, which is assignable to EnclosureDevice. Any other type returns the assigned
            // enclosure device.
            if (ParentControlStationDevice.SelectedControlType == PalladiomThermostatControlType.Default)
            {
                enclosureDevice = ParentControlStationDevice.GetAssignedThirdPartyDevice(IsConfiguredOnlyForCoolZone);
            }
            else
            {
                enclosureDevice = ParentControlStationDevice.GetAssignedEnclosureDevice();
            }

            return enclosureDevice;
        }

        /// <summary>
        /// The function returns true in following scenario:
        /// 1. Associate control station is not null
        /// 2. Control type is not equal to RemoteZone
        /// Else returns False
        /// </summary>
        /// <returns></returns>
        private bool IsEligibleForCustomSwitchLegController()
        {
            if (ParentControlStationDevice != null)
            {
                return ParentControlStationDevice.SelectedControlType != PalladiomThermostatControlType.RemoteZone;
            }

            return false;
        }
    }
}
