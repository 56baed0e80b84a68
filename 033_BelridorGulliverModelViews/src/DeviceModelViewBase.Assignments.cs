/*
 * Wraps a domain device in a view-model. Most members forward to Device and wrap the returned
 * domain objects as model views, building a fresh collection on every read. The keypad and sensor
 * members check for and clear programming across the device's buttons, sensor connections and
 * button groups. Device_PropertyChanged maps domain property names to status changes, resets and
 * change notifications, and UpdateNumberOfActivatedDevices keeps the activation counts on the link
 * and area in step. The static CreateBlockNumbersfor… helpers build ordered lists of localized
 * terminal labels from a slot number and a load count.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public partial class DeviceModelViewBase : AssignableObjectModelViewBase, IDeviceModel
    {
        /// <summary>
        /// Built anew on every read from Device.GetLocallyAssignedZones(), so a bound list is a
        /// snapshot and does not follow later assignment changes until the property is read again.
        /// </summary>
        public ObservableCollection<ZoneModelView> LocallyAssignedZones
        {
            get
            {
                ObservableCollection<ZoneModelView> observableCollection = new ObservableCollection<ZoneModelView>();
                foreach (Belridor.Gulliver.DomainObjects.Zone zone in this.Device.GetLocallyAssignedZones())
                {
                    // Each zone is wrapped through ModelViewCache rather than constructed here;
                    // AssignedZones below uses ZoneModelView.GetModelView for the same step.
                    observableCollection.Add(ModelViewCache.GetModelView<ZoneModelView>((IDomainObject)zone));
                }
                return observableCollection;
            }
        }

        /// <summary>
        /// Forwards to the device's remote area association; no change notification is raised here,
        /// so views that show associations must refresh by other means.
        /// </summary>
        public void AssignAreaAssociation(Belridor.Gulliver.DomainObjects.Area area)
        {
            this.Device.AssignRemoteAreaAssociation(area);
        }
        
        public void UnassignAreaAssociation(Belridor.Gulliver.DomainObjects.Area area)
        {
            this.Device.UnassignRemoteAreaAssociation(area);
        }
        
        /// <summary>
        /// Same snapshot pattern as LocallyAssignedZones, but over every zone the device reports as
        /// assigned, not only the local ones.
        /// </summary>
        public ObservableCollection<ZoneModelView> AssignedZones
        {
            get
            {
                ObservableCollection<ZoneModelView> observableCollection = new ObservableCollection<ZoneModelView>();
                foreach( Zone zone in this.Device.GetAssignedZones() )
                {
                    observableCollection.Add( ZoneModelView.GetModelView( zone ) );
                }
                return observableCollection;
            }
        }

        /// <summary>
        /// Wrapped as a ReadOnlyCollection over a new list, so callers cannot add or remove legs
        /// through it, and it reflects the assignments at the moment of the read.
        /// </summary>
        public ReadOnlyCollection<SwitchLegModelView> AssignedSwitchLegs
        {
            get
            {
                List<SwitchLegModelView> switchLegModelViewList = new List<SwitchLegModelView>();
                foreach (Belridor.Gulliver.DomainObjects.SwitchLeg switchLeg in this.Device.GetAssignedSwitchLegs())
                {
                    switchLegModelViewList.Add(ModelViewCache.GetModelView<SwitchLegModelView>((IDomainObject)switchLeg));
                }
                return switchLegModelViewList.AsReadOnly();
            }
        }

        public ReadOnlyCollection<SwitchLegModelView> LocallyAssignedSwitchLegs
        {
            get
            {
                List<SwitchLegModelView> switchLegModelViewList = new List<SwitchLegModelView>();
                foreach( Belridor.Gulliver.DomainObjects.SwitchLeg switchLeg in this.Device.GetLocallyAssignedSwitchLegs() )
                {
                    switchLegModelViewList.Add( ModelViewCache.GetModelView<SwitchLegModelView>( (IDomainObject)switchLeg ) );
                }
                return switchLegModelViewList.AsReadOnly();
            }
        }

        /// <summary>
        /// Filters nothing itself; which zones count as non-shade is decided by
        /// Device.GetAssignedNonShadeZones().
        /// </summary>
        public ObservableCollection<ZoneModelView> AssignedNonShadeZones
        {
            get
            {
                ObservableCollection<ZoneModelView> observableCollection = new ObservableCollection<ZoneModelView>();
                foreach( Zone zone in this.Device.GetAssignedNonShadeZones() )
                {
                    observableCollection.Add( ZoneModelView.GetModelView( zone ) );
                }
                return observableCollection;
            }
        }

		/// <summary>
		/// sensorModelView must be non-null because its SensorBase is read directly; the bool
		/// result comes straight from the domain device.
		/// </summary>
		public bool AssignToNextAvailableSensorConnection(SensorBaseModelView sensorModelView)
		{
		    return Device.AssignToNextAvailableSensorConnection(sensorModelView.SensorBase);
		}

        /// <summary>
        /// Lets the domain device choose the power supply; the overload below takes an explicit
        /// model.
        /// </summary>
        public void CreateAndAssignPowerSupplyToDevice()
        {
            this.Device.CreateAndAssignPowerSupplyToDevice();
        }

        /// <summary>
        /// Same as the parameterless overload but with the power supply model chosen by the caller.
        /// </summary>
        public void CreateAndAssignPowerSupplyToDevice(ModelInfo powerSupplyModelInfo)
        {
            this.Device.CreateAndAssignPowerSupplyToDevice(powerSupplyModelInfo);
        }

        public void DeletePluginPowerSupplyFromDevice()
        {
            this.Device.DeletePluginPowerSupplyFromDevice();
        }
        
        /// <summary>
        /// Passes the domain collection through unchanged; no model views are built for these
        /// entries.
        /// </summary>
        public ReadOnlyCollection<AvailableOptionalModelInfo> AvailableOptionalModelInfoListFiltered
        {
            get
            {
                return this.Device.AvailableOptionalModelInfoListFiltered;
            }
        }

        /// <summary>
        /// Returns null when the domain device finds no ballast with a free connection of the
        /// listed sensor types; otherwise the found device is wrapped as an
        /// EnclosureDeviceModelView, so it must be one.
        /// </summary>
        public EnclosureDeviceModelView GetBallastWithAvailableSensorConnections(List<SensorTypes> sensorTypeList)
        {
            DomainDeviceBase ballastWithAvailableSensorConnection = this.Device.GetBallastWithAvailableSensorConnections(sensorTypeList);
            if (ballastWithAvailableSensorConnection != null)
                return ModelViewCache.GetModelView<EnclosureDeviceModelView>((IDomainObject)ballastWithAvailableSensorConnection);
            return (EnclosureDeviceModelView)null;
        }

        /// <summary>
        /// Same search as the overload above, limited to the given link; linkModelView must be
        /// non-null because its Link is read before the call.
        /// </summary>
        public EnclosureDeviceModelView GetBallastWithAvailableSensorConnections(List<SensorTypes> sensorTypeList, LinkModelView linkModelView)
        {
            DomainDeviceBase ballastWithAvailableSensorConnection = 
                this.Device.GetBallastWithAvailableSensorConnections( sensorTypeList, linkModelView.Link );
            if (ballastWithAvailableSensorConnection != null)
                return ModelViewCache.GetModelView<EnclosureDeviceModelView>((IDomainObject)ballastWithAvailableSensorConnection);
            return (EnclosureDeviceModelView)null;
        }
        
        /// <summary>
        /// Calls GetDeviceParameters on every read rather than holding a value, so two reads may
        /// return different objects.
        /// </summary>
        public DeviceParameters DeviceParameters
        {
            get
            {
                return this.Device.GetDeviceParameters();
            }
        }

        /// <summary>
        /// A null power supply gives false without reaching the domain; otherwise the other view's
        /// Device is cast to ILinkAssignable for the check.
        /// </summary>
        public bool IsDeviceCompatibleWithPowerSupply(DeviceModelViewBase powerSupplyDevice)
        {
            if (powerSupplyDevice != null)
                return this.Device.IsDeviceCompatibleWithPowerSupply((ILinkAssignable)powerSupplyDevice.Device);
            return false;
        }

        /// <summary>
        /// Static pass-through, so callers can build the serial number from a unit ID and device
        /// class without a view instance.
        /// </summary>
        public static string GetFullSerialNumberForWiredDimmer(uint unitID, DeviceClass deviceClass)
        {
            return DomainDeviceBase.GetFullSerialNumberForWiredDimmer(unitID, deviceClass);
        }

        /// <summary>
        /// True when any keypad button has programming that can be cleared or a custom name, or any
        /// sensor connection can be cleared; for example a device whose only change is one renamed
        /// button still returns true. Virtual so derived devices can widen the check.
        /// </summary>
        public virtual bool IsDeviceHasCustomProgrammingOrEngraving
        {
            get
            {
                bool returnValue = false;

                if (AnyButtonHasCustomProgrammingOrEngraving(this.KeypadButtonModelViewCollection)
                    || (this.SensorConnectionModelViewCollection.Any(sensor => sensor.CanClearExecute()) == true))
                {
                    returnValue = true;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Looks only at the CCI sensor connections and only at their names; programming on those
        /// connections is not considered here.
        /// </summary>
        public bool IsDeviceHasAnyCustomCCIName
        {
            get
            {
                bool returnValue = false;

                if (this.CCISensorConnectionModelViewCollection.Any(ccimodelview => ccimodelview.HasCustomName()) == true)
                {
                    returnValue = true;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Clears button presets and names first, then the presets on every sensor connection. CCI
        /// names are not reset here.
        /// </summary>
        public virtual void ClearDevicePresetAssignments()
        {
            ClearKeypadPresetAssignments(this.KeypadButtonModelViewCollection);

            foreach(SensorConnectionModelViewBase connection in this.SensorConnectionModelViewCollection)
            {
                connection.ClearPresetAssignments();
            }
        }

        /// <summary>
        /// Static so any button collection can be checked, not just this device's; Any stops at the
        /// first button that is clearable or renamed.
        /// </summary>
        public static bool AnyButtonHasCustomProgrammingOrEngraving(KeypadButtonModelViewCollection keypadButtonModelViewCollection)
        {
            return keypadButtonModelViewCollection.Any((KeypadButtonModelView keypadButton)
                => keypadButton.CanClearExecute() || keypadButton.HasCustomName());
        }

        /// <summary>
        /// Every button has its name reset, including buttons with no ProgrammingModelView; presets
        /// are cleared only where a programming view exists.
        /// </summary>
        public static void ClearKeypadPresetAssignments(KeypadButtonModelViewCollection keypadButtonModelViewCollection)
        {
            foreach(KeypadButtonModelView keypadButton in keypadButtonModelViewCollection)
            {
                if (keypadButton.ProgrammingModelView != null)
                {
                    // Clear presets
                    keypadButton.ProgrammingModelView.ClearPresetAssignments();
                }

                // Reset the button name to its default value.
                keypadButton.ResetButtonNameToDefault();
            }
        }

        /// <summary>
        /// Null input returns false. The `as` casts turn an item of the other kind into null before
        /// each Contains check, so a keypad button is found only in the button collection and a
        /// sensor connection only in the sensor collection.
        /// </summary>
        public bool IsProgrammableItemOfThisDevice(ProgrammableItemModelViewBase programmableItem)
        {
            bool returnValue = false;

            if(programmableItem != null)
            {
                if(this.KeypadButtonModelViewCollection.Contains(programmableItem as KeypadButtonModelView) ||
                    this.SensorConnectionModelViewCollection.Contains(programmableItem as SensorConnectionModelViewBase))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Applies each child group's template only when none of that group's buttons is already
        /// programmed, so existing presets are never overwritten; groups without a template and a
        /// null group collection are skipped. Also run from Device_PropertyChanged when ModelInfo
        /// or BelridorParent changes.
        /// </summary>
        public void CreatePresetsForButtonGroupTemplate()
        {            
            if (this.ChildButtonGroupModelViewCollection != null)
            {
                foreach (ButtonGroupModelView buttonGroupModelView in this.ChildButtonGroupModelViewCollection)
                {
                    if (buttonGroupModelView.ButtonGroupTemplateModelView != null) // check the template is present
                    {
                        if (!buttonGroupModelView.KeypadButtonModelViewCollection.Any(
                               keypad => (keypad.ProgrammingModelView != null &&
                                       keypad.ProgrammingModelView.IsProgrammed()))) //check that one of the button doesn't have a preset
                        {
                            buttonGroupModelView.ButtonGroupTemplateModelView.ApplyTemplateToButtons(true);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// A null holdTime is passed through to the domain as is.
        /// </summary>
        public void SetHoldTimeForAllButtons(byte? holdTime)
        {
            this.Device.SetHoldTimeForAllButtons(holdTime);
        }

        /// <summary>
        /// Casts DomainObject directly instead of using Device, so a domain object that is not a
        /// DomainDeviceBase throws InvalidCastException.
        /// </summary>
        public uint? GetAvailableOptionModelInfoId(AvailableOptionalModelType availableOptionalModelType)
        {
            return ((DomainDeviceBase)this.DomainObject).GetAvailableOptionModelInfoId(availableOptionalModelType);
        }

        public LinkAssignedItemType LinkAssignedItemType
        {
            get
            {
                return this.Device.LinkAssignedItemType;
            }
        }

        public bool IsHomeownerKeypad
        {
            get
            {
                return this.Device.IsHomeownerKeypad;
            }
        }

        /// <summary>
        /// False when ModelInfo is null; otherwise ModelInfo decides.
        /// </summary>
        public bool IsGrafikTHybridKeypad
        {
            get
            {
                return this.ModelInfo != null && this.ModelInfo.IsGrafikTHybridKeypad();
            }
        }

        public bool IsGrafikTDimmerAndSwitch
        {
            get
            {
                return this.Device.IsGrafikTDimmerAndSwitch;
            }
        }

        /// <summary>
        /// Like IsGrafikTHybridKeypad, guarded so a missing ModelInfo gives false.
        /// </summary>
        public bool IsHWIDevice
        {
            get
            {
                return this.ModelInfo != null && this.ModelInfo.IsHWIKeypad();
            }
        }

        /// <summary>
        /// Decided by ControlStationDeviceInfo's DeviceType, not by ModelInfo; false when that info
        /// is null.
        /// </summary>
        public bool IsGrafikDevice
        {
            get
            {
                return this.ControlStationDeviceInfo != null && this.ControlStationDeviceInfo.DeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.GrafikT;
            }
        }

        public bool IsActivationSupported
        {
            get
            {
                return this.Device.IsActivationSupported;
            }
        }

        /// <summary>
        /// This API returns true if the device is HomeOwner Keypad Or  HWI Device . This is added specifically because HWI device is refered as homeowner keypad.
        /// </summary>
        public bool IsHWIOrHomeownerKeypad
        {
            get
            {
                // True when either check holds, so code treating both kinds alike needs only this
                // property.
                return (this.IsHWIDevice || this.IsHomeownerKeypad);
            }
        }

        public bool IsSmartLamp
        {
            get
            {
                // Requires ModelInfo to be set, as it is dereferenced without a null check.
                return this.ModelInfo.IsSmartLamp();
            }
        }

        /// <summary>
        /// This will fetch the total  wattage utilized by ballast link node on ESN
        /// </summary>
        /// <returns></returns>
        private uint GetTotalUtilizedWattageForESN()
        {
            // Adds the TotalWattage of every zone on each ballast-type link node; non-ballast
            // nodes add nothing. For example, one ballast node with zones of 100 and 250 and
            // another with 60 gives 410.
            uint totalWattage = 0;
            foreach (LinkNodeModelView node in this.LinkNodeModelViewCollection.Where(p => p.LinkType.IsLinkTypeBallast()).ToList())
            {
                foreach (ZoneModelView zone in node.ZoneNodesOnAssignedLink)
                {
                    totalWattage += zone.TotalWattage;
                }
            }

            return totalWattage;
        }

        #region Private Methods

        /// <summary>
        /// Only the first SwitchLegControllerInfo's load types are used. With no controller infos,
        /// DeviceLoadTypeCollection is returned unchanged. The types are appended to the existing
        /// collection, which is returned as the same instance.
        /// </summary>
        private ObservableCollection<LoadType> FillDeviceLoadTypeCollection()
        {
            if (this.Device.ModelInfo.SwitchLegControllerInfoList.Count > 0)
            {
                foreach (LoadType loadType in this.Device.ModelInfo.SwitchLegControllerInfoList[0].ControllableLoadTypeList)
                    this.DeviceLoadTypeCollection.Add(loadType);
            }
            return this.DeviceLoadTypeCollection;
        }

        /// <summary>
        /// Dispatches on domain property names compared as strings, so a renamed domain property
        /// stops reaching its branch.
        /// </summary>
        private void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SerialNumberState")
            {
                // Notifies IsActivated first, then reads it below to choose the status values.
                OnPropertyChanged(nameof(IsActivated));

                // Activated sets Good, Connected and the new-address flag; deactivated sets None,
                // Unknown, clears the flag and sets HardwareRevision to 0. The clean-up call below
                // then receives the inverse of IsActivated.
                if (this.IsActivated == true)
                {
                    this.DeviceStatus = DeviceActivationStates.Good;
                    this.ConnectionState = DeviceConnectionStates.Connected;
                    this.IsNewAddressAssignedToComponent = true;
                }
                else
                {
                    this.DeviceStatus = DeviceActivationStates.None;
                    this.ConnectionState = DeviceConnectionStates.Unknown;
                    this.IsNewAddressAssignedToComponent = false;
                    this.HardwareRevision = 0;
                }

                //** Code clean-up after a device has been activated/deactivated. For example,
                //(Abaci with CCO mode applied and the device activated, then deactivation the device 
                //The controller UI howb views are visible but there is no controller in the model 
                //since it was removed when the device was deactivated
                CleanUpModelViewsAfterSerialNumberStateChange(!this.IsActivated);
            }

            // A new model or parent drops the engravings and IR button collection held for the old
            // one, then re-applies button group templates to groups that have no programming.
            if (e.PropertyName == "ModelInfo" || e.PropertyName == "BelridorParent")
            {
                keypadButtonEngravings = null;
                irKeypadButtonModelViewCollection = null;
                CreatePresetsForButtonGroupTemplate();
                // When there is no link node to the communications master,
                // LinkNodeResponsibleForLinkAssignment keeps its previous value.
                if (LinkNodeToCommunicationsMasterDevice != null)
                {
                    LinkNodeResponsibleForLinkAssignment = LinkNodeModelView.GetModelView(LinkNodeToCommunicationsMasterDevice);
                }

                OnPropertyChanged(nameof(DeviceType));
            }

            // Whenever the CommunicationMode property is Modified
            // Update the link node
            if (e.PropertyName == "CommunicationMode")
            {
                // Runs on every CommunicationMode change, with no check of the old or new mode
                // here.
                UpdateLinkNodeONChaningTheCommunicationMode();
            }

            // For each switch-leg controller whose zone is a shade zone in a shade group, asks
            // that group to recompute whether all its shades have a power supply, then notifies
            // PowerSupplyOutputAssignedTo.
            if (e.PropertyName == "PowerSupplyOutputAssignedTo")
            {
                if (SwitchLegControllerModelViewCollection.Count > 0)
                {
                    foreach (SwitchLegControllerModelView controller in SwitchLegControllerModelViewCollection)
                    {
                        ShadeZoneModelView shade = controller.AssociatedZone as ShadeZoneModelView;
                        if (shade != null && shade.ShadeGroupAssignedTo != null)
                        {
                            shade.ShadeGroupAssignedTo.UpdateAreAllShadeAssignedToPowerSupply();
                        }
                    }
                }
                OnPropertyChanged(nameof(PowerSupplyOutputAssignedTo));
            }
        }

        /// <summary>
        /// Handles changes from the link node that is responsible for link assignment, and acts
        /// only on LinkAssignedTo.
        /// </summary>
        private void linkNodeResponsibleForLinkAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "LinkAssignedTo")
            {
                // Notifies this view and its parent; ParentModelView must be non-null.
                // AreAllContainedDevicesAssigned is raised by string literal, so it is not checked
                // by nameof.
                this.OnPropertyChanged(nameof(IsAssignedToLink));
                this.ParentModelView.OnPropertyChanged(nameof(AssignedTo));
                this.ParentModelView.OnPropertyChanged("AreAllContainedDevicesAssigned");
                this.ParentModelView.OnPropertyChanged(nameof(IsAssignable));
                // Only when the master device's link is an H48ShadeLink are the area's activated
                // zone and shade group lists notified as well.
                if (this.LinkToCommunicationsMasterDevice != null && this.LinkToCommunicationsMasterDevice.LinkType == LinkType.H48ShadeLink)
                {
                    this.AreaModelView.OnPropertyChanged("ActivatedZonesAndShadeGroups");
                    this.AreaModelView.OnPropertyChanged("ActivatedZones");
                }
            }
        }
        
        /// <summary>
        /// Checks the old value first: when it is true the decrement branch runs whatever the new
        /// value is; the increment branch runs only when the old value is false and the new value
        /// is true, and false to false does nothing.
        /// </summary>
        private void UpdateNumberOfActivatedDevices(bool oldIsActivatedValue, bool newIsActivatedValue)
        {
            if (oldIsActivatedValue == true)
            {
                // Requires LinkNodeOnControllingProcessor and its LinkAssignedTo to be set, as
                // both are dereferenced without checks.
                this.LinkNodeOnControllingProcessor.LinkAssignedTo.UpdateActivatedDevicesCount(-1);

                // For these device classes, deactivation also resets every addressed ballast
                // reached through this device's ballast links.
                if (DeviceClassType == DeviceClass.EcosystemStationUnidirectionalSerialKeypad ||
                    DeviceClassType == DeviceClass.TouchScreenCCL ||
                    DeviceClassType == DeviceClass.TouchScreenDaliHWq ||
                    DeviceClassType == DeviceClass.InternetServer ||
                    DeviceClassType == DeviceClass.UniversalDaliWithDcpsi ||
                    DeviceClassType == DeviceClass.UniversalEsnDaliWithDcpsi ||
                    DeviceClassType == DeviceClass.UniversalEsnDali ||
                    DeviceClassType == DeviceClass.ASDaliKeypad||
                    DeviceClassTypeExtensionMethods.IsUniversalEsnDali(this.DeviceClassType))
                {
                    foreach (LinkNodeModelView linkNode in this.LinkNodeModelViewCollection)
                    {
                        if ( linkNode.LinkAssignedTo != null && linkNode.LinkType.IsLinkTypeBallast())
                        {
                            foreach (LinkNodeModelView linkNodeOnOtherDevice in linkNode.LinkAssignedTo.LinkNodeModelViewCollection)
                            {
                                DeviceModelViewBase deviceView = linkNodeOnOtherDevice.DeviceModelView as DeviceModelViewBase;
                                // Only ballast devices whose link node is currently addressed are
                                // reset, to unaddressed with status None.
                                if ( deviceView != null && deviceView.IsBallast && linkNodeOnOtherDevice.IsBallastAddressed )
                                {
                                    linkNodeOnOtherDevice.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
                                }
                            }
                        }
                    }
                }

                // Shade devices also lower the area's activated shade count by one.
                if (this.IsShade == true)
                {
                    this.AreaModelView.UpdateTheNumberOfActivatedShades(-1);
                }
            }
            else if (newIsActivatedValue == true)
            {
                // Activation raises the link's count by one, then asks the link behind
                // LinkNodeResponsibleForLinkAssignment to raise its H48 link notifications; that
                // node must be set.
                this.LinkNodeOnControllingProcessor.LinkAssignedTo.UpdateActivatedDevicesCount(1);
                LinkNodeResponsibleForLinkAssignment.LinkAssignedTo.RaisePropertyChangeForH48Link();

                // Mirrors the shade decrement above.
                if (this.IsShade == true)
                {
                    this.AreaModelView.UpdateTheNumberOfActivatedShades(1);
                }
            }
        }

        /// <summary>
        /// Creates one new HVAC zone, and one switch leg of the given load type, for every
        /// switch-leg controller. Each leg is assigned to its controller only when the device has
        /// no zone control UIs; otherwise the zone and leg are still created but left unassigned to
        /// the controller.
        /// </summary>
        public void AddHVACZoneAndCorrespondingSwitchLeg(LoadType correspondingLoadType)
        {
            foreach (SwitchLegControllerModelView switchLegControllerModelView in this.SwitchLegControllerModelViewCollection)
            {
                // The zone name is made unique by the project from the area's name, so repeated
                // calls give distinct names.
                HVACZoneModelView hvacZone = (HVACZoneModelView)this.AreaModelView.AddNewHVACZoneModelView(ProjectModelView.GetInstance.GetUniqueNameForHVACZone(this.AreaModelView.Area.Name));
                SwitchLegModelView switchLeg = hvacZone.AddNewSwitchLegAndAssign(correspondingLoadType);

                //Till the time we have associated Hvac zone , we dont allows to use any other ui control
                //if no ucs is assigned than assigned hvac switchleg.
                if (this.ZoneControlUIModelViewCollection.Count == 0)
                {
                    switchLegControllerModelView.AssignSwitchLeg(switchLeg);
                }
            }
        }

        /// <summary>
        /// This api is particular for sRPM in closed loop mode
        /// </summary>
        public void AddPhantomHVACZoneAndCorrespondingSwitchLeg()
        {
            // Creates a new switch-leg controller first and hands it to the method below, so each
            // call adds both a controller and a phantom zone.
            AddPhantomHVACZoneAndCorrespondingSwitchLegToSwitchLegController(this.AddNewSwitchControllerToDevice());
        }

        /// <summary>
        /// This adds new switch controller to device
        /// </summary>
        /// <returns>SwitchLegControllerModelView</returns>
        public SwitchLegControllerModelView AddNewSwitchControllerToDevice()
        {
            // The domain device adds the controller; the collection's GetModelView returns the
            // view for that new domain object.
            return this.SwitchLegControllerModelViewCollection.GetModelView(this.Device.AddNewSwitchLegController());
        }

        /// <summary>
        /// This api attaches PhantomHVAc zone and correspondingSwitchLeg to switchleg controller
        /// </summary>
        /// <param name="slcMV"></param>
        public void AddPhantomHVACZoneAndCorrespondingSwitchLegToSwitchLegController(SwitchLegControllerModelView slcMV)
        {
            // Unlike AddHVACZoneAndCorrespondingSwitchLeg, the leg always uses
            // LoadType.PhantomHVAC and is always assigned to the given controller; slcMV must be
            // non-null.
            HVACZoneModelView hvacZone = this.AreaModelView.AddNewPhantomHVACZoneModelView(ProjectModelView.GetInstance.GetUniqueNameForHVACZone(this.AreaModelView.Area.Name));
            SwitchLegModelView switchLeg = hvacZone.AddNewSwitchLegAndAssign(LoadType.PhantomHVAC);
            slcMV.AssignSwitchLeg(switchLeg);
        }

        /// <summary>
        /// This acquires the block numbers for the dimmed RPM's based Link Type
        /// </summary>
        /// <param name="maxNumberOfSwitchLegs">Switch Leg</param>
        /// <param name="slotNumber">Slot Number /Panel Number</param>
        /// <returns>List<BlockNumber></returns>
        private static List<string> CreateBlockNumbersforDimmedRPM(int slotNumber, int maxNumberOfLoads)
        {
            // Produces maxNumberOfLoads load labels, one HVAC label for the slot, then
            // maxNumberOfLoads + 1 switch-leg labels. For slot 2 with 4 loads: labels numbered 5
            // to 8, one HVAC label with 2, then five switch-leg labels with 2, so 10 entries.
            List<string> blockNumberList = new List<string>();

            for (int switchLegIndex = 1; 
                switchLegIndex <= maxNumberOfLoads; ++switchLegIndex)
            {
                // Numbers continue across slots: slot 3 with 4 loads gives 9, 10, 11 and 12.
                int blockNumber = (slotNumber - 1) * maxNumberOfLoads + switchLegIndex;

                // The load key goes through GetValidStringKeyOnBasisOfLocation before lookup; the
                // HVAC and switch-leg keys below do not.
                blockNumberList.Add( VisualIdManager.GetManager().GetString(GetValidStringKeyOnBasisOfLocation(I18NStringKey.btAreaAssignmentDimmedDPM), blockNumber ) );
            }

            // fill the switched load
            blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btAreaAssignmentHVAC, slotNumber));

            //Fill in the switch leg controllers type by default has 2 slc
            for (int switchLegController = 1; switchLegController <= maxNumberOfLoads + 1; ++switchLegController)
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btHVACSwitchLegWithSlotNumber, slotNumber));
            
            return blockNumberList;
        }

        /// <summary>
        /// This acquires the block numbers for the Adaptive RPM
        /// </summary>
        /// <param name="maxNumberOfSwitchLegs">Switch Leg</param>
        /// <param name="slotNumber">Slot Number /Panel Number</param>
        /// <returns>List<BlockNumber></returns>
        private static List<string> CreateBlockNumbersforDPMAdpative(int slotNumber, int maxNumberOfLoads)
        {
            // Same layout and slot-offset numbering as CreateBlockNumbersforDimmedRPM, but with
            // the adaptive load key used as is and spkHVAC for the single slot label.
            List<string> blockNumberList = new List<string>();

            for( int switchLegIndex = 1;
                switchLegIndex <= maxNumberOfLoads; ++switchLegIndex )
            {
                int blockNumber = (slotNumber - 1) * maxNumberOfLoads + switchLegIndex;

                blockNumberList.Add( VisualIdManager.GetManager().GetString( I18NStringKey.btAreaAssignmentAdaptiveDPM, blockNumber ) );
            }

            // fill the switched load
            blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.spkHVAC, slotNumber));

            //Fill in the switch leg controllers type by default has 2 slc
            for (int switchLegController = 1; switchLegController <= maxNumberOfLoads + 1; ++switchLegController)
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btHVACSwitchLegWithSlotNumber, slotNumber));
            
            return blockNumberList;
        }

        /// <summary>
        /// This acquires the block numbers for the AFCIDRPMAdaptive
        /// </summary>
        /// <param name="maxNumberOfSwitchLegs">Switch Leg</param>
        /// <param name="slotNumber">Slot Number /Panel Number</param>
        /// <returns>List<BlockNumber></returns>
        private static List<string> CreateBlockNumbersforAFCIDPMAdaptive(int slotNumber, int maxNumberOfLoads)
        {
            // Reverses the usual order: the maxNumberOfLoads + 1 switch-leg labels come first,
            // then the slot-offset load labels, then one AFCI HVAC label for the slot. For slot 1
            // with 2 loads: three switch-leg labels, loads 1 and 2, then the HVAC label, so 6
            // entries.
            List<string> blockNumberList = new List<string>();

            //Fill in the switch leg controllers type by default has 2 slc
            for (int switchLegController = 1; switchLegController <= maxNumberOfLoads + 1; ++switchLegController)
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btHVACSwitchLegWithSlotNumber, slotNumber));

            for (int switchLegIndex = 1; switchLegIndex <= maxNumberOfLoads; ++switchLegIndex)
            {
                int blockNumber = (slotNumber - 1) * maxNumberOfLoads + switchLegIndex;

                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btAreaAssignmentDimmedDPMWithLoad, blockNumber));
            }

            // fill the switched load
            blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btAreaAssignmentAFCIHVACWithSlotNumber, slotNumber));

            return blockNumberList;
        }
        
        /// <summary>
        /// This acquires the block numbers for the DPMSwitching
        /// </summary>
        /// <param name="maxNumberOfSwitchLegs">Switch Leg</param>
        /// <param name="slotNumber">Slot Number /Panel Number</param>
        /// <returns>List<BlockNumber></returns>
        private static List<string> CreateBlockNumbersforDPMSwitching(int slotNumber, int maxNumberOfLoads)
        {
            //This Should Replicate the one in the Interface Module
            List<string> blockNumberList = new List<string>();

            // Load labels use switchLegIndex directly, so every slot gets 1 to maxNumberOfLoads
            // rather than the slot-offset numbers of the dimmed and adaptive lists.
            for (int switchLegIndex = 1; 
                switchLegIndex <= maxNumberOfLoads; ++switchLegIndex)
            {
                blockNumberList.Add( VisualIdManager.GetManager().GetString( I18NStringKey.btAreaAssignmentSwitchedDPM, switchLegIndex ) );
            }

            // fill the switched load
            blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.spkHVAC, slotNumber));
            
            //Fill in the switch leg controllers type by default has 2 slc
            for (int switchLegController = 1; switchLegController <= maxNumberOfLoads + 1; ++switchLegController)
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btHVACSwitchLegWithSlotNumber, slotNumber));
            
            return blockNumberList;
        }

        /// <summary>
        /// This acquires the block numbers for the Switched RPM
        /// </summary>
        /// <param name="maxNumberOfSwitchLegs">Switch Leg</param>
        /// <returns>List<BlockNumber></returns>
        private static List<string> CreateBlockNumbersforSwitchedRPM(int maxNumberOfLoads)
        {
            //This Should Replicate the one in the Interface Module
            List<string> blockNumberList = new List<string>();

            // Takes no slot: each load adds three labels in turn, switched load, HVAC and switch
            // leg, all with the same index. For 3 loads that is 9 entries.
            for (int switchLegIndex = 1; 
                switchLegIndex <= maxNumberOfLoads; ++switchLegIndex)
            {
                blockNumberList.Add(VisualIdManager.GetManager().GetString(GetValidStringKeyOnBasisOfLocation(I18NStringKey.btAreaAssignmentSwitchedRPM), switchLegIndex));
                blockNumberList.Add(VisualIdManager.GetManager().GetString(GetValidStringKeyOnBasisOfLocation(I18NStringKey.btAreaAssignmentHVAC), switchLegIndex));
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btHVACSwitchLegWithSlotNumber, switchLegIndex));
            }

            return blockNumberList;
        }

        /// <summary>
        /// This acquires the block numbers for the sqrMounted Modules BackingBox
        /// </summary>
        /// <param name="maxNumberOfSwitchLegs">Switch Leg</param>
        /// <returns>List<BlockNumber></returns>
        private static List<string> CreateBlockNumberForBreakerFeedDPMZeroToTen(int slotNumber, int maxNumberOfLoads)
        {
            //This Should Replicate the one in the Interface Module
            List<string> blockNumberList = new List<string>();
            // Each load first adds a "+n" and a "-n" pair, then the full adaptive list for the
            // slot is appended. For slot 1 with 2 loads: "+1", "-1", "+2", "-2", then six adaptive
            // labels, so 10 entries.
            for (int switchLegIndex = 1; switchLegIndex <= maxNumberOfLoads; ++switchLegIndex)
            {
                string positveIndex = "+" + switchLegIndex.ToString();
                string negativeIndex = "-" + switchLegIndex.ToString();
                blockNumberList.Add(positveIndex);
                blockNumberList.Add(negativeIndex);
            }
            blockNumberList.AddRange(CreateBlockNumbersforDPMAdpative(slotNumber, maxNumberOfLoads));
            return blockNumberList;
        }

        /// <summary>
        /// This acquires the block numbers for the motorized Installation 
        /// </summary>
        /// <returns>List<BlockNumber></returns>
        private static List<string> CreateBlockNumbersforMI()
        {
            List<string> blockNumberList = new List<string>();
            // Counts are fixed here rather than passed in, so the list always has 2 HVAC labels
            // followed by 3 switch-leg labels.
            int maxNumberOfLoads = 2;
            int motorCount = 3;
            for (int switchLegIndex = 1; switchLegIndex <= maxNumberOfLoads; ++switchLegIndex)
            {
                // string.Empty is passed as the format argument, so no slot or index number
                // appears in these labels.
                blockNumberList.Add(VisualIdManager.GetManager().GetString(GetValidStringKeyOnBasisOfLocation(I18NStringKey.btAreaAssignmentHVAC), string.Empty));
            }
            for (int switchLegIndex = 1; switchLegIndex <= motorCount; ++switchLegIndex)
            {
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btHVACSwitchLegWithSlotNumber, string.Empty));
            }
            return blockNumberList;
        }

        /// <summary>
        /// This acquires the block numbers for the Motor Load Types
        /// </summary>
        /// <param name="slotNumber">Slot Number /MotorPanel Number</param>
        /// <param name="modelAppearance">ModelAppearance value</param>
        /// <returns>List<BlockNumber></returns>
        private static List<string> CreateBlockNumbersforMotor(int slotNumber, int maxNumberOfLoads, object modelAppearance)
        {
            List<string> blockNumberList = new List<string>();
            
            // modelAppearance is an object: the kit type is told by its enum type. A value that
            // matches neither kit type gets only the switch-leg labels below.
            if (modelAppearance is ModelAppearanceType.DPMKits)
            {
                for (int switchLegIndex = 1; switchLegIndex <= maxNumberOfLoads; ++switchLegIndex)
                {
                    // DPM kits get each load number twice as plain text, then one HVAC label for
                    // the slot.
                    blockNumberList.Add(string.Format("{0}", switchLegIndex));
                    blockNumberList.Add(string.Format("{0}", switchLegIndex));
                }
                // fill the HVAC Zone for Motorized DPM
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.spkHVAC, slotNumber));
            }
            else if (modelAppearance is ModelAppearanceType.RPMKits)
            {
                for (int switchLegIndex = 1; switchLegIndex <= maxNumberOfLoads; ++switchLegIndex)
                {
                    // RPM kits get a switched-and-dimmed label and an HVAC label per load,
                    // numbered by load, then one location-adjusted HVAC label for the slot.
                    blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.sprSwitchedAndDimmedLoadWithSlotNumber, switchLegIndex));
                    blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.spkHVAC, switchLegIndex));
                }
                //fill the HVAC Zone for Motorized RPM
                blockNumberList.Add(VisualIdManager.GetManager().GetString(GetValidStringKeyOnBasisOfLocation(I18NStringKey.btAreaAssignmentHVAC),slotNumber));
            }
            // Always appended last, in every branch, as maxNumberOfLoads + 1 switch-leg labels for
            // the slot.
            for (int switchLegController = 1; switchLegController <= maxNumberOfLoads + 1; ++switchLegController)
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btHVACSwitchLegWithSlotNumber, slotNumber));
            
            return blockNumberList;
        }

        /// <summary>
        /// This acquires the block numbers for the Motor Load Types over AFCIDRP Panel
        /// </summary>
        /// <param name="slotNumber">Slot Number /MotorPanel Number</param>
        /// <returns>List<BlockNumber></returns>
        private static List<string> CreateBlockNumbersforMotorOnAFCIDRPPanel(int slotNumber, int maxNumberOfLoads)
        {
            // Same pieces as the RPM kit branch of CreateBlockNumbersforMotor but with the
            // switch-leg labels first, and the final HVAC key used without location adjustment.
            // For 2 loads: 3 switch-leg labels, 4 load labels, then 1 HVAC label, so 8 entries.
            List<string> blockNumberList = new List<string>();

            for (int switchLegController = 1; switchLegController <= maxNumberOfLoads + 1; ++switchLegController)
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btHVACSwitchLegWithSlotNumber, slotNumber));
            for (int switchLegIndex = 1; switchLegIndex <= maxNumberOfLoads; ++switchLegIndex)
            {
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.sprSwitchedAndDimmedLoadWithSlotNumber, switchLegIndex));
                blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.spkHVAC, switchLegIndex));
            }            
            //fill the HVAC Zone for Motorized RPM
            blockNumberList.Add(VisualIdManager.GetManager().GetString(I18NStringKey.btAreaAssignmentHVAC, slotNumber));
            
            return blockNumberList;
        }
        
        #endregion
    }
}
