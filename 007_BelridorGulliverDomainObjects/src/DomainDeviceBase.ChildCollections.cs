namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.TorneNo;
    using Autofac;
#if BELRIDOR_LOCAL_ENV || !PUBLISH
    using Belridor.Gulliver.InfoObjects;
#endif

    /// <summary>
    /// The Base class for Devices.
    /// </summary>
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>
    {
        #region Conversion Helpers

        /// <summary>Determines whether the TELNERIAEli loads are connected via processor.</summary>
        /// <remarks>
        /// For emergency PowPaks, checks whether the link the device is assigned to is owned by a processor
        /// that has TELNERIAEli loads assigned.
        /// </remarks>
        /// <returns><c>True</c> if TELNERIA ELi assigned; otherwise <c>False</c>.</returns>
        private bool IsTelneriaEliAssignedViaProcessor()
        {
            bool result = false;

            if (ModelInfo.IsEmergencyPowPakDevice())
            {
                var processor = this.GetLinksAssignedTo().FirstOrDefault()?.GetOwnerLinkNode()?.BelridorParent as Processor;
                result = processor != null && processor.IsTelneriaEliAssigned();
            }

            return result;
        }

        /// <summary>Determines whether TELNERIAEli loads are connected via Panel.</summary>
        /// <returns><c>True</c> if TELNERIA ELi assigned; otherwise <c>False</c>.</returns>
        public bool IsTelneriaEliAssignedOnQSInterfaceOfPanel()
        {
            bool isTelneriaEliAssigned = false;
            var panel = this.CommunicationsMasterDevice as EnclosureDevice;

            if (panel != null)
            {
                if (panel.EnclosureDeviceType == EnclosureDeviceType.Panel)
                {
                    isTelneriaEliAssigned = panel.ObservableDeviceSensorAssociationCollection.Any(p => p.AssociatedSensor != null && p.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.TELNERIAEliInputSensor);
                }
            }

            return isTelneriaEliAssigned;
        }

        /// <summary>
        /// Is device has TELNERIAEli loads connected for normal powered loads.
        /// </summary>
        /// <returns>True, if TELNERIAEli loads connected and False otherwise.</returns>
        public bool IsTelneriaEliAssigned()
        {
            if (!this.ObservableDeviceSensorAssociationCollection.Any(p => p.AssociatedSensor != null && p.AssociatedSensor.SensorInfo.SensorTypes == SensorTypes.TELNERIAEliInputSensor))
            {
                return this.CommunicationsMasterDevice.GetLinksAssignedTo().Any(link =>
                {
                    return link.LinkInfo.IsPowerPanelLink &&
                           link.DevicesOnLink.OfType<EnclosureDevice>().Any(d =>
                           {
                               return d.LinkToCommunicationsMasterDevice != null && d.EnclosureDeviceType == EnclosureDeviceType.SmartEnergyController;
                           });
                });
            }
            else
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// InstantiateConfigurationInformationSingleChild
        /// </summary>
        protected void InstantiateConfigurationInformationSingleChild()
        {
            this.configurationInformationSingleChild = new ProductConfigurationInformationSingleChild<DomainDeviceBase>(this);
        }

        #region " SwitchLeg support "

        /// <summary>
        /// Gets the switch leg controllers for which the same feed is required.
        /// Derived classes can override this.
        /// </summary>
        /// <returns></returns>
        public virtual List<SwitchLegController> GetSwitchLegControllersForWhichSameFeedIsRequired()
        {
            return null;
        }

        /// <summary>
        /// GetSwitchLegControllers
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<SwitchLegController> GetSwitchLegControllers()
        {
            return ChildSwitchLegControllers.GetContents();
        }

        public BelridorObservableReadOnlyCollection<SwitchLegController> ObservableSwitchLegControllers
        {
            get
            {
                return ChildSwitchLegControllers.GetObservableContents();
            }
        }

        #endregion


        /// <summary>
        /// Returns the list of available options
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<AvailableOption> GetAvailableOptions()
        {
            return ChildAvailableOptions.GetContents();
        }

        public ReadOnlyCollection<ZoneControlUI> GetZoneControlUIs()
        {
            return ChildZoneControlUIs.GetContents();
        }

        public ReadOnlyCollection<IntegrationPort> GetIntegrationPorts()
        {
            return ChildIntegrationPorts.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ZoneControlUI> ObservableZoneControlUIs
        {
            get
            {
                return ChildZoneControlUIs.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the list of LinkNodes of this device.
        /// </summary>
        /// <returns>Collection of LinkNodes.</returns>
        public ReadOnlyCollection<LinkNode> GetLinkNodes()
        {
            return ChildLinkNodes.GetContents();
        }

        public BelridorObservableReadOnlyCollection<LinkNode> ObservableLinkNodes
        {
            get
            {
                return ChildLinkNodes.GetObservableContents();
            }
        }

        public BelridorObservableReadOnlyCollection<SensorConnection> ObservableSensorConnections
        {
            get
            {
                return ChildSensorConnections.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the list of buttons of this device.
        /// </summary>
        /// <returns>Collection of Buttons.</returns>
        public ReadOnlyCollection<KeypadButton> GetChildButtons()
        {
            return ChildButtons.GetContents();
        }

        public BelridorObservableReadOnlyCollection<KeypadButton> ObservableButtons
        {
            get
            {
                return ChildButtons.GetObservableContents();
            }
        }

        #region " PowerSupplyOutput support "

        /// <summary>
        /// GetChildPowerSupplyOutput
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<PowerSupplyOutput> GetChildPowerSupplyOutput()
        {
            return ChildPowerSupplyOutputs.GetContents();
        }

        /// <summary>
        /// Gets a ReadOnlyCollection of the child PowerSupplyOutput for this Device
        /// </summary>
        /// <param name="link">The link node in which the Device is assigned.</param>
        /// <returns></returns>
        public ReadOnlyCollection<PowerSupplyOutput> GetChildPowerSupplyOutput(Link link)
        {
            List<PowerSupplyOutput> childPowerSupplyOutputs = new List<PowerSupplyOutput>( this.GetChildPowerSupplyOutput());

            LinkNode linkNode = link.GetOwnerLinkNode();
            PowerSupplyOutput relatedPluginOutput = linkNode?.AssociatedPowerSupplyOutput;

            if (linkNode != null && relatedPluginOutput != null&& relatedPluginOutput.BelridorParent.Equals(this))
            {
                childPowerSupplyOutputs = new List<PowerSupplyOutput>() { relatedPluginOutput};
            }

            return childPowerSupplyOutputs.AsReadOnly();
        }

        /// <summary>
        /// Is this a power supply device
        /// </summary>
        /// <returns></returns>
        public bool IsPowerSupplyDevice()
        {
            return this.GetChildPowerSupplyOutput().Count > 0 ||
                    ((this.DeviceClassType == DeviceClassType.PowerEntry && (this.PowerSupplyOutputAssignedTo != null && 
                    this.PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput)) ||
                    this.DeviceClassType == DeviceClassType.BatteryBackup);
        }
      
        /// <summary>
        /// Return the sum of all the power supply outputs that are available for the device in the link node.
        /// </summary>
        /// <param name="link">The link node in which the 
        /// device is assigned in.</param>
        /// <returns></returns>
        public double GetRemainingPowerSupply(Link link)
        {
            double remainingPowerSupply = 0;

            this.GetChildPowerSupplyOutput(link).ToList().ForEach(
                output =>
                {
                    remainingPowerSupply += output.RemainingPowerSupply;
                }
            );

            return remainingPowerSupply;
        }

        public BelridorObservableReadOnlyCollection<PowerSupplyOutput> ObservablePowerSupplyOutputs
        {
            get
            {
                return ChildPowerSupplyOutputs.GetObservableContents();
            }
        }

        #endregion

        public BelridorObservableReadOnlyCollection<AvailableOption> ObservableAvailableOptions
        {
            get
            {
                return ChildAvailableOptions.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the list of ButtonGroups of this device.
        /// </summary>
        /// <returns>Collection of ButtonGroups.</returns>
        public ReadOnlyCollection<ButtonGroup> GetChildButtonGroups()
        {
            return ChildButtonGroups.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ButtonGroup> ObservableButtonGroups
        {
            get
            {
                return ChildButtonGroups.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the list of leds.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<Led> GetChildLeds()
        {
            return ChildLeds.GetContents();
        }

        /// <summary>
        /// gets the list of IntegrationportControllers.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<IntegrationPortController> GetChildIntegrationPortControllers()
        {
            return ChildIntegrationPortControllers.GetContents();
        }

        /// <summary>
        /// Gets the list of IntegrationPorts of this device.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<IntegrationPort> GetChildIntegrationPorts()
        {
            return ChildIntegrationPorts.GetContents();
        }

        public BelridorObservableReadOnlyCollection<IntegrationPort> ObservableIntegrationPortCollection
        {
            get
            {
                return ChildIntegrationPorts.GetObservableContents();
            }
        }

        /// <summary>
        /// GetChildShortFormPropertyAddressMaps
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<ShortFormPropertyAddressMap> GetChildShortFormPropertyAddressMaps()
        {
            return ChildShortFormPropertyAddressMaps.GetContents();
        }

        /// <summary>
        /// Retrieves telnet ports under this device.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<TelnetPort> GetChildTelnetPorts()
        {
            return ChildTelnetPorts.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ShortFormPropertyAddressMap> ObservableShortFormPropertyAddressMaps
        {
            get
            {
                return ChildShortFormPropertyAddressMaps.GetObservableContents();
            }
        }

        public BelridorObservableReadOnlyCollection<TelnetPort> ObservableTelnetPorts
        {
            get
            {
                return ChildTelnetPorts.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the list of color tables.
        /// </summary>
        /// <returns></returns>
        public CyanMagentaYellowKeyColorTable GetChildCyanMagentaYellowKeyColorTable()
        {
            if (ChildCyanMagentaYellowKeyColorTables.Count > 0)
            {
                return ChildCyanMagentaYellowKeyColorTables.GetContents()[0];
            }

            return null;
        }

        #region " DeviceSensorAssociation support "

        /// <summary>
        /// GetDeviceSensorAssociations
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<DeviceSensorAssociation> GetDeviceSensorAssociations()
        {
            return ChildDeviceSensorAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<DeviceSensorAssociation> ObservableDeviceSensorAssociationCollection
        {
            get
            {
                return ChildDeviceSensorAssociations.GetObservableContents();
            }
        }

        #endregion

        #region "Programming"

        public void SetHoldTimeForAllButtons(byte? holdTime)
        {
            foreach (KeypadButton button in this.GetChildButtons())
            {
                if (button.ProgrammingModel != null)
                {
                    if (button.ProgrammingModel.IsVariableProgramming ||
                        button.ProgrammingModel.HoldTime != null)
                    {
                        button.ProgrammingModel.HoldTime = holdTime;
                    }
                }
            }
        }

        #endregion "Programming"

        /// <summary>
        /// Writes the <see cref="CloudSyncableObjectDetails"/> to the database.
        /// </summary>
        /// <remarks>For internal use only.</remarks>
        public void WriteCloudSyncableObjectDetailsToDatabase()
        {
            if (this.cloudSyncableObjectDetails != null)
            {
                this.cloudSyncableObjectDetails.Write();
            }
        }

        /// <summary>
        /// Initializes the <see cref="CloudSyncableObjectDetails"/> from the database.
        /// </summary>
        /// <remarks>For internal use only.</remarks>
        public void InitializeCloudSyncableObjectDetailsFromDatabase()
        {
            this.cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(this.Id);
        }

        public void WriteMyProjectSyncableObjectDetailsToDatabase()
        {
            if (this.myProjectItemsToDomainObjectMap != null)
            {
                this.myProjectItemsToDomainObjectMap.Write();
            }
        }

        public void InitializeMyProjectItemsToDomainObjectMapFromDatabase()
        {
            this.myProjectItemsToDomainObjectMap = MyProjectItemsToDomainObjectMap.Fetch(this.Id);
        }

        #region Child Object Creation Support

        /// <summary>
        /// Add child of the object based on mpeon type.
        /// </summary>
        /// <param name="childObjectType">Child Object Type to be added.</param>
        /// <param name="name">Name of the child Object to be created.</param>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.SceneController:
                    return this.SceneController = SceneController.Create(name, this);
              
                case ObjectType.CyanMagentaYellowKeyColorTable:
                    return ChildCyanMagentaYellowKeyColorTables.AddNew(name);

                default:
                    return base.AddNewChildInternal(childObjectType, name);
            }
        }

        /// <summary>
        /// Add child of the object based on mpeon type.
        /// </summary>
        /// <param name="childObjectType">Child Object Type to be added.</param>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            switch (childObjectType)
            {
                case ObjectType.SceneController:
                    return this.SceneController = this.SceneControllerSingleChild.SetNew();

                case ObjectType.CyanMagentaYellowKeyColorTable:
                    return ChildCyanMagentaYellowKeyColorTables.AddNew();

                case ObjectType.SwitchLegController:
                    ushort switchLegControllerComponentNumber = (ushort)(this.ModelInfo.SwitchLegControllerInfoList.First(s => s.IsOptional == false).ComponentNumberOfFirstSwitchLegController +
                        this.ChildSwitchLegControllers.Count);
                    return this.ChildSwitchLegControllers.AddNew(switchLegControllerComponentNumber);

                case ObjectType.HVACSwitchLegController:
                    ushort hvacSwitchLegControllerComponentNumber = (ushort)(this.ModelInfo.SwitchLegControllerInfoList[0].OutputNumberOfFirstSwitchLegController +
                        this.ChildSwitchLegControllers.Count);
                    return this.ChildSwitchLegControllers.AddNewHVACSwitchLegController(hvacSwitchLegControllerComponentNumber);

                default:
                    return base.AddNewChildInternal(childObjectType, name);
            }
        }

        internal DomainObjectBase AddNewChildInternal(Link link)
        {
            //Clear the other controller power supply links, only for the pakz/Panel/Dimmer700series.
            if (this.ModelInfo != null && this.ModelInfo.EnclosureDeviceInfo != null)
            {
                if ((this.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CentralizedPanel ||
                    this.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.StandalonePanel ||
                    this.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DimmerControl700Panel || 
                    this.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EmergencyPowPak)) 
                {
                    ChildPowerSupplyLinkAssociations.DeleteAll();
                }
            }

            return ChildPowerSupplyLinkAssociations.AddNew(link);
        }

        internal DomainObjectBase AddNewButtonGroupInternal(ButtonGroupInfo buttonGroupInfo)
        {
            return ChildButtonGroups.AddNew(buttonGroupInfo);
        }
        internal TelnetPort AddNewTelnetPortInternal(TelnetPortInfo telnetPortInfo)
        {
            return ChildTelnetPorts.AddNew(telnetPortInfo);
        }
        internal TelnetPort AddNewTelnetPortInternal(TelnetPortInfo telnetPortInfo, string userName, string password)
        {
            return ChildTelnetPorts.AddNew(telnetPortInfo, userName, password);
        }

        #endregion  Child Object Creation Support

        #region SetProperty Support
        /// <summary>
        /// Sets the provided property for the object with the specified value
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="propertyValue">The new value of the property.</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // perform the necessary business rule server side pre-validations
            BusinessRuleManager.GetInstance().PreValidate(typeof(DomainDeviceBase), this, propertyName, propertyValue);

            object oldValue = null;

            switch (propertyName)
            {
                case "ModelInfo":
                    oldValue = this.ModelInfo;
                    this.ModelInfo = (ModelInfo)propertyValue;
                    break;
                case "ModelIsLocked":
                    oldValue = this.ModelIsLocked;
                    this.ModelIsLocked = (bool)propertyValue;
                    break;
                case "ProgrammingId":
                    oldValue = this.ProgrammingId;
                    this.ProgrammingId = (uint)propertyValue;
                    break;
                case "RFDeviceSlot":
                    oldValue = this.RFDeviceSlot;
                    this.RFDeviceSlot = (byte)propertyValue;
                    break;
                case "SerialNumber":
                    oldValue = this.SerialNumber;
                    // SerialNumber is defined as a uint but will be coming as a string from the ui layer
                    if (this.serialNumber != Convert.ToUInt32(propertyValue))
                    {
                        this.serialNumber = Convert.ToUInt32(propertyValue);
                        this.RaisePropertyChangeAndMarkDirty("SerialNumber");
                    }
                    break;
                case "SerialNumberForWiredDimmer":
                    oldValue = this.SerialNumberForWiredDimmer;
                    string serialNumberForWiredDimmerValue = Convert.ToString(propertyValue);
                    // pad with leading zeros to 12 digits
                    if (serialNumberForWiredDimmerValue.Length == RadioRaTelnetPortUserLimitPerDevice)
                    {
                        serialNumberForWiredDimmerValue = serialNumberForWiredDimmerValue.PadLeft(12, '0');
                    }
                    if (this.serialNumberForWiredDimmer != serialNumberForWiredDimmerValue)
                    {
                        if (this.DeviceClassType == DeviceClassType.QedShade)
                        {
                            SerialNumber = GetSerialNumberForActivationForQEDShade(serialNumberForWiredDimmerValue);
                        }
                        else
                        {
                            SerialNumber = GetSerialNumberForActivationForWiredDimmer(serialNumberForWiredDimmerValue);
                        }
                        RaisePropertyChangeAndMarkDirty("SerialNumber");

                        this.serialNumberForWiredDimmer = serialNumberForWiredDimmerValue;
                        RaisePropertyChangeAndMarkDirty("SerialNumberForWiredDimmer");
                    }
                    break;

                case "SerialNumberState":
                    oldValue = this.SerialNumberState;
                    this.serialNumberState = (SerialNumberState)propertyValue;
                    // Verify the whole Network state, update it correspondingly and notify.
                    GuidManager.Instance.HandleDeviceSerialNumberStateUpdate(this);

                    RaisePropertyChangeAndMarkDirty("SerialNumberState");
                    break;

                case "HardwareRevision":
                    oldValue = this.HardwareRevision;
                    if (this.hardwareRevision != (byte)propertyValue)
                    {
                        this.hardwareRevision = (byte)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("HardwareRevision");
                    }
                    break;
                case "Notes":
                    oldValue = this.Notes;
                    if (this.notes != (string)propertyValue)
                    {
                        this.notes = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("Notes");
                    }
                    break;
                case "IsManuallyProgrammed":
                    oldValue = this.isManuallyProgrammed;
                    bool value = (bool)propertyValue;
                    if ((bool)oldValue != value && this.CanBeManuallyProgrammed)
                    {
                        this.isManuallyProgrammed = value;
                        if (this.isManuallyProgrammed)
                        {
                            RemoveProgramming();
                        }
                        RaisePropertyChangeAndMarkDirty("IsManuallyProgrammed");
                    }
                    else if (!this.CanBeManuallyProgrammed)
                    {
                        throw new BelridorException(I18NStringKey.CantSet_SubStr1Equalto_SubStr2Thedevicedoesnotsupportthisdata, ExceptionSeverity.Warning);
                    }
                    break;
                case "OrderOnCommunicationLink":
                    oldValue = this.orderOnCommunicationLink;
                    if (this.orderOnCommunicationLink != (int)propertyValue)
                    {
                        this.orderOnCommunicationLink = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty("OrderOnCommunicationLink");
                    }
                    break;
                case "PowerAssignmentGroupNumber":
                    oldValue = this.powerAssignmentGroupNumber;
                    if (this.powerAssignmentGroupNumber != (int)propertyValue)
                    {
                        this.powerAssignmentGroupNumber = (int)propertyValue;
                        RaisePropertyChange("PowerAssignmentGroupNumber");
                    }
                    break;

                case "IsSceneSaveEnabled":
                    oldValue = this.isSceneSaveEnabled;
                    if (this.isSceneSaveEnabled != (bool)propertyValue)
                    {
                        this.isSceneSaveEnabled = (bool)propertyValue;

                        foreach (KeypadButton kbutton in this.ChildButtons)
                        {
                            if (kbutton.ProgrammingModel != null)
                            {
                                kbutton.ProgrammingModel.RecalculateHeldButtonAction();
                            }
                        }
                        RaisePropertyChangeAndMarkDirty("IsSceneSaveEnabled");
                    }
                    break;
                case "BacklightLevel":
                    oldValue = this.BacklightLevel;

                    if (!object.Equals(oldValue, propertyValue))
                    {
                        this.backlightLevel = (int)propertyValue;
                        if (!IsGrafikT && (int)(Singleton<PreferenceManager>.Instance.GetPreferenceValue("General", "KeypadBacklightBrightness")) != this.backlightLevel)
                        {
                            Singleton<PreferenceManager>.Instance.SetPreferenceValue("General", "KeypadBacklightBrightness", this.backlightLevel);
                        }

                        // For grafik+ backlight and text intensities needs to be synced
                        this.SyncStatusAndTextIntensitiesWithBacklightIntensity();

                        RaisePropertyChangeAndMarkDirty("BacklightLevel");
                    }
                    break;
                case "IsEmergencyController":
                    oldValue = this.IsEmergencyController;
                    if (this.isEmergencyController != (bool)propertyValue)
                    {
                        SetEmergencyStatusPrivate((bool)propertyValue);
                    }
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// Sets the emergency status when the connected load status changes.
        /// </summary>
        /// <param name="isEmergency">true if need to mark the device as emergency, false otherwise.</param>
        internal void SetEmergencyStatusOnConnectedLoadStatusChange(bool isEmergency)
        {
            SetEmergencyStatusPrivate(isEmergency, true);
        }

        /// <summary>
        /// Sets the emergency status privately.
        /// </summary>
        /// <param name="isEmergency">true if need to mark the device as emergency, false otherwise.</param>
        /// <param name="onConnectedLoadStatusChanged">Indicates connected load status changed or not.</param>
        protected virtual void SetEmergencyStatusPrivate(bool isEmergency, bool onConnectedLoadStatusChanged = false)
        {
            this.isEmergencyController = isEmergency;
            this.RaisePropertyChangeAndMarkDirty("IsEmergencyController");
            // update the link graphical data to reflect that device is now an emergency load
            if (this.DefaultAssignedGraphicalObject != null)
            {
                this.DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
            }

            this.GetLocallyAssignedSwitchLegs().ForEach(swl =>
            {
                swl.UpdateEmergencyStatusBasedOnController();
                swl.UpdateELCDInfo();
            });

            this.UpdateGraphicalDataForAssignedEmitters();
            this.UpdateLoadInterface();
        }

        /// <summary>
        /// Derived class can override for their own functionality. 
        /// update graphical data for assigned emitters.
        /// </summary>
        internal virtual void UpdateGraphicalDataForAssignedEmitters()
        {
        }

        /// <summary>
        /// If Backlight level is set for Grafik+ keypad,Sync the status and text intensites accordingly.
        /// </summary>
        private void SyncStatusAndTextIntensitiesWithBacklightIntensity()
        {
            if (IsGrafikTHybridKeypad && IntensityMappingInfo.BacklightStatusAndTextIntensitiesMapping.Any(item => item.BacklightIntensity == (byte)this.BacklightLevel))
            {
                IntensityMapping intensityMapping = IntensityMappingInfo.BacklightStatusAndTextIntensitiesMapping.First(item => item.BacklightIntensity == (byte)this.BacklightLevel);

                Led textLed = this.ChildLeds.FirstOrDefault(led => led.GetCorrespondingButton() == null);
                foreach (Led led in this.ChildLeds.Where(led => led != textLed))
                {
                    led.StatusOnIntensity = intensityMapping.StatusIntensity;
                }

                if (textLed != null)
                {
                    textLed.StatusOnIntensity = intensityMapping.TextIntensity;
                }
            }
        }

        /// <summary>
        /// Removes the programming of all the buttons in the device.
        /// Used only while changing the IsManuallyProgrammed property.
        /// </summary>
        private void RemoveProgramming()
        {
            // Delete the button group templates.
            foreach (ButtonGroup buttonGroup in GetChildButtonGroups())
            {
                if (buttonGroup.ButtonGroupTemplate != null)
                {
                    buttonGroup.ButtonGroupTemplate.Delete();
                    buttonGroup.SetProperty("ButtonGroupTemplate", null);
                }
            }

            // Remove the programming objects of each button.
            foreach (KeypadButton button in GetChildButtons())
            {
                button.SetProperty("ProgrammingModel", null);
            }

            // Remove program for all timeclock events assigned to device
            ReadOnlyCollection<TimeclockAssignableObjectAssociation> timeclockAssignableObjectAssociation = GetAssignedTimeclockAssignableObjectAssociations();
                        
            for (int index = 0; index < timeclockAssignableObjectAssociation.Count; index++)
            {
                timeclockAssignableObjectAssociation[index].Delete();
            }

            // Perform relookup to ensure all preset assignments are available.
            PresetAssignment.LoadAllPresetAssignments(this);

            // Delete the commandgroups, but only for ButtonAssignable objects
            foreach (PresetAssignment presetAssignment in Cache.GetCache().GetAll(ObjectType.PresetAssignment))
            {
                if (presetAssignment.AssignableObject.Id == this.Id)
                {
                    if (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.QSGrafikEyeLockState ||
                        presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.KeyPadLockState ||
                        presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.ContactClosureInterfaceLockState)
                    {
                        presetAssignment.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the descendant objects of this object. 
        /// </summary>
        protected override void DeleteDescendants()
        {
            DeleteDescendants(false, null);
            this.DeleteCloudSyncableObjectDetails();
        }

        /// <summary>
        /// Deletes the descendant objects of this object.
        /// </summary>
        /// <param name="isModelInfoChanged">True if modelinfo changed, otherwise false </param>
        /// <param name="targetModelInfo"> Target modelinfo </param>
        protected virtual void DeleteDescendants(bool isModelInfoChanged, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo targetModelInfo)
        {
            // Delete all DeviceSensorAssociation
            ChildDeviceSensorAssociations.DeleteAll();

            // Delete all LinkNode.
            // This needs to be done before calling DeleteAllButtonProgramming for placing the device in central panel
            // to retain input programming when device connects via main repeater
            ChildLinkNodes.DeleteAll();

            // Delete all sensor connections.
            // SensorConnection should not be marked for Deletion, if model info is changed from KLC/KEC
            // to QED/EYE, where IR and ContactClosure is not supported
            if (!isModelInfoChanged || (isModelInfoChanged && !ModelInfo.IsCCIProgrammingRetained(targetModelInfo)))
            {
                ChildSensorConnections.DeleteAll();
            }
            else
            {
                for (int index = ChildSensorConnections.Count- 1; index >= 0; index--)
                {
                    if (!ChildSensorConnections[index].SensorConnectionDetailInfo.IsContactClosureInputSensorConnection)
                    {
                        ChildSensorConnections[index].Delete();
                    }
                }
            }

            // Delete all SwitchLegControllers.
            this.ChildSwitchLegControllers.DeleteAll();

            // Delete the relationship to any remote SwitchLegController.
            this.RemoteSwitchLegControllerSingleChild.Clear();

            // Delete all the zone child ui's for this device
            ChildZoneControlUIs.DeleteAll();

            // Delete the relationship to any KeypadController.
            this.KeypadControllerSingleChild.Clear();

            // Delete the relationship to any LedController.
            this.LedControllerSingleChild.Clear();

            // Delete the relationship to any SceneController.
            this.SceneControllerSingleChild.Clear();

            // Delete the relationship to any RFController.
            this.RFControllerSingleChild.Clear();
            
            // Delete the relationship to any ConfigurationInformation
            configurationInformationSingleChild?.Clear();

            // Remove the linked up scene controllers as well if the new model-info doesn't 
            // support FunctionTemplates.
            if (!isModelInfoChanged || !DoesDeviceSupportsFunctionTemplates(targetModelInfo))
            {
                ChildRemoteAreaAssociationList.DeleteAll();
            }
            
            // Delete all buttons and button groups
            DeleteChildButtonAndButtonGroups(isModelInfoChanged, targetModelInfo);

            // Delete all IntegrationportControllers.
            ChildIntegrationPortControllers.DeleteAll();

            // Delete  all the IntegrationPorts.
            ChildIntegrationPorts.DeleteAll();

            // Delete all the ShortFormPropertyAddressMaps.
            ChildShortFormPropertyAddressMaps.DeleteAll();

            // Delete all the TelnetPorts and its users
            ChildTelnetPorts.DeleteAll();

            // Remove the color table
            this.ChildCyanMagentaYellowKeyColorTables.DeleteAll();

            // Delete all the PowerSupplies.
            this.ChildPowerSupplyLinkAssociations.DeleteAll();

            // Delete all the PowerSupplyOutputs
            this.ChildPowerSupplyOutputs.DeleteAll();

            // Delete the available options
            this.ChildAvailableOptions.DeleteAll();

            #region Delete cloud syncable object detail
            this.DeleteCloudSyncableObjectDetails();
            #endregion Delete cloud syncable object detail

            #region Delete MyProject object detail
            this.DeleteMyProjectItemsToDomainObjectMap();
            #endregion
        }

        /// <summary>
        /// Deletes child buttons and button grops.
        /// </summary>
        /// <param name="isModelInfoChanged">True if modelinfo changed, otherwise false.</param>
        /// <param name="targetModelInfo">Target modelinfo.</param>
        protected void DeleteChildButtonAndButtonGroups(bool isModelInfoChanged, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo targetModelInfo)
        {
            // Delete all ButtonGroups.
            ChildButtonGroups.DeleteAll();

            // If the model info changed, DeleteAllButtons is not called since some of the buttons
            // of the ModelInfo before change might match with the new ModelInfo. For Ex.the GRX-3PB
            // has 3 virtual and two regular buttons; when changed to EYE-1B it has 4 buttons and when
            // changed back to GRX-3PB, the button 3 and 4 should be cleared back to the default template.
            if (isModelInfoChanged && buttonMappingInfo != null && buttonMappingInfo.ButtonMappingList != null)
            {
                for (int index = ChildButtons.Count - 1; index >= 0; index--)
                {
                    // Delete all Regular buttons that are not in the ButtonMapping list or
                    // IR buttons that should be deleted
                    if ((ChildButtons[index].IsIRButton.HasValue && !ChildButtons[index].IsIRButton.Value && buttonMappingInfo.ShouldButtonBeDeleted((uint)ChildButtons[index].ComponentNumber))
                        || (ChildButtons[index].IsIRButton.HasValue && ChildButtons[index].IsIRButton.Value && !ModelInfo.IsIRProgrammingRetained(targetModelInfo)))
                    {
                        DeleteButton(ChildButtons[index]);
                    }

                    else if (targetModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SwitchedLighting)
                    {
                        if (ChildButtons[index].IsIRButton.HasValue && !ChildButtons[index].IsIRButton.Value &&
                            ChildButtons[index].HasLed.HasValue && ChildButtons[index].HasLed.Value)
                        {
                            ButtonInfo buttonInfo = targetModelInfo.ButtonInfoList.FirstOrDefault(buttonInfoList => buttonInfoList.ComponentNumber == buttonMappingInfo.GetTargetComponentNumber((int)ChildButtons[index].ComponentNumber));

                            if (buttonInfo != null && !buttonInfo.HasLed)
                            {
                                Led led = ChildButtons[index].GetCorrespondingLed();
                                if (led != null)
                                {
                                    led.Delete();
                                }
                            }
                        }
                    }                
                }
            }
            else
            {
                ChildButtons.DeleteAll(); 
                ChildLeds.DeleteAll();
            }
        }

        #endregion
    }
}
