/*
 * Holds a device's behaviour in the project model: swapping its model and the load interface on
 * one output, answering capability questions such as shade enclosure, wireless shade, backlight
 * control and link assignment, and collecting related objects such as sensors, remotely
 * controlling devices, owner link nodes and digital links. Children read from storage are routed
 * by object type into the matching child collection or single-child slot through LoadChildInternal
 * and LoadItemInternal, and an unexpected type aborts the load with an exception. Most queries
 * read the shared ModelInfo and those child collections, so their answers reflect whatever has
 * been loaded or assigned up to that point. InitializeDefaultValuesFromPreference seeds backbox,
 * keypad-family and backlight defaults from project preferences.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Globalization;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.CoreInfrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>, IComponentParent, IBleapActivatableObject, IActivatableObject, IBelridorCloudSyncable, IMyProjectSyncable, ILinkAssignable, IRemoteAreaControllable, IQuotableProduct, IConfigurableProduct
    {
        #region Internal Methods

        /**
         * Update model info for correponding device, including parent device description, for correpsonding switch leg.
         */
        internal void UpdateLoadInterfaceForDeviceInternal(uint outputNumber, ModelInfo newModelInfo, ModelInfo loadInterface, int loadInterfaceQty)
        {
            // The model is swapped only when a model with a different Id is supplied; passing null
            // or the same model keeps the current buttons, and only the load interface below is
            // updated.
            if (newModelInfo != null && newModelInfo.Id != ModelInfo.Id)
            {
                // Captured before reassignment so that recreating the buttons can take the
                // previous model into account.
                ModelInfo oldModelInfo = ModelInfo;
                // Computed from the current model toward the new one and stored in
                // buttonMappingInfo before any child button is torn down.
                this.buttonMappingInfo = ModelInfo.FetchButtonMappingInfo(newModelInfo);

                // Buttons and button groups are deleted before the swap and recreated after it, so
                // no button belonging to the old model survives under the new one.
                DeleteChildButtonAndButtonGroups(true, newModelInfo);
                // Events are suppressed only around the assignment itself; the change
                // notifications for the model are raised explicitly below, once the button tree
                // has been rebuilt.
                SuppressEvent = true;
                ModelInfo = newModelInfo;
                SuppressEvent = false;
                CreateChildButtonAndButtonGroups(true, this.ModelInfo, oldModelInfo);
                // A new model also changes the model number and the description, so all three
                // notifications are raised and the device is marked dirty.
                this.RaisePropertyChangeAndMarkDirty("ModelInfo");
                this.RaisePropertyChangeAndMarkDirty("BelridorModelNumber");
                this.RaisePropertyChangeAndMarkDirty("Description");
            }

            // With a load interface given, the caller's quantity is replaced by a precomputed
            // result when the output's controller has an assigned switch leg; otherwise the
            // quantity passed in is kept.
            if (loadInterface != null)
            {
                if (ChildSwitchLegControllers.FirstOrDefault(swlc => swlc.OutputNumber == outputNumber).AssignedSwitchLeg != null)
                {
                    // With a single switch leg controller the quantity comes from
                    // SingleSWLCLoadInterfaceResults; with several, the results are keyed by
                    // output number, e.g. output 2 reads MultiSWLCLoadInterfaceResult[2], and the
                    // entry whose model matches loadInterface supplies the quantity.
                    if (this.ChildSwitchLegControllers.Count == 1)
                        loadInterfaceQty = SingleSWLCLoadInterfaceResults.First(r => r.LoadInterfaceModelInfo == loadInterface).LoadInterfaceQuantity;
                    else
                        loadInterfaceQty = MultiSWLCLoadInterfaceResult[(ushort)outputNumber].First(r => r.LoadInterfaceModelInfo == loadInterface).LoadInterfaceQuantity;
                }
            }

            // Only the first controller with a matching output number is updated; the method
            // returns right after it.
            foreach (SwitchLegController childController in ChildSwitchLegControllers)
            {
                if (childController.OutputNumber == outputNumber)
                {
                    // This to handle that we remove ballast interface when changing the ballast.
                    // for now we dont need to handle the same case when we remove load interfaces in SingleLoadInterface addition
                    // as all the load interfaces default null input for them
                    if (childController.AssignedSwitchLeg == null && this.ObservableZoneControlUIs.Count > 0)
                    {
                        // Pairs the unassigned controller with its zone control UI so the ballast
                        // interface on the first switch leg of that UI's zone can be cleared.
                        ZoneControlUI zoneCtrlUI = ObservableZoneControlUIs.First(zoneCtrlUI => zoneCtrlUI.AssociatedSwitchLegController == childController);
                        if (zoneCtrlUI.AssignedZone != null && zoneCtrlUI.AssignedZone.GetAssignedSwitchLegs().Any())
                            zoneCtrlUI.AssignedZone.GetAssignedSwitchLegs().First().BallastInterface = null;
                    }
                    // If no controller carries the requested output number, the loop ends and
                    // nothing is updated.
                    childController.UpdateLoadInterface(loadInterface, loadInterfaceQty);
                    return;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// True when any connection of this device sits under a different Area ancestor than the
        /// device itself; a device with no Area ancestor is compared against null.
        /// </summary>
        public bool IsDeviceHasAcrossAreaAssignment()
        {
            Area areaBelongsToDevice = GetAncestorObject(ObjectType.Area) as Area;
            return ConnectionsFetcher.GetConnections(this).Any(conn => conn.GetAncestorObject(ObjectType.Area) != areaBelongsToDevice);
        }

        /// <summary>
        /// Only the five listed enclosure types count; a model without enclosure info is never
        /// treated as a shade enclosure.
        /// </summary>
        public bool IsShadeEnclosureDevice()
        {
            if (this.ModelInfo.EnclosureDeviceInfo != null)
            {
                if (ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ShadeEnclosureOneDriveMotor ||
                    ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.WirelessShade ||
                    ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ShadeEnclosureThreeDriveMotor ||
                    ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ShadeEnclosureAC ||
                    ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.WirelessControls)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The null-conditional chain yields false when ModelInfo or its enclosure info is missing,
        /// since null is unequal to both enum values; both accepted types are also accepted by
        /// IsShadeEnclosureDevice.
        /// </summary>
        public bool IsWirelessShadeDevice()
        {
            return ModelInfo?.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.WirelessShade ||
                   ModelInfo?.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.WirelessControls;
        }

        /// <summary>
        /// Gathers sensors from sensor connections, then device-sensor associations, then, when
        /// asked, links this device owns; the Contains checks keep each sensor once in first-seen
        /// order. SensorTypes.None means no filter; otherwise a sensor passes when its type flags
        /// share any bit with sensorTypes, so a filter made of two flags accepts a sensor carrying
        /// only one of them.
        /// </summary>
        public ReadOnlyCollection<Sensor> GetAssignedSensors(SensorTypes sensorTypes, bool includeSensorOnLink)
        {
            List<Sensor> assignedSensors = new List<Sensor>();
            foreach (SensorConnection child in ChildSensorConnections)
            {
                foreach (Sensor sensor in child.GetAssignedSensors())
                {
                    if (!assignedSensors.Contains(sensor) && (sensorTypes == SensorTypes.None || ((sensor.SensorInfo.SensorTypes & sensorTypes) != 0)))
                    {
                        assignedSensors.Add(sensor);
                    }
                }
            }

            // Palladiom QS Processors
            foreach (DeviceSensorAssociation deviceSensorAssociation in ChildDeviceSensorAssociations) 
            {
                // Associations whose sensor is unset are skipped.
                if (deviceSensorAssociation.AssociatedSensor != null 
                    && !assignedSensors.Contains(deviceSensorAssociation.AssociatedSensor) 
                    && (sensorTypes == SensorTypes.None || ((deviceSensorAssociation.AssociatedSensor.SensorInfo.SensorTypes & sensorTypes) != 0)))
                {
                    assignedSensors.Add(deviceSensorAssociation.AssociatedSensor);
                }
            }

            // Only links where this device's node is the link owner contribute, so a device merely
            // attached to another device's link does not pull in that link's sensors; the type
            // filter is passed through to the link's own query.
            if (includeSensorOnLink)
            {
                foreach (LinkNode linkNode in ChildLinkNodes)
                {
                    if (linkNode.LinkAssignedTo != null && linkNode.LinkNodeInfo.IsLinkOwner)
                    {
                        foreach (var sensor in linkNode.LinkAssignedTo.GetAssignedSensorsOnLink(sensorTypes, true))
                        {
                            if (!assignedSensors.Contains(sensor))
                                assignedSensors.Add(sensor);
                        }
                    }
                }
            }

            // A read-only wrapper over a list built on each call, so callers cannot add to it.
            return assignedSensors.AsReadOnly();
        }

        /// <summary>
        /// Convenience overload that always includes sensors on links this device owns.
        /// </summary>
        public ReadOnlyCollection<Sensor> GetAssignedSensors(SensorTypes sensorTypes)
        {
            return GetAssignedSensors(sensorTypes, true);
        }

        /// <summary>
        /// Enclosure info takes precedence over control station info; within each, a device with no
        /// power supply outputs is classed as drawing power and one with outputs as supplying it. A
        /// model with neither kind of info yields Unknown.
        /// </summary>
        public LinkAssignedItemType LinkAssignedItemType
        {
            get
            {
                LinkAssignedItemType linkedItemType = LinkAssignedItemType.Unknown;
                if (this.ModelInfo.EnclosureDeviceInfo != null)
                {
                    if (this.ObservablePowerSupplyOutputs.Count == 0)
                    {
                        linkedItemType = LinkAssignedItemType.EnclosurePowerDrawing;
                    }
                    else
                    {
                        linkedItemType = LinkAssignedItemType.EnclosurePowerSupply;
                    }
                }
                else if (this.ModelInfo.ControlStationDeviceInfo != null)
                {
                    if (this.ObservablePowerSupplyOutputs.Count == 0)
                    {
                        linkedItemType = LinkAssignedItemType.ControlStationPowerDrawing;
                    }
                    else
                    {
                        linkedItemType = LinkAssignedItemType.ControlStationpowerSupply;
                    }
                }
                return linkedItemType;
            }
        }

        /// <summary>
        /// A control station that supports remote zones reports the devices driving the switch legs
        /// in its remote zones; any other non-processor reports the devices whose zone control UIs
        /// remotely control its assigned zones, and other processors get an empty list. A device is
        /// reported only when its link node to the communications master is assigned to a link, and
        /// no duplicate filtering is applied.
        /// </summary>
        public IList<ILinkAssignable> GetRemotelyAssignedDevices()
        {
            IList<ILinkAssignable> linkAssignableList = new List<ILinkAssignable>();
            if (ModelInfo.ControlStationDeviceInfo != null && ModelInfo.ControlStationDeviceInfo.SupportsRemoteZones)
            {
                foreach (var zoneControlUI in ObservableZoneControlUIs)
                {
                    if (zoneControlUI.IsRemoteZone && zoneControlUI.AssignedZone != null)
                    {
                        foreach (var switchLeg in zoneControlUI.AssignedZone.GetAssignedSwitchLegs())
                        {

                            DomainDeviceBase domainDevice = null;
                            if (switchLeg.ZonableControllerAssignedTo != null)
                            {
                                // Walks from the switch leg's controller to its parent device and
                                // then to that device's communications master, which is the device
                                // that gets reported.
                                domainDevice = switchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
                                domainDevice = domainDevice.CommunicationsMasterDevice;
                                if (domainDevice.LinkNodeToCommunicationsMasterDevice != null && domainDevice.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo != null)
                                {
                                    linkAssignableList.Add(domainDevice);
                                }
                            }
                        }
                    }
                }
            }
            else if (!IsProcessor)
            {
                DomainDeviceBase remotelyAssignedDevice = null;
                foreach (Zone zone in GetAssignedZones())
                {
                    foreach (ZoneControlUI zoneControlUI in zone.GetRemotelyAssignedZoneControlUIs())
                    {
                        remotelyAssignedDevice = zoneControlUI.BelridorParent as DomainDeviceBase;
                        if (remotelyAssignedDevice.LinkNodeToCommunicationsMasterDevice != null && remotelyAssignedDevice.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo != null)
                        {
                            linkAssignableList.Add(remotelyAssignedDevice);
                        }
                    }
                }
            }
            return linkAssignableList;
        }

        /// <summary>
        /// Returns only the id and applies no project model filter, unlike
        /// GetAvailableOptionModelInfo.
        /// </summary>
        public uint? GetAvailableOptionModelInfoId(AvailableOptionalModelType availableOptionalModelType)
        {
            // Retrieving id = provided the available option type exists for this device
            return ModelInfo.GetAvailableOptionModelInfoId(availableOptionalModelType);
        }

        /// <summary>
        /// Goes through GetAvailableOptionModelInfo, so an option that exists for the model but
        /// fails the project's model filter counts as unsupported.
        /// </summary>
        public bool DoesSupportAvailableOption(AvailableOptionalModelType availableOptionalModelType)
        {
            return GetAvailableOptionModelInfo(availableOptionalModelType) != null;
        }

        public ModelInfo GetAvailableOptionModelInfo(AvailableOptionalModelType availableOptionalModelType)
        {
            ModelInfo modelInfo = null;

            // Retrieving id = provided the available option type exists for this device
            uint? optionModelInfoId = ModelInfo.GetAvailableOptionModelInfoId(availableOptionalModelType);

            // Without an id the model has no such option, and null is returned without asking the
            // model info controller.
            if (optionModelInfoId.HasValue)
            {
                // Fetching the modelinfo based on the returned id
                modelInfo = ModelInfoController.GetController().GetModelInfo(optionModelInfoId.Value);

                // Considering model filter, if the model is not part of the filtered list, we can return null indicating unavailable
                if (!(Project.Fetch().IsModelFiltered(modelInfo)))
                {
                    modelInfo = null;
                }
            }

            return modelInfo;
        }

        /// <summary>
        /// Tells whether KeypadDevice has the FaceplateSystem with Advanced Backlight Capabilities  
        /// </summary>
        /// <returns>Returns true if the Faceplate System supports Advanced Backlight.</returns>
        public bool GetCanChangeBacklightAtButtonLevel()
        {
            // Without a keypad button that supports backlight level change the answer is false,
            // and none of the later checks can turn it on.
            bool canChangeBackLightAtButtonLevel = this.FirstKeypadButtonWithBacklightLevelChangeSupport != null;

            if (canChangeBackLightAtButtonLevel && ModelInfo != null && ModelInfo.FamilyCategoryInfoList.Count > 0)
            {
                // Only the first family category is consulted; a family that passes IsHWIKeypad,
                // or any family listed below, rules out button-level backlight changes.
                canChangeBackLightAtButtonLevel = !ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsHWIKeypad();
                if (canChangeBackLightAtButtonLevel)
                {
                    switch (ModelInfo.FamilyCategoryInfoList[0].FamilyType)
                    {
                        case FamilyType.EngraverSeetouchAssembly:
                        case FamilyType.RearSeetouch:
                        case FamilyType.Palladiom:
                        case FamilyType.PalladiomKeypad:
                        case FamilyType.Motif:
                        case FamilyType.StelproKeypadSeries:
                        case FamilyType.RadioRa3TuneUp:
                        case FamilyType.RadioRA3MotionWall:
                        case FamilyType.RadioRa3Timeclock:
                        case FamilyType.RadioRa3Positioning:
                        case FamilyType.QsInRwallAccessory:
                            canChangeBackLightAtButtonLevel = false;
                            break;
                    }
                }
            }

            // A second veto by control station device type; like the family check it can only
            // clear the result, never set it.
            if (canChangeBackLightAtButtonLevel && this.ModelInfo != null && this.ModelInfo.ControlStationDeviceInfo != null)
            {
                switch (ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType)
                {
                    case ControlStationDeviceType.ClearConnectType:
                    case ControlStationDeviceType.Herschel:
                    case ControlStationDeviceType.FlipOverSlipOverMechanism:
                    case ControlStationDeviceType.HomeworksQsRfDart:
                        canChangeBackLightAtButtonLevel = false;
                        break;
                }
            }
            
            return canChangeBackLightAtButtonLevel;
        }

        /// <summary>
        /// Tells whether KeypadDevice has the FaceplateSystem with Advanced Backlight Capabilities  
        /// </summary>
        /// <returns>Returns true if the Faceplate System supports Advanced Backlight.</returns>
        public bool GetCanChangeBacklightLevel()
        {
            // Same starting point as the button-level check: a capable button must exist for the
            // answer to start as true.
            bool canChangeBackLightLevel = this.FirstKeypadButtonWithBacklightLevelChangeSupport != null;

            if (canChangeBackLightLevel && ModelInfo != null && ModelInfo.FamilyCategoryInfoList.Count > 0)
            {
                if (canChangeBackLightLevel)
                {
                    // These families lose device-level backlight changes even though a capable
                    // button exists.
                    switch (ModelInfo.FamilyCategoryInfoList[0].FamilyType)
                    {
                        case FamilyType.ControlsWithTwoLevelsOfNightlightElectiveBacklight:
                        case FamilyType.Palladiom:
                        case FamilyType.PalladiomKeypad:
                        case FamilyType.G3WallpodWithTwoLevelsOfNightlightElectiveBacklight:
                        case FamilyType.G3WallpodWithTwoLevelsOfNightlightElectiveBacklightAndIcriEnabled:
                        case FamilyType.G3WallpodWithTwoLevelsOfNightlightElectiveBacklightCcaAmUsa:
                        case FamilyType.G3WallpodWithTwoLevelsOfNightlightElectiveBacklightIcriEnabledUsaCanadaAmb:
                        case FamilyType.G3VivePlus:
                        case FamilyType.IO6Keypad:
                            canChangeBackLightLevel = false;
                            break;
                    }
                }
            }

            if (canChangeBackLightLevel && this.ModelInfo != null && this.ModelInfo.ControlStationDeviceInfo != null
                && this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo != null)
            {
                // Runs only while the result is still true, so comparing the faceplate system can
                // clear it but never set it back on.
                canChangeBackLightLevel = !(ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Herschel);
            }

            // This override runs after every veto: when the control station type passes IsSeeTouch
            // and the configured product type passes IsRadioRa3Product, the result is forced to
            // true even if no capable button exists or a family check cleared it.
            if (this.ModelInfo?.ControlStationDeviceInfo != null && (this.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsSeeTouch()) && (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product()))
                canChangeBackLightLevel = true;

            return canChangeBackLightLevel;
        }

        /// <summary>
        /// Retrieves the description of the device based on culture code. If culture is not provided or is invalid, it returns the description in English-US, as this is the default culture used most often.
        /// </summary>
        /// <param name="culture">The culture to be used to retreive the device description</param>
        public virtual string GetDeviceDescription(CultureInfo culture = null)
        {
            // Custom QS keypads take precedence over custom devices, and only plain devices use
            // the model's description; both custom branches cast to ControlStationDevice, and the
            // template branch does not use the culture.
            string description = string.Empty;

            if (IsCustomQSKeypad)
            {
                description = (this as ControlStationDevice).GetCustomDescription(culture);
            }
            else if (IsCustomDevice)
            {
                description = (this as ControlStationDevice).AssociatedTemplate.Description;
            }
            else
            {
                description = this.ModelInfo.GetModelInfoDescription(culture);
            }

            return description;
        }

        /// <summary>
        /// SensorTypes.None with the default overload checks every assigned sensor, including those
        /// on links this device owns.
        /// </summary>
        public bool HasAssignedIncompatibleSensorsWithLink(LinkInfo linkInfo)
        {
            return this.GetAssignedSensors(SensorTypes.None).Any(sensor => sensor.IsIncompatibleWithLinkType(linkInfo.LinkType));
        }

        /// <summary>
        /// Same collection as the link check, tested against a device model id instead of a link
        /// type.
        /// </summary>
        public bool HasAssignedIncompatibleSensorsWithDevice(uint deviceModelInfoId)
        {
            return this.GetAssignedSensors(SensorTypes.None).Any(sensor => sensor.IsIncompatibleWithDevice(deviceModelInfoId));
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// A device with a link node to its communications master defers to that node's
        /// compatibility check. Any other device qualifies only for PowerLine or Harmony links, and
        /// only when its model has power supply info and it is not a device-specific plug-in power
        /// supply.
        /// </summary>
        internal bool CanBeAssignedToLink(LinkType linkType)
        {
            if (LinkNodeToCommunicationsMasterDevice != null)
            {
                return LinkNodeToCommunicationsMasterDevice.IsCompatibleWithLinkType(linkType);
            }
            else
            {
                //non-link master devices can be assigned to link under certain conditions
                return ((linkType == LinkType.PowerLine) ||
                        (linkType == LinkType.Harmony)) && !this.IsDeviceSpecificPluginPowerSupply && this.ModelInfo.PowerSupplyInfo != null;
            }
        }

        /// <summary>
        /// The base version sends the name unchanged; being virtual, derived device types may
        /// override it.
        /// </summary>
        internal virtual string PrepareDeviceNameForTransfer()
        {
            return Name;
        }
        #endregion

        /// <summary>
        /// Routes each loaded child by ObjectType into its collection or single-child slot; several
        /// types share a destination, e.g. the four zone kinds all load into ChildZoneControlUIs
        /// and the eight sensor connection kinds into ChildSensorConnections. Each cast relies on
        /// the child's runtime type matching its ObjectType, and any type not listed throws, so a
        /// new child type must be routed here.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.PowerSupplyLinkAssociation:
                    ChildPowerSupplyLinkAssociations.LoadItem((PowerSupplyLinkAssociation)child);
                    break;

                case ObjectType.AvailableOption:
                    ChildAvailableOptions.LoadItem((AvailableOption)child);
                    break;

                case ObjectType.PowerSupplyOutput:
                    ChildPowerSupplyOutputs.LoadItem((PowerSupplyOutput)child);
                    break;

                case ObjectType.Button:
                    ChildButtons.LoadItem((KeypadButton)child);
                    break;

                case ObjectType.ButtonGroup:
                    ChildButtonGroups.LoadItem((ButtonGroup)child);
                    break;

                case ObjectType.DeviceSensorAssociation:
                    ChildDeviceSensorAssociations.LoadItem((DeviceSensorAssociation)child);
                    break;

                case ObjectType.Zone:
                case ObjectType.BallastZone:
                case ObjectType.PoweSupplyOutputZncZone:
                case ObjectType.ClcOutputZone:
                    ChildZoneControlUIs.LoadItem((ZoneControlUI)child);
                    break;

                case ObjectType.RemoteSwitchLegController:
                    // Single-child slots hold one object each; Set fills the slot rather than
                    // appending to a collection.
                    this.RemoteSwitchLegControllerSingleChild.Set((RemoteSwitchLegController)child);
                    break;

                case ObjectType.SceneController:
                    this.SceneControllerSingleChild.Set((SceneController)child);
                    break;

                case ObjectType.Led:
                    ChildLeds.LoadItem((Led)child);
                    break;

                case ObjectType.ShortFormPropertyAddressMap:
                    ChildShortFormPropertyAddressMaps.LoadItem((ShortFormPropertyAddressMap)child);
                    break;

                case ObjectType.DaliEmergencySwitchLegController:
                    // DALI emergency controllers load into the same ChildSwitchLegControllers
                    // collection as the other switch leg controller kinds below.
                    ChildSwitchLegControllers.LoadItem((DaliEmergencySwitchLegController)child);
                    break;

                case ObjectType.TelnetPort:
                    ChildTelnetPorts.LoadItem((TelnetPort)child);
                    break;

                case ObjectType.IOBoxOutput:
                case ObjectType.RemoteSwitchLegController2:
                case ObjectType.PoweSupplyOutputZncSwitchLeg:
                case ObjectType.ClcOutputSwitchLeg:
                case ObjectType.SwitchLegController:
                case ObjectType.MultipleSwitchLegController:
                    ChildSwitchLegControllers.LoadItem((SwitchLegController)child);
                    break;

                case ObjectType.KeypadController:
                    this.KeypadControllerSingleChild.Set((KeypadController)child);
                    break;

                case ObjectType.ContextSensitiveSensorConnection:
                case ObjectType.DaylightSensorConnection:
                case ObjectType.OccupancySensorConnection:
                case ObjectType.SensorConnection:
                case ObjectType.OccupancySensorConnection2:
                case ObjectType.ContextSensitiveSensorConnection2:
                case ObjectType.DaylightSensorConnection2:
                case ObjectType.TemperatureSensorConnection:
                    ChildSensorConnections.LoadItem((SensorConnection)child);
                    break;

                case ObjectType.CyanMagentaYellowKeyColorTable:
                    ChildCyanMagentaYellowKeyColorTables.LoadItem((CyanMagentaYellowKeyColorTable)child);
                    break;

                case ObjectType.IntegrationPortController:
                    ChildIntegrationPortControllers.LoadItem((IntegrationPortController)(child));
                    break;

                case ObjectType.IntegrationPort:
                    ChildIntegrationPorts.LoadItem((IntegrationPort)(child));
                    break;

                case ObjectType.RemoteAreaDomainObjectAssociation:
                    ChildRemoteAreaAssociationList.LoadItem((RemoteAreaDomainObjectAssociation)child);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.LoadChildInvalidChildType, typeof(Domain).ToString());
            }
        }

        /// <summary>
        /// Kept apart from child loading: only timeclock associations are accepted as loaded items,
        /// and any other type throws.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.TimeclockAssignableObjectAssociation:
                    TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)child);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.LoadItemInvalidChildType, typeof(Domain).ToString());
            }
        }
        /// <summary>
        /// Returns null rather than an empty collection when GetLinkNodes returns null; otherwise
        /// only owner nodes assigned to a link of the requested type, copied into a list at call
        /// time.
        /// </summary>
        public ReadOnlyCollection<LinkNode> GetOwnerLinkNodes(LinkType linkType)
        {
            ReadOnlyCollection<LinkNode> linkNodes = GetLinkNodes();
            if (linkNodes != null)
            {
                return linkNodes.Where(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && (linkNode.LinkAssignedTo != null) && (linkNode.LinkAssignedTo.LinkInfo.LinkType == linkType)).ToList().AsReadOnly();
            }
            return null;
        }

        /// <summary>
        /// Returns null when there are no link nodes or every node is a link owner.
        /// </summary>
        public LinkNode GetFirstNonOwnerLinkNode()
        {
            return GetLinkNodes().FirstOrDefault(ln => !ln.LinkNodeInfo.IsLinkOwner);
        }

        /// <summary>
        /// A deferred query, evaluated on enumeration, so it reflects link assignments at that
        /// moment; only owner nodes whose link type passes IsLinkTypeBallast yield their link.
        /// </summary>
        public IEnumerable<Link> GetDigitalLinks()
        {
            return from linkNode in GetLinkNodes()
                   where linkNode.LinkAssignedTo != null && linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType.IsLinkTypeBallast()
                   select linkNode.LinkAssignedTo;
        }

        /// <summary>
        /// Applies the backbox option, then the backbox preference for three specific families,
        /// then exactly one family-specific keypad initializer, falling back to the backlight level
        /// preference for any other device.
        /// </summary>
        [SuppressMessage(Rules.DontComment, Rules.RemovedLater, Justification = Rules.ItsOkay)]
        internal void InitializeDefaultValuesFromPreference()
        {
            //Backbox option
            AddBackBoxOptionFromPreference();

            // The feature option comes from the project preferences through DomainObjectBase,
            // while the backlight fallback below reads PreferenceManager.Instance.
            PreferenceDomainObjectBase prefControlStationFeatureOption = DomainObjectBase.GetProjectPreference(PreferenceInfoType.ControlStationFeatureOption);
            if (prefControlStationFeatureOption != null && this.ModelInfo.FamilyCategoryInfoList.Count > 0)
            {
                // Only these three first-family types apply the feature option; it is skipped when
                // the preference is missing or the model has no family category.
                if (this.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.Minidim6MakerSeetouchAssemblyWithIco ||
                    this.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.Minidim7MakerSeetouchAssemblyWithIco ||
                    this.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.Minidim8MakerSeetouchAssemblyWithIco)
                {
                    InitializeBackBoxPreference(prefControlStationFeatureOption);
                }
            }

            // The branches are exclusive and tested in this order, so a model matching more than
            // one check gets only the first initializer.
            if (IsGrafikT)
            {
                InitializeGrafikTPreference();
            }
            else if (ModelInfo.IsPalladiomKeypad())
            {
                InitializePalladiomKeypadPreference();
            }
            else if (ModelInfo.IsAlisseKeypad())
            {
                InitializeAlisseKeypadPreference();
            }
            else if (ModelInfo.IsRFDartKeypad())
            {
                InitializeRFDarterKeypadPreference();
            }
            else if (ModelInfo.IsViertiKeypad())
            {
                InitializeViertiKeypadPreference();
            }
            else
            {
                // Other devices take the backlight level preference, cast to int, only when a
                // button supports backlight level change; otherwise backlightLevel keeps its
                // current value.
                PreferenceDomainObjectBase prefDomainObject = PreferenceManager.Instance.GetPreference(PreferenceInfoType.BackLightLevel);
                if (prefDomainObject != null && FirstKeypadButtonWithBacklightLevelChangeSupport != null)
                {
                    this.backlightLevel = (int)prefDomainObject.PreferenceValue;
                }
            }
        }
    }
}
