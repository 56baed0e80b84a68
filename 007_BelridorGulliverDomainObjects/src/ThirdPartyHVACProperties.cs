/*
 * Stores the per-device settings of a third-party HVAC controller (model number, setpoint type and
 * zone configuration) as a child of a ThirdPartyDevice, with Name holding the manufacturer key.
 * Capability queries such as valid setpoint types, fan speeds, operating modes, drift and
 * half-degree support all look the current model number up in the shared
 * ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings table. Property writes
 * go through SetProperty into SetPropertyInternal, where each change updates the parent device,
 * its switch leg controllers and their HVAC zones so they stay consistent with the new setting.
 * Loading runs FetchInternal or LoadAllObjectsFromDB into InitializeFromDatabase, which fills
 * fields directly and registers the object in the shared cache. WriteProperties and the clone
 * methods carry the same four settings back out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class representing Third Party HVAC Controller.
    /// </summary>
    public class ThirdPartyHVACProperties : ProjectDomainObjectBase
    {
        /// <summary>
        /// Model numbers that always count as supporting a unique ID; IsUniqueIDSupported checks
        /// membership with exact, case-sensitive string equality, so a model string that differs by
        /// even one character is not matched.
        /// </summary>
        private List<string> modelsSupportingUniqueID = new List<string>
        { "CoolMasterNET (0.5°C/1°F Precision)","CoolMasterNET (1°C/1°F  Precision)",
            "CoolMaster","Slimline-N","Slimline HW-N","Touch-N","Touch HW-N","Webserver Hub", "0.5°C/1°F"
        };

        #region Private Attributes
        /// <summary>
        /// Stores the model number for the HVAC device.
        /// </summary>
        private string modelNumber;
        /// <summary>
        /// Stores the value of the inter message delay for devices manufactured by HeatMiser, Siemens and Resideo.
        /// </summary>
        private const uint INTERMESSAGEDELAYFORHEATMISERANDSIEMENSMODEL = 512;
        /// <summary>
        /// Stores the value of the inter message delay for devices of all other manufacturers.
        /// </summary>
        private const uint INTERMESSAGEDELAYFORNONHEATMISERANDSIEMENSMODEL = 2048;

        /// <summary>
        /// Stores the setpoint type.
        /// </summary>
        private SetpointTypes setpointType;

        /// <summary>
        /// Stores the zone type supported by the HVAC Device.
        /// </summary>
        private ZoneConfigurationTypes zoneConfigurationType;
        #endregion Private Attributes

        #region Constructor

        /// <summary>
        /// Bare instance used only by FetchInternal, which fills it from the database afterwards;
        /// no parent or model is set here.
        /// </summary>
        private ThirdPartyHVACProperties()
        {
            ObjectType = ObjectType.ThirdPartyHVACProperties;
        }

        /// <summary>
        /// Used by Create for a new object; the base constructor sets the parent, which must be a
        /// ThirdPartyDevice because the following steps dereference ThirdPartyDevice.
        /// </summary>
        private ThirdPartyHVACProperties(string name, string modelNumber, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.ThirdPartyHVACProperties, name, belridorParent)
        {
            // Assigned to the field directly, not through ModelNumber, so none of the model-change
            // handling in SetPropertyInternal runs during construction.
            this.modelNumber = modelNumber;

            // Name is the manufacturer key, so the parent device's manufacturer type is derived
            // from it before any capability lookup depends on it.
            ThirdPartyDevice.SetManufacturerType(Name);
            // Must run after the model number is set, because the non-residential default is taken
            // from the model's valid setpoint types; it goes through the SetpointType setter, so
            // zone adjustments for the new setpoint also run.
            SetDefaultSetpointType();
        }

        /// <summary>
        /// Return the belridorParent as ThirdPartyDevice
        /// </summary>
        public ThirdPartyDevice ThirdPartyDevice
        {
            get
            {
                // Yields null for any other parent type; most members below dereference the result
                // without a check, so they need a ThirdPartyDevice parent.
                if (this.BelridorParent is ThirdPartyDevice)
                {
                    return this.BelridorParent as ThirdPartyDevice;
                }

                return null;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the model number. 
        /// </summary>
        /// <value>Model Number of the Device</value>
        public string ModelNumber
        {
            get
            {
                return modelNumber;
            }
            set
            {
                // Routed through SetProperty so that business-rule prevalidation and the
                // model-change handling in SetPropertyInternal run.
                this.SetProperty("ModelNumber", value);
            }
        }

        /// <summary>
        /// Gets and sets the type of the HVAC device.
        /// </summary>
        public SetpointTypes SetpointType
        {
            get
            {
                return setpointType;
            }
            set
            {
                // Changes run through SetPropertyInternal, which only acts when the value differs
                // and then readjusts every assigned HVAC zone.
                this.SetProperty("SetpointType", value);
            }
        }

        /// <summary>
        /// Gets the Valid Setpoints available for the device as list.
        /// </summary>
        public List<SetpointTypes> ValidSetPointTypes
        {
            get
            {
                // Stays empty when the model number is not found in the manufacturer settings
                // table.
                List<SetpointTypes> validSetPointTypes = new List<SetpointTypes>();

                // Searches the models of all manufacturers, so the first entry with an equal model
                // number wins even if several manufacturers list it.
                ThirdPartyHVACModelProperties thirdPartyHVACDeviceModel = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings
                                                                                .SelectMany(x => x.Value.SupportedModels)
                                                                                .FirstOrDefault(item => item.ModelNumber.Equals(this.modelNumber));
                // Only when the found entry really carries this model number are its flags used;
                // otherwise the empty list is returned.
                if (thirdPartyHVACDeviceModel.ModelNumber == this.modelNumber)
                {
                    // Walks every SetpointTypes value in ascending numeric order and keeps those
                    // whose flag is set in the model's combined ValidSetPointTypes; None is
                    // dropped because a zero flag passes HasFlag for any value. For example, a
                    // model whose flags combine two setpoint types yields exactly those two,
                    // lowest value first, which is the one SetDefaultSetpointType picks.
                    validSetPointTypes = ((SetpointTypes[])Enum.GetValues(typeof(SetpointTypes))).Cast<SetpointTypes>().Where(m => thirdPartyHVACDeviceModel.DeviceInfo.ValidSetPointTypes.HasFlag(m)).Cast<SetpointTypes>().Where(e => e != SetpointTypes.Unknown).ToList();

                }

                return validSetPointTypes;
            }
        }

        /// <summary>
        /// Check if the current device is supporting half degree celsius
        /// </summary>
        public bool DoesSupportHalfDegreeCelsius
        {
            get
            {
                // Depends on the project's temperature units as well as the model, so the result
                // can change when the units change even if the model does not.
                return ThirdPartyHVACProperties.DoesModelSupportHalfDegreeCelsius(this.ModelNumber);
            }
        }

        /// <summary>
        /// Unlike the other lookups, this one defaults to true, so a model missing from the table
        /// is treated as supporting drift.
        /// </summary>
        public bool DoesSupportDrift
        {
            get
            {
                bool doesSupportDrift = true;
                ThirdPartyHVACModelProperties thirdPartyHVACDeviceModel = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings
                                                                            .SelectMany(x => x.Value.SupportedModels)
                                                                            .FirstOrDefault(item => item.ModelNumber.Equals(this.modelNumber));
                // The model's own DoesSupportDrift flag replaces the default only when the lookup
                // matched this exact model number.
                if (thirdPartyHVACDeviceModel.ModelNumber == this.modelNumber)
                {
                    doesSupportDrift = thirdPartyHVACDeviceModel.DeviceInfo.DoesSupportDrift;
                }

                return doesSupportDrift;
            }
        }

        /// <summary>
        /// Combined flags of the operating modes the current model allows, or None when the model
        /// is not in the settings table.
        /// </summary>
        internal OperatingModes ValidHVACOperatingModes
        {
            get
            {
                OperatingModes validOperatingModes = OperatingModes.Unknown;

                ThirdPartyHVACModelProperties thirdPartyHVACDeviceModel = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings
                                                                            .SelectMany(x => x.Value.SupportedModels)
                                                                            .FirstOrDefault(item => item.ModelNumber.Equals(this.modelNumber));
                // The model's ValidOperatingModes replace None only on an exact model number
                // match.
                if (thirdPartyHVACDeviceModel.ModelNumber == this.modelNumber)
                {
                    validOperatingModes = thirdPartyHVACDeviceModel.DeviceInfo.ValidOperatingModes;
                }

                return validOperatingModes;
            }
        }

        /// <summary>
        /// Is the passed device Aidoo Pro with LEAP Model ?
        /// </summary>
        /// <param name="manufacturerName">the manufacturer name of the HVAC Device</param>
        /// <param name="modelNumber">The model number of the HVAC device</param>
        /// <returns>true if the device is Aidoo Pro with LEAP model</returns>
        /// <remarks>This is a public static method so that it can be used by AssignDropToSolutionCommand class.</remarks>
        public static bool IsAidooProLeapModelDevice(string manufacturerName, string modelNumber, CommunicationMode communictionMode)
        {
            // The one hard-coded model string counts as this model regardless of manufacturer or
            // communication mode.
            if (modelNumber.Equals("Aidoo Pro (LEAP)"))
            {
                return true;
            }
            else
            {
                // First throws InvalidOperationException when no manufacturer entry has this key,
                // so callers must pass a name that exists in the settings table.
                var currentDeviceManufacturer = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.First(manufacturer => manufacturer.Key == manufacturerName);
                // Any other model counts only when the manufacturer's type is the one tested here
                // and the device communicates over RS485; the model number itself is not checked
                // in this branch.
                return currentDeviceManufacturer.Value.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Kaden && communictionMode == CommunicationMode.RS485;
            }
        }

        /// <summary>
        /// Is the current Device an Aidoo Pro With LEAP model device
        /// </summary>
        public bool IsAidooProLeapModel
        {
            get
            {
                // Passes Name as the manufacturer name and needs a ThirdPartyDevice parent for its
                // communication mode.
                return ThirdPartyHVACProperties.IsAidooProLeapModelDevice(Name, ModelNumber, ThirdPartyDevice.CommunicationMode);
            }
        }


        /// <summary>
        /// Gets the Model properties for current model
        /// </summary>
        public ThirdPartyHVACModelProperties ThirdPartyHVACModelProperties
        {
            get
            {
                // Returns the raw lookup result without the model number check the other
                // capability properties make, so callers receive whatever FirstOrDefault produced
                // when no model matches.
                ThirdPartyHVACModelProperties thirdPartyHVACDeviceModel = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings
                                                                            .SelectMany(x => x.Value.SupportedModels)
                                                                            .FirstOrDefault(item => item.ModelNumber.Equals(this.modelNumber));
                return thirdPartyHVACDeviceModel;
            }
        }

        /// <summary>
        /// Gets the Valid Fan Speeds for the Device Model
        /// </summary>
        internal FanSpeeds ValidFanSpeeds
        {
            get
            {
                // Stays None when the model is not listed.
                FanSpeeds validFanSpeeds = FanSpeeds.Unknown;

                ThirdPartyHVACModelProperties thirdPartyHVACDeviceModel = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings
                                                                            .SelectMany(x => x.Value.SupportedModels)
                                                                            .FirstOrDefault(item => item.ModelNumber.Equals(this.modelNumber));
                // Fan speeds come from the model only when the lookup matched this exact model
                // number.
                if (thirdPartyHVACDeviceModel.ModelNumber == this.modelNumber)
                {
                    validFanSpeeds = thirdPartyHVACDeviceModel.DeviceInfo.ValidFanSpeeds;
                }

                return validFanSpeeds;
            }
        }

        /// <summary>
        /// Gets and sets the Zone type for the HVAC device.
        /// </summary>
        public ZoneConfigurationTypes ZoneConfigurationType
        {
            get
            {
                return zoneConfigurationType;
            }
            set
            {
                // Changes run through SetPropertyInternal, which may also force the setpoint type
                // and unassign zones for residential devices.
                this.SetProperty("ZoneConfigurationType", value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [the device does support Unique ID].
        /// </summary>
        /// <value>
        /// <c>true</c> if [does support unique ID]; otherwise, <c>false</c>.
        /// </value>
        public bool DoesSupportUniqueID
        {
            get
            {
                // True when the model is in the fixed list above, or when the parent device
                // reports this object as a LEAP-supported model.
                return this.IsUniqueIDSupported(this.ModelNumber);
            }
        }
        #endregion

        #region Fetch

        /// <summary>
        /// Fetch ThirdPartyHVACProperties object from Database.
        /// </summary>
        /// <param name="id">id of the ThirdPartyHVACProperties object.</param>
        /// <param name="reader">The reader.</param>
        /// <returns>ThirdPartyHVACProperties object.</returns>
        private static ThirdPartyHVACProperties FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Objects marked for deletion are never returned or reloaded, even if still cached.
            if (DeleteManager.IsContained(ObjectType.ThirdPartyHVACProperties, id))
            {
                return null;
            }

            // A cached instance is returned as is and the reader row, if any, is ignored, so each
            // id maps to one shared object.
            ThirdPartyHVACProperties thirdPartyHVACPropertiesOut = Cache.GetCache().Get(ObjectType.ThirdPartyHVACProperties, id) as ThirdPartyHVACProperties;

            if (thirdPartyHVACPropertiesOut == null)
            {
                // Not cached here; InitializeFromDatabase adds it to the cache only after a row
                // was actually read.
                thirdPartyHVACPropertiesOut = new ThirdPartyHVACProperties();

                // Without a reader the object runs its own query; with one, it takes the reader's
                // current row.
                if (reader == null)
                {
                    thirdPartyHVACPropertiesOut.DBFetch(id);
                }
                else
                {
                    thirdPartyHVACPropertiesOut.InitializeFromDatabase(reader);
                }
            }

            // If DBFetch found no row, the object passed here was never initialized.
            return DomainObjectBase.ValidateAndReturn(thirdPartyHVACPropertiesOut);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Factory for a new, not yet stored instance; the constructor's parent and manufacturer
        /// steps apply.
        /// </summary>
        internal static ThirdPartyHVACProperties Create(string name, string modelNumber, ProjectDomainObjectBase belridorParent)
        {
            return new ThirdPartyHVACProperties(name, modelNumber, belridorParent);
        }

        /// <summary>
        /// Reads only the id from the current row to decide between the cached instance and a new
        /// one loaded from that same row.
        /// </summary>
        internal static ThirdPartyHVACProperties CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint id = GetThirdPartyHVACPropertiesIdFromReader(reader);
            return FetchInternal(id, reader);
        }

        /// <summary>
        /// Loads by id through its own database query when the object is not already cached or
        /// deleted.
        /// </summary>
        public static ThirdPartyHVACProperties Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Gets the ThirdPartyHVACProperties Id From Reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        public static uint GetThirdPartyHVACPropertiesIdFromReader(IBelridorDataReader reader)
        {
            // The id column must hold a value, because Value is read without a null check.
            return reader.GetUInt32("ThirdPartyHVACPropertiesId").Value;
        }

        /// <summary>
        /// Sets the default setpoint type.
        /// </summary>
        private void SetDefaultSetpointType()
        {
            // Residential devices always start with ApparentAndSchedule, whatever the model lists
            // as valid.
            if (this.ThirdPartyDevice.IsResidentialHVAC)
            {
                this.SetpointType = SetpointTypes.ApparentAndSchedule;
            }
            else
            {
                // Other devices take the lowest valid setpoint type of the model; when the model
                // lists none, FirstOrDefault gives the enum's default value.
                this.SetpointType = this.ValidSetPointTypes.FirstOrDefault();
            }
        }

        /// <summary>
        ///Method to reset setpoint type on model change
        /// </summary>
        private void ResetSetpointTypeOnModelChange()
        {
            // ValidSetPointTypes is computed from the model number and has no setter, so bindings
            // are told explicitly that it may now differ.
            this.OnPropertyChanged("ValidSetPointTypes");
            // A setpoint type the new model still allows is kept; only an invalid one falls back
            // to the default.
            if (!this.ValidSetPointTypes.Contains(this.SetpointType))
            {
                this.SetDefaultSetpointType();
            }
        }

        /// <summary>
        /// Sets the Inter Message delay when a different manufacturer or model is selected.
        /// </summary>
        private void UpdateInterMessageDelayWhenManufacturerChanges()
        {
            // Three manufacturer types use the shorter delay of 512, every other manufacturer uses
            // 2048.
            if (this.ThirdPartyDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.HeatMiser || this.ThirdPartyDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Siemens || this.ThirdPartyDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Resideo)
            {
                this.ThirdPartyDevice.InterMessageDelay = INTERMESSAGEDELAYFORHEATMISERANDSIEMENSMODEL;
            }
            else
            {
                // For example, a device whose manufacturer type is not one of the three above gets
                // an inter-message delay of 2048.
                this.ThirdPartyDevice.InterMessageDelay = INTERMESSAGEDELAYFORNONHEATMISERANDSIEMENSMODEL;
            }
        }

        /// <summary>
        /// Unassigns the auto assigned device from palladiom thermostat.
        /// </summary>
        private void UnassignAutoAssignedDeviceFromPalladiomThermostat()
        {
            // Casts the parent directly, so a parent that is not a ThirdPartyDevice throws
            // InvalidCastException here.
            ThirdPartyDevice thirdPartyDevice = (ThirdPartyDevice)this.BelridorParent;

            // Only undone when the product type supports automatic assignment and the device is
            // currently assigned on the thermostat; otherwise nothing changes.
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported() && thirdPartyDevice.IsAssignedOnPalladiomThermostat())
            {
                thirdPartyDevice.LinkToCommunicationsMasterDevice.UnassignLinkNode(thirdPartyDevice.LinkNodeToCommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// Unassigns the Zone From the Thermostat
        /// </summary>
        private void UnassignZoneFromThermostat()
        {
            // Only the zone of the first switch leg controller is considered, and the indexer
            // requires at least one controller to exist.
            HVACZone zone = this.ThirdPartyDevice.ObservableSwitchLegControllers[0].AssociatedZone as HVACZone;

            if (zone != null)
            {
                // Iterates over a copy of the assigned zone control UIs, so changes to the
                // observable collection made while unassigning cannot disturb the loop.
                zone.ObservableAssignedZoneControlUIs.ToList().ForEach(zoneControlUI =>
                {
                    zoneControlUI.UnassignZone();
                });
            }
        }

        /// <summary>
        /// Unassign Device from Palladiom Thermostat.
        /// </summary>
        private void UnassignDeviceFromPalladiomThermostat()
        {
            // Unlike the auto-assignment variant, this does not depend on the product type; any
            // assignment on the thermostat is removed.
            if (this.ThirdPartyDevice.IsAssignedOnPalladiomThermostat())
            {
                this.ThirdPartyDevice.LinkToCommunicationsMasterDevice.UnassignLinkNode(this.ThirdPartyDevice.LinkNodeToCommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// Update HVAC Device Sensor Association As Per the zone configurations.
        /// </summary>
        private void UpdateSensorConnectionInfoForTemperatureSensorConnection()
        {
            Belridor.Gulliver.InfoObjects.ModelInfo.SensorConnectionDetailInfo sensorConnectionDetailInfoToAssign;
            // The device must have a child sensor connection of temperature type; First throws
            // otherwise.
            SensorConnection temperatureSensorConnection = this.ThirdPartyDevice.ChildSensorConnections.First(sc => sc.SensorConnectionDetailInfo.SensorTypes == SensorTypes.Temperature);
            // A zone with an external sensor switches the temperature connection to the model's
            // first optional sensor entry.
            if (this.ZoneConfigurationType == ZoneConfigurationTypes.ZoneWithSensor)
            {
                // Picks the first optional entry of any sensor type.
                sensorConnectionDetailInfoToAssign = this.ThirdPartyDevice.ModelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList.First(s => s.IsOptional == true);
                temperatureSensorConnection.ChangeSensorConnectionDetailInfo(sensorConnectionDetailInfoToAssign);
            }
            else if (this.ZoneConfigurationType == ZoneConfigurationTypes.ZoneWithBuiltInSensor)
            {
                // A zone with a built-in sensor switches it to the first mandatory temperature
                // entry; every other zone configuration leaves the connection unchanged.
                sensorConnectionDetailInfoToAssign = this.ThirdPartyDevice.ModelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList.First(s => s.SensorTypes == SensorTypes.Temperature && s.IsOptional == false);
                temperatureSensorConnection.ChangeSensorConnectionDetailInfo(sensorConnectionDetailInfoToAssign);
            }
        }

        /// <summary>
        /// Fetches this object's data from the database.
        /// </summary>
        /// <param name="id">The Id to be fetched.</param>
        protected void DBFetch(uint id)
        {
            // Runs the select procedure for one id; the provider is disposed when the block ends.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ThirdPartyHVACProperties"))
            {
                dbProvider.Add("@InpThirdPartyHVACPropertiesID", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // Only the first row is used; when none is returned the object keeps its default
                // values and is not cached.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        #region DomainObjectBase methods
        /// <summary>
        /// Initialize from database.
        /// </summary>
        /// <param name="reader">DB reader object.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are held back while fields are filled, so loading does not count as a user
            // change; it is reset before the object is cached.
            this.SuppressEvent = true;

            // Fields are assigned directly rather than through the property setters, so none of
            // the change handling in SetPropertyInternal runs while loading.
            this.id = GetThirdPartyHVACPropertiesIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.modelNumber = reader.GetNotNullString("ModelNumber");
            // Enum values are stored as bytes and cast back without a range check.
            this.setpointType = (SetpointTypes)reader.GetByte("SetpointType");
            this.zoneConfigurationType = (ZoneConfigurationTypes)reader.GetByte("ZoneConfigurationType");

            byte parentType = reader.GetByte("ParentType");

            // A parent is only attached when the stored parent type is ThirdPartyDevice; otherwise
            // ThirdPartyDevice stays null.
            if (parentType == ((byte)ObjectType.ThirdPartyDevice))
            {
                // The parent is loaded lazily from ParentID through
                // ThirdPartyDevice.FetchThirdPartyDevice.
                this.SetParent(new Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), ThirdPartyDevice.FetchThirdPartyDevice));
                // Accessing the parent here resolves the lazy reference, and the device's
                // manufacturer type is restored from the stored Name.
                this.ThirdPartyDevice.SetManufacturerType(this.Name);
            }

            // Marks the loaded object as matching the database, so it is not written back unless
            // later changed.
            this.MarkOld();

            this.SuppressEvent = false;

            // Caching last ensures only fully initialized objects are found by FetchInternal.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// The derived classes need to override this to delete only their own members.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }
        #endregion DomainObjectBase methods

        #region Clone
        /// <summary>
        /// Clone internal method to clone a ThirdPartyHVACProperties object.
        /// </summary>
        /// <param name="parent">The cloned parent DomainObject.</param>
        /// <returns>The cloned ThirdPartyHVACProperties object.</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Only a ThirdPartyDevice parent can receive a clone; any other parent type throws
            // NotImplementedException.
            ThirdPartyHVACProperties clone = null;

            if (parent.ObjectType == ObjectType.ThirdPartyDevice)
            {
                ThirdPartyDevice thirdPartyDeviceClone = (ThirdPartyDevice)parent;
                // The cloned device creates its own properties object, which is then used as the
                // clone instead of constructing one here.
                thirdPartyDeviceClone.AddThirdPartyHVACDeviceProperties();
                clone = thirdPartyDeviceClone.ThirdPartyHVACProperties;
            }
            else
            {
                throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            // Records the original-to-clone pair in the clipboard cache before copying the
            // settings.
            ClipboardContext.Instance.Cache.Add(this, clone);

            // Copies the settings through the public setters, so the clone's device and zones are
            // adjusted as for a user edit.
            this.CopySingleChildPropertyInternal(clone);
            return clone;
        }

        /// <summary>
        /// Copy a single child property.
        /// </summary>
        /// <param name="target">The Target Object.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            ThirdPartyHVACProperties clone = (ThirdPartyHVACProperties)target;

            // Name is copied first, so the clone's manufacturer type and inter-message delay are
            // set before the model number change looks up capabilities.
            clone.Name = this.Name;
            clone.ModelNumber = this.ModelNumber;
            clone.SetpointType = this.SetpointType;
            clone.ZoneConfigurationType = this.ZoneConfigurationType;
        }

        /// <summary>
        /// Is the cloneDomainObject cloned from this.
        /// </summary>
        /// <param name="cloneDomainObject">The clone domain object whose similarity to the Domain is being checked.</param>
        /// <returns>True if the cloneDomainObject is same as this.</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            ThirdPartyHVACProperties clone = (ThirdPartyHVACProperties)cloneDomainObject;
            // Only Name and ModelNumber are compared; setpoint type and zone configuration are
            // ignored.
            return this.Name == clone.Name && this.ModelNumber == clone.ModelNumber;
        }
        #endregion Clone

        #region SetPropertyInternal
        /// <summary>
        /// Sets the property of this ThirdPartyHVACProperties object.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>The property value.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation of the new value by the business rules runs before any branch changes
            // state.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object value;
            bool doesNotRequireCommSettings;
            bool previousDriftCapability;
            bool previousHalfDegreeCapability;

            switch (propertyName)
            {
                case "Name":
                    {
                        // Read before the name changes, so the reset further down receives the
                        // previous manufacturer's setting.
                        doesNotRequireCommSettings = ThirdPartyDevice.DoesNotRequireServerSettings;
                        // Runs before the new name is stored, so the unassignment is based on the
                        // current assignment.
                        this.UnassignAutoAssignedDeviceFromPalladiomThermostat();
                        value = base.SetPropertyInternal(propertyName, propertyValue);
                        // Called after the base setter has stored the new name, so the
                        // manufacturer type follows the new value.
                        this.ThirdPartyDevice.SetManufacturerType(this.Name);
                        this.UpdateInterMessageDelayWhenManufacturerChanges();
                        this.ThirdPartyDevice.AdjustDeviceSensorAssociation();
                        // Receives the value captured before the change, so the device can compare
                        // the old manufacturer's requirement with the new one.
                        this.ThirdPartyDevice.ResetControllerSettingOnManufacturerChange(doesNotRequireCommSettings);
                        break;
                    }
                case "SetpointType":
                    {
                        // The old value is returned, matching the other branches of this switch.
                        value = this.SetpointType;
                        SetpointTypes newValue = (SetpointTypes)propertyValue;
                        // Setting the same value does nothing: no event, no dirty mark, no zone
                        // adjustment.
                        if (this.setpointType != newValue)
                        {
                            this.setpointType = newValue;
                            this.RaisePropertyChangeAndMarkDirty("SetpointType");
                            // Runs after the field is stored, so each HVAC zone sees the new
                            // setpoint type.
                            this.AdjustPropertiesWithSetpointType();
                        }

                        break;
                    }
                case "ModelNumber":
                    {
                        value = this.ModelNumber;
                        // A null model number is ignored and the old value is returned unchanged.
                        if (propertyValue != null && this.modelNumber != (string)propertyValue)
                        {
                            // Capabilities are captured before the field changes, because these
                            // properties read the current model number.
                            previousHalfDegreeCapability = this.DoesSupportHalfDegreeCelsius;
                            previousDriftCapability = this.DoesSupportDrift;

                            // Stored directly in the field; from here on every capability property
                            // reflects the new model.
                            this.modelNumber = (string)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("ModelNumber");
                            this.RaisePropertyChange("IsAidooProLeapModel");
                            // Keeps the current setpoint type if the new model allows it,
                            // otherwise picks the default.
                            this.ResetSetpointTypeOnModelChange();

                            // Setpoints are rounded to whole degrees only when the old model
                            // allowed half degrees and the new one does not.
                            if (previousHalfDegreeCapability && !this.DoesSupportHalfDegreeCelsius)
                            {
                                this.ThirdPartyDevice.AdjustSetpointsToIntegerValue();
                            }

                            if (previousDriftCapability && !this.DoesSupportDrift)
                            {
                                this.ThirdPartyDevice.RemoveDriftProgramming();
                            }

                            // Receives the old model number while DoesSupportUniqueID already
                            // reflects the new one; for example, changing from a listed model to
                            // an unlisted one makes the two differ and clears the zones' unique
                            // IDs.
                            if (ShouldResetUID(value))
                            {
                                this.ResetUIDForHVACZonesBeingControlled();
                            }

                            // Every switch leg controller whose leg has a zone gets its fixture's
                            // operating modes reset to defaults for the new model.
                            this.ThirdPartyDevice.ObservableSwitchLegControllers.ForEach(sLC => this.UpdateAvailableOperatingModes(sLC));
                        }

                        break;
                    }
                case "ZoneConfigurationType":
                    {
                        value = this.ZoneConfigurationType;
                        ZoneConfigurationTypes newValue = (ZoneConfigurationTypes)propertyValue;
                        // An unchanged value leaves everything as it is and raises no event.
                        if (zoneConfigurationType != newValue)
                        {
                            zoneConfigurationType = newValue;
                            // Changing to None only stores the value and raises the change; no
                            // zones or sensors are touched.
                            if (zoneConfigurationType != ZoneConfigurationTypes.Unknown)
                            {
                                if (this.ThirdPartyDevice.IsResidentialHVAC)
                                {
                                    // Goes through the SetpointType setter, so the zone
                                    // adjustments for the setpoint type also run.
                                    this.SetpointType = SetpointTypes.Requested;
                                    this.UnassignZoneFromThermostat();
                                    this.UnassignDeviceFromPalladiomThermostat();
                                    this.UpdateSensorConnectionInfoForTemperatureSensorConnection();
                                }

                                // Any non-None configuration updates the operating modes of the
                                // zone on the first switch leg controller, residential or not.
                                HVACZone zone = this.ThirdPartyDevice.ObservableSwitchLegControllers[0].AssociatedZone as HVACZone;

                                if (zone != null)
                                {
                                    zone.AdjustOperatingModesForZoneConfiguration();
                                }
                            }

                            // Raised after all dependent adjustments, so listeners see the final
                            // state.
                            this.RaisePropertyChangeAndMarkDirty("ZoneConfigurationType");
                        }

                        break;
                    }

                default:
                    {
                        // Any other property, including unknown names, is handled by the base
                        // class.
                        value = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }

            return value;
        }

        private bool ShouldResetUID(object modelNumber)
        {
            // The argument is the previous model number, so the comparison below is between the
            // old and the new model.
            string newModelNumber = modelNumber as string;
            bool doesNewModelSupportUniqueID = false;

            // True whenever unique ID support differs between old and new model, in either
            // direction.
            if (this.IsUniqueIDSupported(newModelNumber) != this.DoesSupportUniqueID)
            {
                doesNewModelSupportUniqueID = true;
            }

            return doesNewModelSupportUniqueID;
        }

        private void ResetUIDForHVACZonesBeingControlled()
        {
            // Every zone assigned to the device is treated as a PhantomHVACZone, and its UniqueID
            // is cleared to an empty string.
            this.ThirdPartyDevice.GetAssignedZones().ForEach(zone => (zone as PhantomHVACZone).UniqueID = string.Empty);
        }

        /// <summary>
        /// Determines whether the ModelNumber supports Unique ID
        /// </summary>
        /// <param name="modelNumber">The model number.</param>
        /// <returns>
        ///   <c>true</c> if [is unique identifier supported] [the specified model number]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsUniqueIDSupported(string modelNumber)
        {
            // The device's LEAP check takes this object, not the given model number, so that part
            // of the result depends only on the current state.
            return this.modelsSupportingUniqueID.Contains(modelNumber) || ThirdPartyDevice.IsLeapSupportedModel(this);
        }

        /// <summary>
        /// method to adjust propeties when setpoint type changes
        /// </summary>
        private void AdjustPropertiesWithSetpointType()
        {
            // Only controllers with an assigned switch leg are visited, and each leg's zone is
            // treated as an HVACZone.
            foreach (var zone in this.ThirdPartyDevice.ChildSwitchLegControllers.Where(controller => controller.AssignedSwitchLeg != null))
            {
                (zone.AssignedSwitchLeg.AssociatedZone as HVACZone).AdjustPropertiesOnChangeOfSetPointType();
            }
        }

        /// <summary>
        /// Resets the operating modes when the HVAC Model Number changes
        /// </summary>
        /// <param name="switchLegController">The switchlegcontroller associated with leap node</param>
        private void UpdateAvailableOperatingModes(SwitchLegController switchLegController)
        {
            // Resets the first fixture of the leg only when the controller has an assigned leg
            // with a zone.
            if (switchLegController.AssignedSwitchLeg != null && switchLegController.AssignedSwitchLeg.AssociatedZone != null)
                switchLegController.AssignedSwitchLeg.AssignedFixture[0].ResetOperatingModesToDefaultValue();
        }
        #endregion SetPropertyInternal

        #region Write
        /// <summary>
        /// Writes ThirdPartyHVACProperties object.
        /// </summary>
        /// <param name="writer">The Writer class object.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written, even for a deleted object.
            writer.Write("Id", this.Id);

            // Deleted objects stop after the id and write none of their settings.
            if (IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", GetWhereUsedId());

            // Template ids are refreshed from the parent before they are written.
            this.SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

            writer.Write("ObjectType", (ushort)this.ObjectType);

            writer.Write("ParentID", BelridorParent.Id);

            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);

            // The design revision is always written as 1.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", this.DatabaseRevision);
            writer.Write("SortOrder", this.SortOrder);

            writer.Write("Name", this.Name);
            writer.Write("ModelNumber", this.ModelNumber);
            // Enums are written as bytes, matching the byte reads in InitializeFromDatabase.
            writer.Write("SetpointType", (byte)this.SetpointType);
            writer.Write("ZoneConfigurationType", (byte)this.ZoneConfigurationType);
        }
        #endregion Write

        /// <summary>
        /// Used during processor restructuring. Adds thirdpartydevicehvac properties objects in staging database.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Registers this object's id in the compiler's object-to-processor map.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
        }

        /// <summary>
        /// Loads all the ThirdPartyHVACProperties Object from DB. Also take the required steps to make them available for further needs.
        /// It iterates over all the tables in the reader. It is important that the select has to follow a certain order. Better to refer sel_ProjectForEdit_v560 for reference.
        /// </summary>
        /// <param name="reader">Reader to read from.</param>
        /// <exception cref="BelridorInvalidArgumentException">Thrown when reader is null.</exception>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader throws BelridorInvalidArgumentException before anything is read.
            if (reader is null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ErrorMessageArgumentsCannotBeNull, "reader");
            }

            // Reads every row of every result set in turn; each row becomes a cached object unless
            // one with the same id is already cached or deleted.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Method to check whether the current model is supporting Half degree celsius
        /// </summary>
        public static bool DoesModelSupportHalfDegreeCelsius(string model)
        {
            // Uses the temperature units of the currently fetched project.
            return DoesDeviceSupportHalfDegreeSetPoints(model, Project.Fetch().TemperatureUnits);
        }

        internal static bool DoesDeviceSupportHalfDegreeSetPoints(string model, TemperatureUnitType temperatureUnitType)
        {
            bool halfDegreeSetPointsSupported = false;
            // Outside Celsius the result is always false, whatever the model supports.
            if (temperatureUnitType == TemperatureUnitType.Celsius)
            {
                // In Celsius, half degrees are assumed supported unless the model's own entry says
                // otherwise; for example, a model missing from the table returns true.
                halfDegreeSetPointsSupported = true;
                ThirdPartyHVACModelProperties thirdPartyHVACDeviceModel = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings
                                                                            .SelectMany(x => x.Value.SupportedModels)
                                                                            .FirstOrDefault(item => item.ModelNumber.Equals(model));
                // The model's DoesSupportHalfDegreeCelsius flag replaces the default only on an
                // exact model number match.
                if (thirdPartyHVACDeviceModel.ModelNumber == model)
                {
                    halfDegreeSetPointsSupported = thirdPartyHVACDeviceModel.DeviceInfo.DoesSupportHalfDegreeCelsius;
                }
            }

            return halfDegreeSetPointsSupported;
        }
    }
}
