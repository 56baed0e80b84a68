/*
 * Loads keypad and control-station devices by id from the cache or the sel_ControlStationDevice
 * query, picks the concrete subclass from the device's model record, and fills the instance from a
 * data reader. FetchInternal is the single load path: it rejects deleted ids, tries the cache,
 * then reads a row and hands it to FetchControlStationDevice, whose InitializeFromDatabase also
 * adds the new object to the cache. SetPropertyInternal applies property edits and returns the old
 * value; template-backed settings such as model, colours, model number and backlights change by
 * getting a template with altered parameters and reassigning the device to it.
 * CompileProcessorsToTransferTo decides which processors receive the device's programming.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Windows.Media;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class ControlStationDevice : DomainDeviceBase, IFinishedGood, IDeviceTemplateUser, IInstanceDataProvider<ControlStationDeviceInstanceData>
    {
        /// <summary>
        /// The model number of a custom device, kept on its template (empty without one); setting it
        /// goes through SetProperty, whose case below moves the device to a matching template.
        /// </summary>
        public string CustomDeviceModelNumber
        {
            get { return this.AssociatedTemplate?.GetProperty<string>(Parameter.ModelNumber) ?? String.Empty; }
            set { SetProperty(nameof(CustomDeviceModelNumber), value); }
        }

        /// <summary>
        /// The description of a custom device, kept on its template (empty without one).
        /// </summary>
        public string CustomDeviceDescription
        {
            get { return this.AssociatedTemplate?.GetProperty<string>(Parameter.Description) ?? String.Empty; }
            set { SetProperty(nameof(CustomDeviceDescription), value); }
        }

        /// <summary>
        /// Shared by Fetch (reader is null, so the row is queried here) and
        /// CreateNewIfNotInCacheElseReturnCachedVersion (the caller's reader must already sit on
        /// the row, because no Read is called on it).
        /// </summary>
        private static ControlStationDevice FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Every subclass type is passed to both the delete check and the cache lookup, so an
            // id is found whichever subclass it was built as.
            var controlStationDeviceType = AvailableControlStationDeviceTypes.ToArray();
            // The delete check runs before the cache lookup, so a deleted id returns null even
            // while its instance is still cached.
            if (DeleteManager.IsContained(controlStationDeviceType, id))
            {
                return null;
            }
            
            // The as-cast gives null both on a cache miss and when the cached object is not a
            // ControlStationDevice, and both fall through to a fresh load.
            ControlStationDevice controlStationDevice = Cache.GetCache().Get(controlStationDeviceType, id) as ControlStationDevice;

            if(controlStationDevice == null)
            {
                // Did not find in cache so the object needs to be created
                if (reader == null)
                {
                    using (IDBProvider dbProv = DataAccessManager.NewProjectProvider("sel_ControlStationDevice"))
                    {
                        dbProv.Add("@InpControlStationDeviceID", id);
                        reader = dbProv.ExecuteReader();
                        // If the query returns no row, controlStationDevice stays null and null
                        // reaches ValidateAndReturn.
                        if (reader.Read())
                        {
                            controlStationDevice = FetchControlStationDevice(reader);
                        }
                    }
                }
                else
                {
                    // No cache add here: InitializeFromDatabase adds the object itself, so the
                    // next FetchInternal for this id is a cache hit.
                    controlStationDevice = FetchControlStationDevice(reader);
                }
            }

            return ValidateAndReturn(controlStationDevice);
        }

        /// <summary>
        /// This extracts the model info id from the reader and instantiates a new object based on the model type,
        /// populates the object with data from the DB and returns the object
        /// </summary>
        /// <param name="reader">
        /// Contains the model info id
        /// </param>
        /// <returns>
        /// A populated ControlStationDevice instance
        /// </returns>
        private static ControlStationDevice FetchControlStationDevice(IBelridorDataReader reader)
        {
            ControlStationDevice device = null;

            // A row with a null ModelInfoID yields null, since no subclass can be chosen without a
            // model.
            if (reader.GetUInt32("ModelInfoID").HasValue)
            {
                uint modelInfoId = reader.GetUInt32("ModelInfoID").Value;

                // Instantiate the object
                if (IsPhantomKeypad(modelInfoId))
                {
                    device = new PhantomKeypad();
                }
                else if (IsDynamicKeypad(modelInfoId))
                {
                    device = new DynamicKeypad();
                }
                else if (IsQSSlider(modelInfoId))
                {
                    device = new SliderControlStationDevice();
                }
                else if (IsDMXInputDevice(modelInfoId))
                {
                    device = new DMXControlStationDevice();
                }
                else if (IsLoadControlStationDevice(modelInfoId))
                {
                    device = new LoadControlStationDevice();
                }
                else if (IsVoiceCommandKeypad(modelInfoId))
                {
                    device = new VoiceCommandKeypad();
                }
                else if (IsReceptacleDevice(modelInfoId))
                {
                    device = new ReceptacleControlStationDevice();
                }
                else
                {
                    // Models that match none of the checks get the base class.
                    device = new ControlStationDevice();
                }

                // Populate the object
                device.InitializeFromDatabase(reader);
            }

            return device;
        }

        /// <summary>
        /// For the BACnet and RemoteZone control types the backing field is cleared without any
        /// notification; for every other type the field is kept and a change is raised so bindings
        /// re-read SelectedFanCoilUnitController.
        /// </summary>
        private void UpdateSelectedFanCoilunitController(PalladiomThermostatControlType controlType)
        {
            if (controlType == PalladiomThermostatControlType.BACnet
               || controlType == PalladiomThermostatControlType.RemoteZone)
                selectedFanCoilUnitController = null;
            else
                OnPropertyChanged(nameof(SelectedFanCoilUnitController));
        }

        /// <summary>
        /// The id is cast straight to the colour enum, so only the six listed colours give false;
        /// for example, White_SleekPro gives false, while any other id, including one with no enum
        /// member, gives true.
        /// </summary>
        public static bool IsFacePlateRequiredForthisColorInCaseOfGRX(uint ColorInfoId)
        {
            bool IsFRequired = true;
            var colorInfo = (Belridor.Gulliver.InfoObjects.ModelInfo.BelridorColors)ColorInfoId;
            switch (colorInfo)
            {
                case Belridor.Gulliver.InfoObjects.ModelInfo.BelridorColors.Black_SleekPro:
                case Belridor.Gulliver.InfoObjects.ModelInfo.BelridorColors.Gray_SleekPro:
                case Belridor.Gulliver.InfoObjects.ModelInfo.BelridorColors.White_SleekPro:
                case Belridor.Gulliver.InfoObjects.ModelInfo.BelridorColors.Almond_SleekPro:
                case Belridor.Gulliver.InfoObjects.ModelInfo.BelridorColors.Ivory_SleekPro:
                case Belridor.Gulliver.InfoObjects.ModelInfo.BelridorColors.MetallicBlack_SleekPro:
                    IsFRequired = false;
                    break;
            }
            return IsFRequired;
        }

        #region Helper methods...
#pragma warning disable 1591
        /// <summary>
        /// Each helper looks up the model record again; FetchControlStationDevice calls them one
        /// after another until one matches.
        /// </summary>
        internal static bool IsPhantomKeypad(uint modelInfoId)
        {
            return ModelInfoController.GetController().GetModelInfo(modelInfoId).ControlStationDeviceInfo.ControlStationDeviceType.IsPhantomKeypad();
        }

        internal static bool IsDynamicKeypad(uint modelInfoId)
        {
            return ModelInfoController.GetController().GetModelInfo(modelInfoId).ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.LCD_Backlit_Keypad;
        }

        internal static bool IsQSSlider(uint modelInfoId)
        {
            return ModelInfoController.GetController().GetModelInfo(modelInfoId).ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QSSlider;
        }

        /// <summary>
        /// Any model with at least one device-load entry counts, but FetchControlStationDevice only
        /// reaches this check after the phantom, dynamic, slider and DMX checks have failed.
        /// </summary>
        internal static bool IsLoadControlStationDevice(uint modelInfoId)
        {
            return ModelInfoController.GetController().GetModelInfo(modelInfoId).DeviceLoadInfoList.Count > 0;
        }

        internal static bool IsDMXInputDevice(uint modelInfoId)
        {
            return ModelInfoController.GetController().GetModelInfo(modelInfoId).ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DmxInput;
        }

        /// <summary>
        /// Both conditions must hold: the configured product type must support receptacle load
        /// devices, and the model must be marked as one; on other product types such models fall
        /// through to the base class.
        /// </summary>
        internal static bool IsReceptacleDevice(uint modelInfoId)
        {
            var modelInfo = ModelInfoController.GetController().GetModelInfo(modelInfoId);
            return GulliverConfiguration.Instance.ProductType.IsReceptacleDeviceWithLoadSupported() && (modelInfo.IsReceptacleLoadDevice);
        }

        internal static bool IsVoiceCommandKeypad(uint modelInfoId)
        {
            return ModelInfoController.GetController().GetModelInfo(modelInfoId).ControlStationDeviceInfo.DeviceType == DeviceType.VoiceCommandKeypad;
        }
        #endregion
#pragma warning restore 1591

        internal static ControlStationDevice Create(string name, ModelInfo modelInfo, ControlStation belridorParent)
        {
            return new ControlStationDevice(name, modelInfo, belridorParent);
        }


        /// <summary>
        /// Builds a device with the thermostat object type and the chosen control type instead of
        /// the default object type.
        /// </summary>
        internal static ControlStationDevice Create(string name, ModelInfo modelInfo, ControlStation belridorParent, PalladiomThermostatControlType controlType)
        {
            return new ControlStationDevice(name, modelInfo, belridorParent, ObjectType.PalladiomThermostat, controlType);
        }

        internal static ControlStationDevice Create(string name, DeviceTemplateReadOnly t, ControlStation belridorParent)
        {
            return new ControlStationDevice(name, (ModelInfo)null, belridorParent);
        }

        internal static ControlStationDevice CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id column must be non-null, because GetControlStationDeviceIdFromReader reads
            // its value unconditionally.
            return FetchInternal(GetControlStationDeviceIdFromReader(reader), reader);
        }

        public static ControlStationDevice Fetch(uint id)
        {
            // Passing no reader makes FetchInternal run its own query on a cache miss.
            return FetchInternal(id, (IBelridorDataReader) null);
        }

        public static uint GetControlStationDeviceIdFromReader(IBelridorDataReader reader)
        {
            // Reading Value on a null ControlStationDeviceID column throws rather than returning a
            // default id.
            return reader.GetUInt32("ControlStationDeviceID").Value;
        }

        /// <summary>
        /// Refreshes this existing instance from the database, bypassing both the delete check and
        /// the cache lookup; if no row comes back the instance is left as it was.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProv = DataAccessManager.NewProjectProvider("sel_ControlStationDevice"))
            {
                dbProv.Add("@InpControlStationDeviceID", id);

                IBelridorDataReader reader = dbProv.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // This turns off the firing of property changes until we are completely constructed.
            SuppressEvent = true;

            // Fields are assigned directly, not through property setters, so no business-rule
            // pre-validation runs while loading.
            id = GetControlStationDeviceIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            // WhereUsedId is read with the not-null getter, so a missing value arrives as whatever
            // default that getter supplies rather than as null.
            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");

            if (reader.GetUInt32("ModelInfoID").HasValue)
            {
                modelInfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            }
            modelIsLocked = reader.GetBool("ModelIsLocked");
            isSceneSaveEnabled = reader.GetBool("IsSceneSaveEnabled");
            programmingId = reader.GetNotNullUInt32("ProgrammingID");

            rfDeviceSlot = reader.GetByte("RFDeviceSlot");

            // The serial number is stored as text and parsed with the invariant culture;
            // non-numeric text throws FormatException, and a value above 4294967295 throws
            // OverflowException.
            serialNumber = Convert.ToUInt32(reader.GetNotNullString("SerialNumber"), I18NManager.InvariantCulture);
            serialNumberState = (SerialNumberState) reader.GetByte("SerialNumberState");
            hardwareRevision = reader.GetByte("HardwareRevision");

            numberOfFinsBroken = reader.GetByte("NumberOfFinsBroken");

            isManuallyProgrammed = reader.GetBool("IsManuallyProgrammed");
            isAuto = reader.GetBool("IsAuto");

            if (reader.GetUInt32("MaestroDeviceType").HasValue)
            { maestroDeviceType = (MaestroDeviceType)(int)reader.GetNotNullUInt32("MaestroDeviceType"); }


            // Custom button kit and comments are assigned only when the column holds text, so
            // otherwise the fields keep their initial values.
            if (!String.IsNullOrEmpty(reader.GetString("CustomButtonKitModelNumber")))
            {
                customButtonKitModelNumber = reader.GetString("CustomButtonKitModelNumber");
            }

            if (!String.IsNullOrEmpty(reader.GetString("Comments")))
            {
                comments = reader.GetString("Comments"); 
            }

            // Null notes are normalised to an empty string, unlike comments, which stay untouched
            // when the column is empty.
            notes = reader.GetString("Notes");
            if (notes == null)
            {
                notes = string.Empty;
            }

            // References to other objects are stored as lazy loaders holding an id and a fetch
            // method, so related rows are only read when first accessed.
            engravingSuggestionInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, EngravingSuggestionInfo>(reader.GetByte("AppliedEngravingType"), EngravingSuggestionInfo.Fetch);
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentControlStationID"), ControlStation.Fetch));

            orderOnCommunicationLink = reader.GetNotNullInt32("OrderOnCommunicationLink");
            backlightLevel = reader.GetByte("BacklightLevel");

            // Value is read unconditionally, so a null QuickTestStatus column throws while
            // loading.
            quickTestDeviceStatus = (QuickTestStatus)reader.GetInt16("QuickTestStatus").Value;
            inputReceived = (QuickTestInputStringType)reader.GetByte("InputReceived");

            personalizationId = reader.GetNullableGuid("PersonalizationID", false);
            guid = reader.GetGuid("Guid");

            MarkOld();            
            // The object goes into the cache before the lazy references and child setup below; any
            // FetchInternal for this id reached from those steps therefore finds this instance
            // instead of building a second one.
            Cache.GetCache().Add(this);

            if (reader.GetUInt32("PowerSupplyOutputAssignedToID").HasValue)
            {
                powerSupplyOutputAssignedTo = new ReferenceLazyLoad<uint, ObjectType, PowerSupplyOutput>(reader.GetNotNullUInt32("PowerSupplyOutputAssignedToID"), PowerSupplyOutput.Fetch);
            }

            if (reader.GetUInt32("AssociatedTemplateId").HasValue)
            {
                lazyLoadedAssociatedDeviceTemplate = new ReferenceLazyLoad<uint, ObjectType, DeviceTemplateReadOnly>(reader.GetNotNullUInt32("AssociatedTemplateId"), DeviceTemplateReadOnly.Fetch);
            }

            isEmergencyController = reader.GetBool("IsEmergencyController");

            // The PoE port is keyed by this device's own id and resolved through the lookup for a
            // port's connectable, not by a column in this row.
            poEPortAssignedTo = new ReferenceLazyLoad<uint, ObjectType, PoEPort>(Id, PoEPort.FetchPoEPortOfPoEPortConnectable);

            SetHasSchneiderHVAC();

            if (reader.GetUInt32("ProcessorSystemAssignedToId").HasValue)
            {
                processorSystemAssignedTo = new ReferenceLazyLoad<uint, ObjectType, ProcessorSystem>(reader.GetNotNullUInt32("ProcessorSystemAssignedToId"), ProcessorSystem.Fetch);
            }

            // MarkOld is called again after child configuration setup, so the object leaves this
            // method in the old state even if that setup marked it otherwise.
            InstantiateConfigurationInformationSingleChild();

            MarkOld();

            xid = reader.GetString("Xid");

            // Devices stored without an Xid get one generated during load.
            if (xid == null)
                generateXID(true);

            // Events are switched back on before the cloud-sync, project-item map and PD indicator
            // loads, so those steps run with notifications enabled.
            SuppressEvent = false;

            InitializeCloudSyncableObjectDetailsFromDatabase();

            InitializeMyProjectItemsToDomainObjectMapFromDatabase();

            FetchAssignedPDGroupPDIndicatorAssociations();

        }

        /// <summary>
        /// Every branch returns the previous value; business-rule pre-validation runs before the
        /// switch for every property name, including names passed on to the base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {

                // Changing this flag also changes the power drawn from the link, so the power data
                // is refreshed and the link master, when one exists, recalculates power assignment
                // and device grouping for this device.
                case nameof(IncludeFCUPowerInLinkPDUCount):
                    object returnvalue = this.includeFCUPowerInLinkPDUCount;
                    if (includeFCUPowerInLinkPDUCount != (bool)propertyValue)
                    {
                        this.includeFCUPowerInLinkPDUCount = (bool)propertyValue;
                        this.OnPropertyChanged(nameof(IncludeFCUPowerInLinkPDUCount));
                        OnPropertyChanged(nameof(PowerDrawFromLink));
                        this.RefreshPowerDrawData();
                        this.LinkToCommunicationsMasterDevice?.RecalculatePowerAsisgnmentAndDeviceGrouping(this);
                    }
                    return returnvalue;
                case "SelectedControlType":
                    returnvalue = this.selectedControlType;
                    SetSelectedControlType(propertyValue);
                    return returnvalue;

                // Turning auto on with exactly one child switch-leg controller also selects the
                // matching auto model; turning it off only records the value.
                case "IsAuto":
                    returnvalue = isAuto;
                    if (isAuto != (bool)propertyValue)
                    {
                        isAuto = (bool)propertyValue;
                        if (isAuto && ChildSwitchLegControllers.Count == 1)
                        {
                            SelectTheAppropriateAutoModel();
                        }
                        RaisePropertyChangeAndMarkDirty("IsAuto");
                    }
                    return returnvalue;

                // Plain value properties follow the same pattern: assign, notify and mark dirty
                // only when the value actually differs.
                case "CustomButtonKitModelNumber":
                    returnvalue = customButtonKitModelNumber;
                    if (customButtonKitModelNumber != (string)propertyValue)
                    {
                        customButtonKitModelNumber = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("CustomButtonKitModelNumber");
                    }

                    return returnvalue;
                case "Comments":
                    returnvalue = comments;
                    if (comments != (string)propertyValue)
                    {
                        comments = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("Comments");
                    }
                    return returnvalue;
                // With an associated template, the model change goes through the template: its
                // parameters are copied with the new model, the factory supplies the matching
                // template, and this device is assigned as its user; without a template the base
                // setter stores the model.
                case "ModelInfo":
                    returnvalue = ModelInfo;
                    var modelInfo = (ModelInfo)propertyValue;
                
                    if (returnvalue != modelInfo)
                    {
                        if (AssociatedTemplate != null)
                        {
                            DeviceTemplateFactory.Instance.GetTemplate(this.GetAssociatedTemplate().GetParameters(Parameter.ModelInfo, modelInfo)).AssignTemplateUser(this);
                            RaisePropertyChangeAndMarkDirty("ModelInfo");
                    
                        }
                        else
                        {
                            base.ModelInfo = modelInfo;
                        }
                
                    }
                
                    return returnvalue;

                case "MaestroDeviceType":
                    returnvalue = maestroDeviceType;
                    if (maestroDeviceType != (MaestroDeviceType)propertyValue)
                    {
                        maestroDeviceType = (MaestroDeviceType)propertyValue;
                        RaisePropertyChangeAndMarkDirty("MaestroDeviceType");
                    }
                    return returnvalue;
                // The value is pushed to every child LED and narrowed to a byte there, so only
                // values from 0 to 255 carry over unchanged.
                case "StatusOnIntensity":
                    {
                        returnvalue = this.StatusOnIntensity;
                        if ((int)returnvalue != (int)propertyValue)
                        {

                            var statusOnIntensityVal = (int)propertyValue;
                            foreach(Led led in this.ChildLeds)
                            {
                                led.StatusOnIntensity = (byte)statusOnIntensityVal;
                            }

                            RaisePropertyChangeAndMarkDirty(nameof(StatusOnIntensity));

                        }
                        return returnvalue;
                    }
                // Nothing changes when the device has no ALD sensor. When the device is a keypad
                // of that type and the setting is switched on, its conditions and preset
                // assignments are reloaded as well.
                case "AutoSetIntensityValues":
                    {
                        returnvalue = this.AutoSetIntensityValues;
                        //When the illumination toggle is switched for a traditional keypad.
                        if (!Equals(returnvalue, propertyValue))
                        {
                            if (this.ALDSensor != null)
                            {
                                this.ALDSensor.ALDSetting = (bool)propertyValue;
                                if (this.IsPalladiomKeypad && this.ALDSensor.ALDSetting)
                                {
                                    this.LoadAllConditions();
                                    PresetAssignment.LoadAllPresetAssignments(this);
                                }
                                RaisePropertyChangeAndMarkDirty(nameof(AutoSetIntensityValues));
                            }
                        }
                        return returnvalue;
                  }

                // Without an associated template, an empty string is returned and nothing changes.
                case "CustomDeviceModelNumber":
                    {
                        returnvalue = String.Empty;
                        if (this.AssociatedTemplate != null)
                        {
                            returnvalue = this.AssociatedTemplate.GetProperty<string>(Parameter.ModelNumber);
                            string modelNumber = (string)propertyValue;

                            if ((string)returnvalue != modelNumber)
                            {
                                ITemplateParameters deviceTemplateParamsClone = this.AssociatedTemplate.GetParameters(Parameter.ModelNumber, modelNumber);
                                // The custom control data is serialised and deserialised with type
                                // names embedded, so the cloned parameters hold their own copy of
                                // the interface-typed value, rebuilt as its concrete type, instead
                                // of sharing the old template's instance.
                                string customControlData = JsonConvert.SerializeObject(deviceTemplateParamsClone.GetProperty<IControlCustomImageParam>(Parameter.CustomControlData), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects });
                                deviceTemplateParamsClone.SetProperty(Parameter.CustomControlData, JsonConvert.DeserializeObject<IControlCustomImageParam>(customControlData, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects }));

                                // The device leaves the old template before joining the new one,
                                // and the parent station's default graphic is then redrawn to show
                                // the new model number.
                                this.AssociatedTemplate.UnassignTemplateUser(this);
                                DeviceTemplateFactory.Instance.GetTemplate(deviceTemplateParamsClone).AssignTemplateUser(this);
                                ControlStation controlStation = this.BelridorParent as ControlStation;
                                if (controlStation.DefaultAssignedGraphicalObject != null)
                                {
                                    controlStation.DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
                                }
                            }
                        }

                        return returnvalue;
                    }
                    

                case "CustomDeviceDescription":
                    {
                        returnvalue = String.Empty;
                        if (this.AssociatedTemplate != null)
                        {
                            returnvalue = this.AssociatedTemplate.GetProperty<string>(Parameter.Description);
                            string description = (string)propertyValue;

                            // Unlike the model number, the description is edited in place on the
                            // shared template, so every device using that template takes the new
                            // text and each one raises its own change notification.
                            if ((string)returnvalue != description)
                            {
                                (this.AssociatedTemplate as CustomControlDeviceTemplate).DeviceTemplateParameters.SetProperty(Parameter.Description, description);
                                this.AssociatedTemplate.RaiseDescriptionPropertyChangedEvent();

                                foreach (IDeviceTemplateUser user in this.AssociatedTemplate.GetTemplateUsers())
                                {
                                    (user as ControlStationDevice).OnPropertyChanged("CustomDeviceDescription");
                                }
                            }
                        }

                        return returnvalue;
                    }
                case "PersonalizationId":
                    {
                        returnvalue = this.PersonalizationId;
                        Guid? newGuid = (Guid?)propertyValue;
                        if (this.PersonalizationId != newGuid)
                        {
                            // A new personalisation can change engraving, so the parent station
                            // recalculates the engraved state of all its child devices.
                            this.personalizationId = newGuid;
                            RaisePropertyChangeAndMarkDirty(nameof(PersonalizationId));
                            ((ControlStation)BelridorParent).ReCalculateChildDevicesEngravedState();
                        }
                        return returnvalue;
                    }
                case nameof(BacklightConfigurations):
                    {
                        returnvalue = this.BacklightConfigurations;
                        if (this.AssociatedTemplate != null)
                        {
                            var newBacklightConfigurationInfo = (IReadOnlyList<DeviceExtendedPropertiesData.BacklightConfiguration>)propertyValue;

                            // When the list differs, the device moves to a template carrying the
                            // new backlight configurations; the change notification is raised
                            // either way, and the device is not marked dirty here.
                            if (returnvalue != newBacklightConfigurationInfo)
                            {
                                DeviceTemplateFactory.Instance.GetTemplate(this.GetAssociatedTemplate().GetParameters(Parameter.BacklightConfigurations, newBacklightConfigurationInfo)).AssignTemplateUser(this);
                            }

                            RaisePropertyChange(nameof(BacklightConfigurations));
                        }
                        return returnvalue;
                    }
                // Button and adapter colours share one helper; the model number is announced again
                // along with each colour, and a button colour change also announces the adapter
                // colour.
                case "ButtonColor":
                    returnvalue = ButtonColor;
                    if (UpdateDeviceTemplateColorParameter(Parameter.ButtonKitColorInfo, propertyValue, ColorablePartType.ButtonColorableParts))
                    {
                        RaisePropertyChange(nameof(ButtonColor));
                        RaisePropertyChange(nameof(AdapterColor));
                        RaisePropertyChange(nameof(BelridorModelNumber));
                    }
                    return returnvalue;
                case "AdapterColor":
                    returnvalue = AdapterColor;
                    if (UpdateDeviceTemplateColorParameter(Parameter.AdapterColorInfo, propertyValue, ColorablePartType.StrapColorableParts))
                    {
                        RaisePropertyChange(nameof(AdapterColor));
                        RaisePropertyChange(nameof(BelridorModelNumber));
                    }
                    return returnvalue;
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Returns true only when a template exists, the colour differs from the template's current
        /// one, and the colour appears in the model's available colour groups for the given part
        /// type.
        /// </summary>
        private bool UpdateDeviceTemplateColorParameter(string colorInfoParameter, object propertyValue, ColorablePartType colorablePartType)
        {
            bool templateUpdated = false;
            // A missing ModelInfo, device info or colour-group list makes the chain null, and null
            // == true is false, so the change is refused; for example, a colour offered only for
            // strap parts is refused as a button colour.
            if (AssociatedTemplate != null && AssociatedTemplate.GetProperty<ColorInfo>(colorInfoParameter) != (ColorInfo)propertyValue &&
                    ModelInfo?.ControlStationDeviceInfo?.GetAvailableColorGroups(colorablePartType)?.SelectMany(cg => cg.Colors)?.Contains((ColorInfo)propertyValue) == true)
            {
                DeviceTemplateFactory.Instance.GetTemplate(AssociatedTemplate.GetParameters(colorInfoParameter, propertyValue)).AssignTemplateUser(this);
                templateUpdated = true;
            }
            return templateUpdated;
        }

        /// <summary>
        /// PD indicator associations are kept in this device's own collection; every other child
        /// type is handled by the base class. The unassign and load overrides below route the same
        /// way.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.PDGroupPDIndicatorAssociation:
                    AssignedPDGroupPDIndicatorAssociations.AddItem((PDGroupPDIndicatorAssociation)child);
                    break;

                default:
                    base.AssignItemInternal(child);
                    break;
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.PDGroupPDIndicatorAssociation:
                    AssignedPDGroupPDIndicatorAssociations.RemoveItem((PDGroupPDIndicatorAssociation)child);
                    break;

                default:
                    base.UnassignItemInternal(child);
                    break;
            }
        }

        internal override void LoadItemInternal (DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.PDGroupPDIndicatorAssociation:
                    AssignedPDGroupPDIndicatorAssociations.LoadItem((PDGroupPDIndicatorAssociation)child);
                    break;

                default:
                    base.LoadItemInternal(child);
                    break;
            }
        }

        /// <summary>
        /// Raises PropertyChange notifications
        /// </summary>
        protected override void OnSortOrderChanged()
        {
            base.OnSortOrderChanged();
            // Views bound to GangPosition are refreshed and the object is dirtied whenever its
            // sort order changes.
            RaisePropertyChangeAndMarkDirty("GangPosition");
        }

        /// <summary>
        /// Adds the ControlStationDevice to the ObjectToProcessorMap
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Transfer is allowed by default; only the temperature keypad and thermostat device
            // classes are restricted.
            bool canTransferToProcessor = true;
            if (DeviceClassType.IsSeeTempKeypad())
            {
                canTransferToProcessor = IsLinkedToProcessor();
            }
            else if (DeviceClassType.IsDeviceClassForPalladiomThermostat())
            {
                // On the SOHO_Link product type thermostats keep the default and are always
                // allowed.
                if (GulliverConfiguration.Instance.ProductType != ProductType.SOHO_Link)
                {
                    // Split-zone thermostats use the shared CanTransferToProcessor check; other
                    // thermostats need a link to a processor.
                    if (IsConfiguredForSplitZone)
                    {
                        canTransferToProcessor = CanTransferToProcessor(this);
                    }
                    else
                    {
                        canTransferToProcessor = IsLinkedToProcessor();
                    }
                }
            }

            bool isAdded = false;
            if (canTransferToProcessor)
            {
                base.CompileProcessorsToTransferTo();


                // A device with no controlling processor of its own can borrow its sensor's route,
                // but only when the sensor is wired to a connection under a different parent and
                // has both a processor list and a master processor id.
                if (this.ControllingProcessor == null)
                {
                    if (Sensor!=null)
                    {
                        if ((this.Sensor.SensorConnectionAssignedTo != null) && (this.Sensor.BelridorParent != this.Sensor.SensorConnectionAssignedTo.BelridorParent))
                        {
                            if (Sensor.ProcessorsToTransferToIds.Count > 0)
                            {
                                if (Sensor.MasterProcessorId.HasValue)
                                {
                                    ObjectToProcessorMap.Add(this, Sensor.ProcessorsToTransferToIds, Sensor.MasterProcessorId);
                                    isAdded = true;
                                }
                            }
                        }
                    }
                }
            }


            // The plain id entry is added whenever the sensor route was not used, which covers
            // both a refused transfer and a normal base compile.
            if (!isAdded)
            {
                ObjectToProcessorMap.Add(Id);
            }
        }
        /// <summary>
        /// This method if fake HVAC device is present then delete fake HVAC device on thermostat. 
        /// <br/> if fake HVAC device is not present, add fake HVAC device on thermostat.
        /// </summary>
        public void AddOrDeleteFakeHVACDeviceForBACnet()
        {
            // Each call toggles the state, so two calls in a row put the thermostat back as it
            // was.
            if (DoesFakeHVACDevicePresentForBacnet)
                RemoveFakeHVACDeviceForBacNetOnThermostat();
            else
                AddFakeHVACDeviceForBacNetOnThermostat();
        }
    }
}
