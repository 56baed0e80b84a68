/*
 * Partial piece of a control-station device domain object that plugs it into the association
 * framework, answers connection queries, and exchanges instance data. Each association (template,
 * processor system, PoE port) hands get, set, unassign and load delegates to
 * AssociationCallbackMethods. The set paths raise property change and mark the object dirty, and
 * the template and PoE load paths only assign, so loading from storage leaves the object clean.
 * Connection members gather sensors, associated sensor devices, switch-leg fixture assignments,
 * and the power supply output and PoE port links. The serial number and its state fall back to a
 * verified sensor when the device's own value is not verified.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Belridor control station: Control station device maintains the physical device details of a control stations, also does frequent communications with the processor system for device discovery,
    /// device firmware upgrades e.t.c
    /// </summary>
    public partial class ControlStationDevice : DomainDeviceBase,
                                                IDeviceTemplateUser, ITemplateUser, IFinishedGood, IAreaBasedAssignableObject,
                                                IConnectableOwner, IConnectionOwner, IPoEPortConnectable, IConnectable, IAutoAssociatedController,
                                                IEngravableItem, IPersonalizableItem, IPresenceDetectionGroupIndicator, IInstanceDataProvider<ControlStationDeviceInstanceData>,
                                                IAssociationObject<ControlStationDevice, ProcessorSystem>, IAssociationObject<IPoEPortConnectable, PoEPort>
    {
        #region IDeviceTemplateUser Members

        /// <summary>
        /// The unassign delegate is chosen when this is called: the template assigned at that
        /// moment supplies UnassignTemplateUser, otherwise the framework's null delegate is used,
        /// so a later template change does not rebind it.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<IDeviceTemplateUser, DeviceTemplateReadOnly> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedTemplate, SetAssociatedTemplate,
                (AssociatedTemplate == null) ? callbackMethods.NullUnassignDelegate : AssociatedTemplate.UnassignTemplateUser, LoadAssociatedTemplate);
        }
        
        /// <summary>
        /// Set path used by the association framework; it acts only on a real change, then
        /// notifies, marks dirty and keeps per-floor usage counts balanced.
        /// </summary>
        private void SetAssociatedTemplate(DeviceTemplateReadOnly newDeviceTemplateReadOnly)
        {
            if (AssociatedTemplate != newDeviceTemplateReadOnly)
            {
                DeviceTemplateReadOnly oldDeviceTemplateReadOnly = AssociatedTemplate;
                AssociatedTemplate = newDeviceTemplateReadOnly;
                RaisePropertyChangeAndMarkDirty(nameof(AssociatedTemplate));

                // Usage counts are keyed by the default parent floor's id. For example, old
                // template A, new template B, floor 7: A's count for 7 goes down by one and B's
                // goes up by one. With no floor, neither count changes.
                GraphicalSheet floor = DefaultParentFloor;
                if (floor != null)
                {
                    //Manage template usage count
                    if (oldDeviceTemplateReadOnly != null)
                    {
                        oldDeviceTemplateReadOnly.TemplateUsersCountOnFloors.Decrement(floor.Id);
                    }
                    if (newDeviceTemplateReadOnly != null)
                    {
                        // AssociatedTemplate already holds newDeviceTemplateReadOnly here, because
                        // it was assigned above.
                        AssociatedTemplate.TemplateUsersCountOnFloors.Increment(floor.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Load path: assigns only, with no change notification, no dirty marking and no
        /// usage-count update.
        /// </summary>
        private void LoadAssociatedTemplate(DeviceTemplateReadOnly newAssociatedTemplate)
        {
            if (AssociatedTemplate != newAssociatedTemplate)
            {
                AssociatedTemplate = newAssociatedTemplate;
            }
        }

        #endregion

        #region IAreaBasedAssignableObject Members

        /// <summary>
        /// Created on first access to an area event or notification, then reused, so every
        /// subscriber and notification goes through the same helper instance.
        /// </summary>
        private AreaBasedAssignableObject AssignableObjectHelper
        {
            get
            {
                if (assignableObjectHelper == null)
                {
                    assignableObjectHelper = new AreaBasedAssignableObject(this);
                }
                return assignableObjectHelper;
            }
        }

        /// <summary>
        /// Returns at most one area, the nearest ancestor of area type, or an empty read-only list
        /// when there is none. The cast assumes that ancestor is an Area.
        /// </summary>
        public ReadOnlyCollection<Area> GetAssociatedAreas()
        {
            List<Area> associatedAreas = new List<Area>();
            Area parentArea = (Area)GetAncestorObject(ObjectType.Area);
            if (parentArea != null)
            {
                associatedAreas = new List<Area> { parentArea };
            }
            return associatedAreas.AsReadOnly();
        }

        /// <summary>
        /// Explicit implementation forwards subscriptions to the helper, so handlers are stored on
        /// the helper and not on this object.
        /// </summary>
        event AreaAssociated IAreaBasedAssignableObject.AreaAssociatedEvent
        {
            add { AssignableObjectHelper.AreaAssociatedEvent += value; }
            remove { AssignableObjectHelper.AreaAssociatedEvent -= value; }
        }

        event AreaUnassociated IAreaBasedAssignableObject.AreaUnAssociatedEvent
        {
            add { AssignableObjectHelper.AreaUnAssociatedEvent += value; }
            remove { AssignableObjectHelper.AreaUnAssociatedEvent -= value; }
        }

        public void OnAreaAssociated(Area area)
        {
            AssignableObjectHelper.OnAreaAssociated(area);
        }

        public void OnAreaUnAssociated(Area area)
        {
            AssignableObjectHelper.OnAreaUnAssociated(area);
        }
        #endregion

        #region IConnectionOwner Members

        public ConnectionResult GetConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, false);
        }

        public ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, true);
        }

        /// <summary>
        /// The provider is looked up for this object and connection type. When none exists, the
        /// result is an empty list with IncompatibleConnection rather than null.
        /// </summary>
        private ConnectionResult GetConnectionsInternal(ConnectionType connectionType, bool getAll)
        {
            IConnectionProvider connectionProvider = Singleton<ConnectionProviderFactory>.Instance.GetConnectionProvider(connectionType, this);

            if (connectionProvider != null)
            {
                if (getAll)
                    return connectionProvider.GetAllConnections(this, connectionType);
                else
                    return connectionProvider.GetConnections(this, connectionType);
            }
            else
            {
                return new ConnectionResult(new List<IConnection>(), ConnectionErrorCode.IncompatibleConnection);
            }
        }

        /// <summary>
        /// Collects three groups: sensors reached through child sensor connections, sensors from
        /// device-sensor associations, and one fixture assignment per locally assigned switch leg
        /// that has a controller.
        /// </summary>
        public virtual IEnumerable<IConnectable> GetConnectedObjects()
        {
            List<IConnectable> connectedObjects = new List<IConnectable>();

            // Keeps only sensors whose SensorConnectionAssignedTo is set. OfType then drops any
            // result that is not IConnectable.
            connectedObjects.AddRange(ChildSensorConnections.SelectMany(sensorConn => sensorConn.GetAssignedSensors()).Where(sensor => sensor.SensorConnectionAssignedTo != null).OfType<IConnectable>());

            // Adding List of devices like Grafik Eye processor, Pico Keypad, RadioRa main repeaters and RadioRa/RadioRaII/HomeWorks(QS) VCRX 
            // connected to different decorator keypad devices
            connectedObjects.AddRange(GetDeviceSensorAssociations().Select(deviceSensorAssoc => deviceSensorAssoc.AssociatedSensor).OfType<IConnectable>());


            // RFSV and keypads don't implemented the IsStairwellFixtureDevice property so a conflict arises when
            // both ccld and non-ccld systems coexist
            if (!this.IsStairwellFixtureDevice && !this.IsThermostat)
            {
                IList<SwitchLeg> switchLegs = GetLocallyAssignedSwitchLegs();
                foreach (SwitchLeg switchLeg in switchLegs)
                {
                    SwitchLegController switchLegController = switchLeg.ZonableControllerAssignedTo as SwitchLegController;
                    if (switchLegController != null)
                    {
                        // The default fixture assignment is preferred. Otherwise the first
                        // assignment is taken, which requires the leg to have at least one, or the
                        // indexing throws.
                        FixtureAssignment deviceAssignment = switchLeg.GetDefaultFixtureAssignment();
                        if (deviceAssignment != null)
                        {
                            connectedObjects.Add(deviceAssignment);
                        }
                        else
                        {
                            connectedObjects.Add(switchLeg.GetFixtureAssignments()[0]);
                        }
                    }
                }
            }

            return connectedObjects;
        }

        public GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            return DefaultAssignedGraphicalObject;
        }

        /// <summary>
        /// Casts the parent to ControlStation and returns the station's graphical objects, not
        /// graphics of the device alone.
        /// </summary>
        public virtual IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            return ((ControlStation)BelridorParent).AssignedGraphicalObjectReadOnlyCollection;
        }

        /// <summary>
        /// A sensor with connection types stands for the device. Otherwise the device stands for
        /// itself when it supports PoE. With a link node present, the device is also added when it
        /// draws link power, so it can appear twice, followed by the link node.
        /// </summary>
        public virtual IEnumerable<IConnectable> GetConnectables()
        {
            List<IConnectable> connectables = new List<IConnectable> { };

            if (Sensor != null && Sensor.ConnectionTypes.Any())
            {
                connectables.Add(Sensor);
            }
            else if (this.SupportsPowerOverEthernet())
            {
                connectables.Add(this);
            }

            if (CommunicationsMasterDevice.LinkNodeToCommunicationsMasterDevice != null)
            {
                if (this.PowerDrawFromLink > 0)
                {
                    connectables.Add(this);
                }
                //Allow connection between communications master and 
                //link node(or) openers, blinds, shades power supply based on powerdraw
                connectables.Add(CommunicationsMasterDevice.LinkNodeToCommunicationsMasterDevice);
            }
            return connectables;

        }

        #endregion

        /// <summary>
        /// For the two backlight intensity properties, the operand choices are a fixed list of enum
        /// values picked by keypad family. Other families get null. Every other property defers to
        /// the base class.
        /// </summary>
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            ConditionOperandValueBase conditionOperandValue = null;
            switch (propertyEnum)
            {
                case RuntimePropertyNumberEnum.InactiveBacklightIntensity:
                    // The fan-control flag is included here but not in the active case below, so
                    // such a device gets null for active intensity.
                    if (this.IsAlisseKeypad || this.IsRFDartKeypad || this.IsSunnataFanControl)
                    {
                        List<object> intensityLevels = IntensityHelperMethods.GetIntensityEnumValues<RingInactiveIntensityLevel>().Cast<object>().ToList();
                        conditionOperandValue = new CompositeConditionOperandValue(intensityLevels);
                    }
                    else if (this.IsPalladiomKeypad)
                    {
                        List<object> intensityLevels = IntensityHelperMethods.GetIntensityEnumValues<PalladiomBacklightIntensity>().Cast<object>().ToList();
                        conditionOperandValue = new CompositeConditionOperandValue(intensityLevels);
                    }
                    break;

                case RuntimePropertyNumberEnum.ActiveBacklightIntensity:
                    if (this.IsAlisseKeypad || this.IsRFDartKeypad)
                    {
                        List<object> intensityLevels = IntensityHelperMethods.GetIntensityEnumValues<RingActiveIntensityLevel>().Cast<object>().ToList();
                        conditionOperandValue = new CompositeConditionOperandValue(intensityLevels);
                    }
                    else if (this.IsPalladiomKeypad)
                    {
                        List<object> intensityLevels = IntensityHelperMethods.GetIntensityEnumValues<PalladiomStatusIntensity>().Cast<object>().ToList();
                        conditionOperandValue = new CompositeConditionOperandValue(intensityLevels);
                    }
                    break;

                default:
                    conditionOperandValue = base.GetConditionOperandValue(propertyEnum, conditionType);
                    break;
            }
            return conditionOperandValue;
        }

        /// <summary>
        /// Pushes the parent station's color to the associated template. It returns false when
        /// there is no template, the template has no color, the parent is not a ControlStation or
        /// has no color, or both are the same instance.
        /// </summary>
        public bool UpdateTemplateColorWhenMismatchedWithDeviceColor()
        {
            DeviceTemplateReadOnly templateReadOnly = AssociatedTemplate;
            ColorInfo templateColorInfo = templateReadOnly?.GetProperty<ColorInfo>(Parameter.ColorInfo);
            // The cast to object forces a reference null check, bypassing any overloaded equality
            // operator on ColorInfo.
            if ((object)templateColorInfo != null)
            {
                ColorInfo deviceColorInfo = (BelridorParent as ControlStation)?.GetInternalColorInfo();
                // This is a reference comparison, so an equal but distinct ColorInfo still causes
                // an update.
                if ((object)deviceColorInfo != null && !ReferenceEquals(templateColorInfo, deviceColorInfo))
                {
                    return DomainObjectUtilities.UpdateColorInfoForAssociatedTemplate(this, templateReadOnly, deviceColorInfo);
                }
            }

            return false;
        }

        /// <summary>
        /// Virtual with an empty body, so nothing happens unless a subclass overrides it.
        /// </summary>
        internal virtual void OnAncestorAreaUpdated(Area oldParent, Area newParent)
        {
        }

        /// <summary>
        /// Each button's engraving members apply their own font size and type.
        /// </summary>
        internal void SetFontSizeAndFontType()
        {
            foreach (KeypadButton keypadButton in this.ObservableButtons)
            {
                (keypadButton).EngravingMembers.SetFontSizeAndFontType();
            }
        }

        /// <summary>
        /// Returns null unless the device is a keypad with advanced engraving and the preference
        /// exists. In that case the stored preference value is cast to int?.
        /// </summary>
        internal int? GetDefaultFontSize()
        {
            int? defaultFontSize;
            if (!this.IsPalladiomKeypadWithAdvancedEngraving() || !Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.Palladiom_Default_Font_Size))
            {
                defaultFontSize = null;
            }
            else
            {
                int? palladiomButtonDefaultFontSize = (int?)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.Palladiom_Default_Font_Size, PreferenceTypes.PalladiomSOSKeypadEmulator);
                defaultFontSize = palladiomButtonDefaultFontSize;
            }

            return defaultFontSize;
        }

        /// <summary>
        /// Seeds the engraving style from the first engraving position of the first button. The
        /// guard covers only the button count, so that button needs at least one position and one
        /// allowable font.
        /// </summary>
        private void SetFontSizeAndFontTypeforEngravingStyle()
        {
            if (this.ObservableButtons.Count > 0)
            {
                this.EngravingStyle.SetFontSize(this.ObservableButtons[0].ObservableEngravingPositions[0].DefaultFontSize);
                this.EngravingStyle.SetFontType(this.ObservableButtons[0].ObservableEngravingPositions[0].PositionInfo.AllowableFontsList[0]);
            }
        }

        #region IConnectable Members 

        /// <summary>
        /// At most two links are returned, in this order: power supply output, then PoE port.
        /// </summary>
        public IEnumerable<IConnection> ConnectedTo()
        {
            IList<IConnection> connections = new List<IConnection>();
            if (this.PowerSupplyOutputAssignedTo != null)
            {
                connections.Add(this.PowerSupplyOutputAssignedTo);
            }

            if (this.PoEPortAssignedTo != null)
            {
                connections.Add(this.PoEPortAssignedTo);
            }

            return connections;
        }

        /// <summary>
        /// The connection type is ignored, and every link is returned.
        /// </summary>
        public IEnumerable<IConnection> ConnectedTo(ConnectionType connectionType)
        {
            return ConnectedTo();
        }

        /// <summary>
        /// With any links, returns their combined types, which may repeat. Otherwise a device that
        /// draws link power reports power supply output, a touch screen model reports PoE, and
        /// anything else gets an empty list.
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                List<ConnectionType> connectionTypes = new List<ConnectionType>();
                
                if (ConnectedTo().Count() > 0)
                {
                    connectionTypes.AddRange(ConnectedTo().SelectMany(conn => conn.ConnectionTypes));
                }
                else if (this.PowerDrawFromLink > 0) //KET Keypad
                {
                    connectionTypes.Add((ConnectionType)OutputConnection.PowerSupplyOutput);
                }
                else if (this.ModelInfo.IsScarletMacawTouchScreenKeypad()) //Scarlet Macaw Touch Screen Keypad
                {
                    connectionTypes.Add(ConnectionType.PowerOverEthernet);
                }

                return connectionTypes;
            }
        }
        #endregion
        #region IConnectableOwner Members

        public IConnectableOwner ConnectableOwner { get { return this.BelridorParent as ControlStation; } }
        #endregion
        #region IConnectableOwner Members

        /// <summary>
        /// Always false, so each connection type allows only one connection.
        /// </summary>
        public bool CanAllowMultipleConnections(Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType)
        {
            return false;
        }

        public bool CanConnectOnCanvas
        {
            get
            {
                // True only when no power supply output is assigned and the configured product
                // type supports T-tap.
                return (this.PowerSupplyOutputAssignedTo == null && GulliverConfiguration.Instance.ProductType.IsTTapSupported());
            }
        }
        public bool IsArchitecuralReceptacleWithoutFaceplate
        {
            get
            {
                // True when the model is an architectural receptacle and the parent station holds
                // more than one device. The cast requires the parent to be a ControlStation.
                return ((this.ModelInfo.IsArchitecturalReceptacle()) && (((ControlStation)this.BelridorParent).ObservableControlStationDevices.Count > 1));
            }
        }

        void IAutoAssociatedController.RegisterDeleteDelegate(DeleteDelegate deleteMethod)
        {
            // Stores the delete delegate supplied by the auto-association framework.
            deleteDelegate = deleteMethod;
        }
        #endregion
        #region IAssociationObject<ControlStationDevice, ProcessorSystem> Members

        public ProcessorSystem ProcessorSystemAssignedTo
        {
            get
            {
                // The lazy reference is created on the first assignment, so the property reads
                // null until a value is set.
                return processorSystemAssignedTo == null ? null : processorSystemAssignedTo.Value;
            }
            private set
            {
                // The comparison goes through the getter, which resolves the lazy reference. On a
                // change, the wrapper is reused or created, the parent station's graphic is
                // refreshed, and then change is raised and the object marked dirty.
                if (ProcessorSystemAssignedTo != value)
                {
                    if (processorSystemAssignedTo != null)
                    {
                        processorSystemAssignedTo.Value = value;
                    }
                    else
                    {
                        processorSystemAssignedTo = new ReferenceLazyLoad<UInt32, ObjectType, ProcessorSystem>(value);
                    }

                    (BelridorParent as ControlStation)?.DefaultAssignedGraphicalObject?.UpdateGraphicalData(true);

                    RaisePropertyChangeAndMarkDirty(nameof(ProcessorSystemAssignedTo));
                }
            }
        }

        private ProcessorSystem GetProcessorSystemAssignedTo()
        {
            return ProcessorSystemAssignedTo;
        }

        private void SetProcessorSystemAssignedTo(ProcessorSystem newProcessorSystem)
        {
            ProcessorSystemAssignedTo = newProcessorSystem;
        }

        private void LoadProcessorSystemAssignedTo(ProcessorSystem newProcessorSystem)
        {
            if (processorSystemAssignedTo != null)
            {
                processorSystemAssignedTo.Value = newProcessorSystem;
            }
            else
            {
                processorSystemAssignedTo = new ReferenceLazyLoad<UInt32, ObjectType, ProcessorSystem>(newProcessorSystem);
            }
        }
        #endregion

        #region IAssociationObject<IPoEPortConnectable, PoEPort> Members

        public PoEPort PoEPortAssignedTo
        {
            get
            {
                return poEPortAssignedTo == null ? null : poEPortAssignedTo.Value;
            }
            // Unlike the processor setter, this neither compares, notifies nor marks dirty.
            // SetPoEPortAssignedTo adds those steps, while LoadPoEPortAssignedTo relies on their
            // absence.
            private set
            {
                if (poEPortAssignedTo != null)
                {
                    poEPortAssignedTo.Value = value;
                }
                else
                {
                    poEPortAssignedTo = new ReferenceLazyLoad<UInt32, ObjectType, PoEPort>(value);
                }
            }
        }

        private PoEPort GetPoEPortAssignedTo()
        {
            return PoEPortAssignedTo;
        }

        /// <summary>
        /// Order: swap the port, have the old port refresh its connectables against the new state,
        /// update the reference note on the new port's graphic, notify and mark dirty, then redraw
        /// unless deleted.
        /// </summary>
        private void SetPoEPortAssignedTo(PoEPort newPoEPort)
        {
            if (PoEPortAssignedTo != newPoEPort)
            {
                PoEPort poEPort = PoEPortAssignedTo;
                PoEPortAssignedTo = newPoEPort;

                if (poEPort != null)
                {
                    poEPort.UpdateConnectedConnectables();
                }

                if (newPoEPort != null)
                {
                    GraphicalDomainObjectBase gdo = newPoEPort.GetAssignedGraphicalObject();
                    if (gdo != null)
                    {
                        gdo.AddOrRemoveReferenceNote();
                    }
                }

                RaisePropertyChangeAndMarkDirty(nameof(PoEPortAssignedTo));

                // Skipped for a deleted device, so no graphics update runs on a removed object.
                if (!IsDeleted)
                {
                    UpdateAssociatedGraphicalObject();
                }
            }
        }

        /// <summary>
        /// Updates the graphical object of the ControlStationDevice.
        /// </summary>
        private void UpdateAssociatedGraphicalObject()
        {
            GraphicalDomainObjectBase gdo = this.GetAssignedGraphicalObject();
            if (gdo != null)
            {
                // Graphical data is refreshed first, then the cross-sheet references built from
                // it.
                gdo.UpdateGraphicalData(true);
                gdo.UpdateAllCrossSheetReferences();
            }
        }

        private void LoadPoEPortAssignedTo(PoEPort newPoEPort)
        {
            PoEPortAssignedTo = newPoEPort;
        }

        void IAssociationObject<IPoEPortConnectable, PoEPort>.SetAssociationCallback(AssociationCallbackMethods<IPoEPortConnectable, PoEPort> callbackMethods)
        {
            // The unassign delegate is bound to the port assigned when this runs, or is the null
            // delegate if none is assigned.
            callbackMethods.SetCallbackMethods(GetPoEPortAssignedTo, SetPoEPortAssignedTo
                                               , PoEPortAssignedTo != null ? PoEPortAssignedTo.UnassignPoEPortConnectable : callbackMethods.NullUnassignDelegate
                                               , LoadPoEPortAssignedTo);
        }
        #endregion

        void IAssociationObject<ControlStationDevice, ProcessorSystem>.SetAssociationCallback(AssociationCallbackMethods<ControlStationDevice, ProcessorSystem> callbackMethods)
        {
            // The load delegate only assigns, so loading a processor system neither refreshes
            // graphics, notifies nor marks dirty.
            callbackMethods.SetCallbackMethods(GetProcessorSystemAssignedTo, SetProcessorSystemAssignedTo,
                ProcessorSystemAssignedTo != null ? ProcessorSystemAssignedTo.UnAssignControlStationDevice : callbackMethods.NullUnassignDelegate,
                LoadProcessorSystemAssignedTo);
        }

        /// <summary>
        /// The device's own serial is used when verified. Otherwise a verified sensor's serial
        /// wins. For example, device unverified and sensor verified with serial S returns S.
        /// Failing both, the device's unverified value is returned.
        /// </summary>
        internal UInt32 GetSerialNumber()
        {
            UInt32 deviceSerialNumber;
            if (SerialNumberState != SerialNumberState.Verified)
            {
                if (Sensor != null && Sensor.SerialNumberState == SerialNumberState.Verified)
                {
                    deviceSerialNumber = Sensor.SerialNumber;
                }
                else
                {
                    deviceSerialNumber = serialNumber;
                }
            }
            else
            {
                deviceSerialNumber = serialNumber;
            }

            return deviceSerialNumber;
        }

        /// <summary>
        /// Follows the same branches as GetSerialNumber, so the number and state returned always
        /// describe the same source.
        /// </summary>
        internal SerialNumberState GetSerialNumberState()
        {
            if (SerialNumberState != SerialNumberState.Verified)
            {
                if (Sensor != null && Sensor.SerialNumberState == SerialNumberState.Verified)
                {
                    return SerialNumberState.Verified;
                }
                else
                {
                    return serialNumberState;
                }
            }
            else
            {
                return serialNumberState;
            }
        }

        public bool IsRFOccVacDaylightPICOSensor
        {
            get
            {
                // True only for the Radiora2 system type combined with a Pico keypad class or one
                // of the three listed classes.
                var isRFOccVacSensorDevice = false;
                if (this.ModelInfo.SystemTypes == SystemTypes.Radiora2)
                {
                    if (this.DeviceClassType.IsPICOKeypad() || (this.DeviceClassType == DeviceClassType.PicoNiova) ||
                        (this.DeviceClassType == DeviceClassType.RadioRaPico) || (this.DeviceClassType == DeviceClassType.PicoSkySense))
                    {
                        isRFOccVacSensorDevice = true;
                    }
                }
                return isRFOccVacSensorDevice;
            }
        }

        public bool IsRFOccVacSensor
        {
            get
            {
                // A narrower check than the one above: only RadioRaPico or
                // OccupancySkySenseEyeSensor classes under Radiora2.
                var isRFOccVacSensorDevice = false;
                if (this.ModelInfo.SystemTypes == SystemTypes.Radiora2)
                {
                    if ((this.DeviceClassType == DeviceClassType.RadioRaPico) ||
                        (this.DeviceClassType == DeviceClassType.OccupancySkySenseEyeSensor))
                    {
                        isRFOccVacSensorDevice = true;
                    }
                }
                return isRFOccVacSensorDevice;
            }
        }

        #region IInstanceDataProvider Members

        /// <summary>
        /// Reads the SerialNumber property, not GetSerialNumber, so the sensor fallback is not
        /// applied to exported data.
        /// </summary>
        public ControlStationDeviceInstanceData GetInstanceData()
        {
            return new ControlStationDeviceInstanceData
            {
                Id = this.Id,
                XId = this.Xid,
                ObjectType = this.ObjectType,
                Name = this.Name,
                SerialNumber = this.SerialNumber,
                SerialNumberState = this.SerialNumberState,
                DeviceClassType = this.DeviceClassType,
                HardwareRevision = this.HardwareRevision
            };
        }

        /// <summary>
        /// Only XId, serial number, serial state and hardware revision are written back. Id,
        /// ObjectType, Name and DeviceClassType are exported but not applied on import.
        /// </summary>
        public void SetInstanceData(ControlStationDeviceInstanceData instanceData)
        {
            this.Xid = instanceData.XId;
            this.SerialNumber = instanceData.SerialNumber;
            this.SerialNumberState = instanceData.SerialNumberState;
            this.HardwareRevision = instanceData.HardwareRevision;
        }

        #endregion

        public IEnumerable<PDGroupPDIndicatorAssociation> GetAssignedPDGroupPDIndicatorAssociations()
        {
            return AssignedPDGroupPDIndicatorAssociations.GetContents();
        }

        /// <summary>
        /// The logger comes from the shared logging helper, typed to this class.
        /// </summary>
        private static ILogger<ControlStationDevice> Log { get { return BelridorLogging<ControlStationDevice>.Log; } }
    }
}
