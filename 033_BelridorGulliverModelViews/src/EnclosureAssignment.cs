/*
 * Describes one row in a power panel's assignment list. A row is either a divider or a switch-leg
 * controller placed at a device position and an index within its group. Display properties read
 * through the assigned controller: the RPM label, the associated zone, and the occupancy, daylight
 * and infrared sensor connections. The sensor getters also hook the sensor association collections
 * and relay their change events to registered SwitchLegAccessor observers. PowerPanelPhase picks a
 * rule by panel kind and feed type and maps devicePosition or assignmentIndexInGroup, by modulo,
 * to a localized phase label. When the controller reports IsDeleted, the row drops it.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging()]
    public class EnclosureAssignment : ModelViewBase
    {
        #region Enclosure Assignment properties
        public bool IsBeingModified { get; set; }
        private SwitchLegControllerModelView assignment;
        private int devicePosition;
        private uint assignmentIndexInGroup;
        private string displayName;
        private EnclosureAssignmentGroupType enclosureAssignmentGroupType;
        private LinkModelView linkModelView;
        private bool isDivider;
        /// <summary>
        /// Cycle length for one-phase three-wire XP outputs: two slots on the ValueSinglePhase
        /// label, then two on the neutral label.
        /// </summary>
        private const int pairedPhasesForXP = 4;
        /// <summary>
        /// Cycle length for three-phase XP outputs: each of the three phases takes two consecutive
        /// indexes.
        /// </summary>
        private const int maximumPairPhaseCount = 6;
        private const int maximumPairPhaseCountForInternationalLocation = 3;

        public int DevicePosition
        {
            get
            {
                return devicePosition;
            }
        }

        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }

        public LinkModelView LinkModelView
        {
            get
            {
                return linkModelView;
            }
        }

        public EnclosureAssignmentGroupType EnclosureAssignmentGroupType
        {
            get
            {
                return enclosureAssignmentGroupType;
            }
        }

        public bool IsDivider
        {
            get
            {
                return isDivider;
            }
        }

        public uint AssignmentIndexInGroup
        {
            get
            {
                return assignmentIndexInGroup;
            }
            set
            {
                // Always raises a change notification, even for an unchanged value; the phase
                // rules read this field, so it sets where the row falls in its phase cycle.
                assignmentIndexInGroup = value;
                OnPropertyChanged("AssignmentIndexInGroup");
            }
        }

        public string RPM
        {
            get
            {
                string rpmValue = string.Empty;
                // DRP module CCO controllers always show the localized NRPMTitle text. XP module
                // rows show the parent device's secondary type as text. Every other row, and an XP
                // row with no controller, shows an empty string.
                if (Assignment != null && Assignment.IsDRPModuleCCOAssignment)
                {
                    rpmValue = VisualIdManager.GetManager().GetString(I18NStringKey.NRPMTitle);
                }
                else if (this.EnclosureAssignmentGroupType == EnclosureAssignmentGroupType.XPModuleAssignmentGroupType)
                {
                    if (Assignment != null)
                        rpmValue = BelridorEnum.GetValueString(((EnclosureDeviceModelView)Assignment.ParentModelView).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType);
                }
                return rpmValue;
            }
        }

        public SwitchLegControllerModelView Assignment
        {
            get
            {
                return assignment;
            }
            set
            {
                if (assignment != value)
                {
                    if (assignment != null)
                        UnsubscribeAssignmentPropertyChange();
                    assignment = value;
                    // A new controller is subscribed to so that its deletion can clear this row;
                    // assigning null clears the row without subscribing.
                    if (value != null)
                        SubscribeAssignmentPropertyChange();
                    OnPropertyChanged("Assignment");
                }
            }
        }

        public ZoneModelView AssociatedZone
        {
            get
            {
                ZoneModelView associatedZone = null;
                if (Assignment != null)
                {
                    associatedZone = Assignment.AssociatedZone;
                }
                return associatedZone;
            }
        }

        /// <summary>
        /// Occupancy Sensor connection. It is assuming atmost one sensor connection is possible per device
        /// </summary>
        public SensorConnectionModelViewBase OccupancySensorConnection
        {
            get
            {
                SensorConnectionModelViewBase sensorModelViewBase = null;
                if (Assignment != null)
                {
                    // Reading the property finds the first contact-closure input connection and
                    // re-hooks its association collection. Unsubscribing first keeps a single
                    // handler however often bindings read the getter, since removing a delegate
                    // removes one matching instance.
                    sensorModelViewBase = Assignment.DeviceModelView.SensorConnectionModelViewCollection
                                                .FirstOrDefault(conn => conn is ContactClosureInputSensorConnectionModelView);
                    UnsubscribeForSensorModelViewCollectionPropertyChanged(sensorModelViewBase);
                    SubscribeForSensorModelViewCollectionPropertyChanged(sensorModelViewBase);
                }
                return sensorModelViewBase;
            }
        }

        /// <summary>
        /// Daylight Sensor connection. It is assuming atmost one sensor connection is possible per device
        /// </summary>
        public SensorConnectionModelViewBase DaylightSensorConnection
        {
            get
            {
                SensorConnectionModelViewBase sensorModelViewBase = null;
                if (Assignment != null)
                {
                    // Same lookup and re-hook as OccupancySensorConnection, for daylighting
                    // connections.
                    sensorModelViewBase = Assignment.DeviceModelView.SensorConnectionModelViewCollection
                                                .FirstOrDefault(conn => conn is DaylightingSensorConnectionModelView);
                    UnsubscribeForSensorModelViewCollectionPropertyChanged(sensorModelViewBase);
                    SubscribeForSensorModelViewCollectionPropertyChanged(sensorModelViewBase);
                }
                return sensorModelViewBase;
            }
        }

        /// <summary>
        /// Infrared Sensor connection. It is assuming atmost one sensor connection is possible per device
        /// </summary>
        public SensorConnectionModelViewBase InfraredSensorConnection
        {
            get
            {
                SensorConnectionModelViewBase sensorModelViewBase = null;
                if (Assignment != null)
                {
                    // Same lookup and re-hook as OccupancySensorConnection, for infrared
                    // connections.
                    sensorModelViewBase = Assignment.DeviceModelView.SensorConnectionModelViewCollection
                                                .FirstOrDefault(conn => conn is InfraredSensorConnectionModelView);
                    UnsubscribeForSensorModelViewCollectionPropertyChanged(sensorModelViewBase);
                    SubscribeForSensorModelViewCollectionPropertyChanged(sensorModelViewBase);
                }
                return sensorModelViewBase;
            }
        }

        private void SubscribeForSensorModelViewCollectionPropertyChanged(SensorConnectionModelViewBase sensorConnectionMV)
        {
            // Null means the device has no connection of that kind, so nothing is hooked.
            if (sensorConnectionMV != null)
            {
                sensorConnectionMV.SensorSensorConnectionAssociationModelViewCollection.PropertyChanged += new
                    PropertyChangedEventHandler(SensorModelViewCollection_PropertyChanged);
            }
        }

        private void UnsubscribeForSensorModelViewCollectionPropertyChanged(SensorConnectionModelViewBase sensorConnectionMV)
        {
            if (sensorConnectionMV != null)
            {
                sensorConnectionMV.SensorSensorConnectionAssociationModelViewCollection.PropertyChanged -= new
                    PropertyChangedEventHandler(SensorModelViewCollection_PropertyChanged);
            }
        }
        /// <summary>
        /// Accessors that receive every forwarded association-collection change. Registration does
        /// not check for duplicates, so an accessor registered twice receives each event twice.
        /// </summary>
        List<SwitchLegAccessor> observersForSensorConnectionCollectionPropertyChange = new List<SwitchLegAccessor>();

        internal void SubscribeSensorModelViewCollectionPropertyChanged(SwitchLegAccessor switchLegAccessor)
        {
            observersForSensorConnectionCollectionPropertyChange.Add(switchLegAccessor);
        }

        internal void UnSubscribeSensorModelViewCollectionPropertyChanged(SwitchLegAccessor switchLegAccessor)
        {
            // Removes a single occurrence; an accessor that was never registered is ignored.
            if (observersForSensorConnectionCollectionPropertyChange.Contains(switchLegAccessor))
            {
                observersForSensorConnectionCollectionPropertyChange.Remove(switchLegAccessor);
            }
        }

        private void SensorModelViewCollection_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Relays the original sender and arguments unchanged to each observer, in registration
            // order.
            foreach (SwitchLegAccessor switchLegAccessor in observersForSensorConnectionCollectionPropertyChange)
            {
                switchLegAccessor.SensorModelViewCollection_PropertyChanged(sender, e);
            }
        }
        
        /// <summary>
        /// Provides the phase value to which the assignment is connected to
        /// </summary>
        public string PowerPanelPhase
        {
            get
            {
                string value = string.Empty;
                // The checks run in order, so an XP panel is never treated as GP, LP or generic
                // even if those flags are also set. The result is empty when the parent is not an
                // EnclosureDeviceModelView or no panel kind matches.
                EnclosureDeviceModelView enclosureDeviceModelView = Assignment?.ParentModelView as EnclosureDeviceModelView;
                if (enclosureDeviceModelView != null)
                {
                    if (enclosureDeviceModelView.EnclosureModelView.IsXPPanel)
                    {
                        value = GetPhaseValueForXPPanels();
                    }
                    else if (enclosureDeviceModelView.EnclosureModelView.IsSpecGradePanel || enclosureDeviceModelView.EnclosureModelView.IsGPPanel)
                    {
                        value = GetPhaseValueForGPPanels(enclosureDeviceModelView.EnclosureModelView);
                    }
                    else if ((enclosureDeviceModelView.ParentModelView as EnclosureModelView).IsLPDimmingPanel)
                    {
                        value = GetPhaseValueForLPPanels(enclosureDeviceModelView);
                    }
                    else if (enclosureDeviceModelView.EnclosureModelView.IsGenericPanel)
                    {
                        value = GetPhaseValueForGenericPanel(enclosureDeviceModelView);
                    }
                }
                return value;
            }
        }

        private string GetPhaseValueForGenericPanel(EnclosureDeviceModelView deviceModelView)
        {
            string value=string.Empty;

            // Generic panels dispatch on PanelType. LP always uses the rule without XP modules,
            // whatever the module count. Any other panel type gives an empty string.
            switch (deviceModelView.EnclosureModelView.PanelType)
            {
                case PanelType.GPPanel:
                    value = GetPhaseValueForGPPanels(deviceModelView.EnclosureModelView);
                    break;
                case PanelType.XPPanel:

                    // Three-phase four-wire uses the six-step pairing, one-phase three-wire the
                    // four-step cycle, and two-wire is always single phase; any other feed stays
                    // empty.
                    if (deviceModelView.EnclosureModelView.PowerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires)
                        value = GetPhaseValueForXPPanels();
                    else if (deviceModelView.EnclosureModelView.PowerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires)
                        value = GetPhaseValueForXPPanelsWithOnePhaseThreeWires();
                    else if (deviceModelView.EnclosureModelView.PowerPanelFeedType == PowerPanelFeedType.OnePhaseTwoWires)
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhase);

                    break;
                case PanelType.LPPanel:
                    value = GetPhaseValueForLPPanelsWithoutXPModules(deviceModelView);
                    break;
            }
            return value;
        }

        private string GetPhaseValueForXPPanelsWithOnePhaseThreeWires()
        {
            string value = string.Empty;
            // Example: indexes 1 and 2 give ValueSinglePhase, 3 and 4 (4 % 4 = 0) give
            // ValueSinglePhaseNeutral, and 5 starts the cycle again.
            switch (assignmentIndexInGroup % pairedPhasesForXP)
            {
                case 1:
                case 2:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhase);
                    break;
                case 0:
                case 3:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhaseNeutral);
                    break;
            }
            return value;
        }

        private string GetPhaseValueForXPPanels()
        {
            string value = string.Empty;
            // Indexes pair up per phase in a cycle of six: 1 and 2 are A, 3 and 4 are B, 5 and 6
            // (6 % 6 = 0) are C, and 7 is A again.
            switch (assignmentIndexInGroup % maximumPairPhaseCount)
            {
                case 1:
                case 2:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseA);
                    break;
                case 3:
                case 4:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseB);
                    break;
                case 0:
                case 5:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseC);
                    break;
            }
            return value;
        }

        private string GetPhaseValueForGPPanels(EnclosureModelView enclosureModelView)
        {
            string value = string.Empty;
            // Two-wire feeds are always single phase. Three-wire alternates by index parity, with
            // odd giving ValueSinglePhase and even the neutral label. Three-phase rotates one
            // index per phase: 1 A, 2 B, 3 C, 4 A. Other feed types give an empty string.
            if (enclosureModelView.PowerPanelFeedType == PowerPanelFeedType.OnePhaseTwoWires)
            {
                value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhase);
            }
            else if (enclosureModelView.PowerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires)
            {
                switch (assignmentIndexInGroup % 2)
                {
                    case 0:
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhaseNeutral);
                        break;
                    case 1:
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhase);
                        break;
                }
            }
            else if (enclosureModelView.PowerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires)
            {
                switch (assignmentIndexInGroup % 3)
                {
                    case 0:
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseC);
                        break;
                    case 1:
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseA);
                        break;
                    case 2:
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseB);
                        break;
                }
            }

            return value;
        }

        private string GetPhaseValueForLPPanels(EnclosureDeviceModelView device)
        {
            string value = string.Empty;
            // The XP module count alone chooses the rule; with no modules, phases follow the
            // device position.
            if (device.EnclosureModelView.XPModuleCount == 0)
            {
                value = GetPhaseValueForLPPanelsWithoutXPModules(device);
            }
            else
            {
                value = GetPhaseValueForLPPanelsWithXPModules(device);
            }

            return value;
        }

        private string GetPhaseValueForLPPanelsWithoutXPModules(EnclosureDeviceModelView device)
        {
            string value = string.Empty;
            // Same pattern as GetPhaseValueForGPPanels but driven by devicePosition instead of the
            // group index. Example: position 5 on a three-phase feed gives 5 % 3 = 2, which is
            // phase B.
            if (device.EnclosureModelView.PowerPanelFeedType == PowerPanelFeedType.OnePhaseTwoWires)
            {
                value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhase);
            }
            else if (device.EnclosureModelView.PowerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires)
            {
                switch (devicePosition % 2)
                {
                    case 0:
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhaseNeutral);
                        break;
                    case 1:
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhase);
                        break;
                }
            }
            else if (device.EnclosureModelView.PowerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires)
            {
                switch (devicePosition % 3)
                {
                    case 0:
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseC);
                        break;
                    case 1:
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseA);
                        break;
                    case 2:
                        value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseB);
                        break;
                }
            }
            return value;
        }

        private string GetPhaseValueForLPPanelsWithXPModules(EnclosureDeviceModelView device)
        {
            string value = string.Empty;
            // Holds the number of XP modules in the enclosure. Other devices either have their
            // position offset by it or have their phase table chosen by its parity.
            int count = device.EnclosureModelView.XPModuleCount;
            int outputNumber;
            if (device.EnclosureModelView.PowerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires)
            {
                // XP module outputs count by group index, and other devices count from the first
                // position after the modules. Example: with 2 modules, a device at position 5
                // gives (5 - 2) % 4 = 3, which is neutral. A position below the module count gives
                // a negative remainder, which matches no case and yields an empty string.
                if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.XplinkOrXpressModule)
                {
                    outputNumber = (int)assignmentIndexInGroup % 4;
                }
                else
                {
                    outputNumber = (devicePosition - count) % 4;
                }
                value = GetPhaseValueForOnePhaseThreeWire(outputNumber);
            }
            else if (device.EnclosureModelView.PowerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires)
            {
                if (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.XplinkOrXpressModule)
                {
                    // Domestic voltages pair two outputs per phase over a cycle of six; other
                    // voltages use one output per phase over a cycle of three.
                    if (((Enclosure)device.EnclosureDevice.BelridorParent).PowerPanelModelSolution.PowerPanelModelVoltageBreakerSizePair.Voltage.IsDomesticVoltage())
                    {
                        outputNumber = (int)assignmentIndexInGroup % 6;
                        value = GetPhaseValueForThreePhaseFourWire(outputNumber);
                    }
                    else
                    {
                        outputNumber = (int)assignmentIndexInGroup % 3;
                        value = GetPhaseValueForThreePhaseFourWireForInternationalLocation(outputNumber);
                    }
                }
                else
                {
                    if (((Enclosure)device.EnclosureDevice.BelridorParent).PowerPanelModelSolution.PowerPanelModelVoltageBreakerSizePair.Voltage.IsDomesticVoltage())
                    {
                        outputNumber = devicePosition % 6;
                        // An even module count uses the standard six-step table. An odd count uses
                        // a table equal to the standard one read three positions later. Example:
                        // position 7 gives 7 % 6 = 1, which is phase A with 2 modules but phase B
                        // with 3.
                        if (count % 2 == 0)
                        {
                            value = GetPhaseValueForThreePhaseFourWire(outputNumber);
                        }
                        else
                        {
                            switch (outputNumber)
                            {
                                case 4:
                                case 5:
                                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseA);
                                    break;
                                case 0:
                                case 1:
                                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseB);
                                    break;
                                case 2:
                                case 3:
                                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseC);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // International voltages rotate one position per phase: 3 is C, 4 is A, 5
                        // is B.
                        outputNumber = devicePosition % 3;
                        value = GetPhaseValueForThreePhaseFourWireForInternationalLocation(outputNumber);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Cycle of four: 0 and 3 are neutral and 1 and 2 are ValueSinglePhase, the same pattern as
        /// GetPhaseValueForXPPanelsWithOnePhaseThreeWires.
        /// </summary>
        private static string GetPhaseValueForOnePhaseThreeWire(int outputNumber)
        {
            string value = string.Empty;
            switch (outputNumber)
            {
                case 0:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhaseNeutral);
                    break;
                case 1:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhase);
                    break;
                case 2:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhase);
                    break;
                case 3:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValueSinglePhaseNeutral);
                    break;
            }
            return value;
        }

        /// <summary>
        /// Maps 0 to C, 1 and 2 to A, 3 and 4 to B, and 5 to C: the same pairing as
        /// GetPhaseValueForXPPanels, for callers that have already taken the remainder. Values
        /// outside 0 to 5 give an empty string.
        /// </summary>
        private static string GetPhaseValueForThreePhaseFourWire(int outputNumber)
        {
            string value = string.Empty;
            switch (outputNumber)
            {
                case 0:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseC);
                    break;
                case 1:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseA);
                    break;
                case 2:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseA);
                    break;
                case 3:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseB);
                    break;
                case 4:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseB);
                    break;
                case 5:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseC);
                    break;
            }
            return value;
        }

        /// <summary>
        /// Maps 0 to C, 1 to A and 2 to B; any other value gives an empty string.
        /// </summary>
        private static string GetPhaseValueForThreePhaseFourWireForInternationalLocation(int outputNumber)
        {
            string value = string.Empty;
            switch (outputNumber)
            {
                case 0:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseC);
                    break;
                case 1:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseA);
                    break;
                case 2:
                    value = VisualIdManager.GetManager().GetString(I18NStringKey.ValuePhaseB);
                    break;
            }
            return value;
        }

        #endregion

        public EnclosureAssignment(string displayName, LinkModelView linkModelView, EnclosureAssignmentGroupType enclosureAssignmentGroupType, uint assignmentIndexInGroup,
            SwitchLegControllerModelView assignment, int devicePosition)
        {
            // Plain fields are set first and Assignment last through its setter, so a non-null
            // controller gets its deletion handler; no other notifications fire here.
            this.InitializeMyself();
            this.displayName = displayName;
            this.linkModelView = linkModelView;
            this.enclosureAssignmentGroupType = enclosureAssignmentGroupType;
            this.assignmentIndexInGroup = assignmentIndexInGroup;
            this.devicePosition = devicePosition;
            this.Assignment = assignment;
        }

        public EnclosureAssignment(bool isDivider, int devicePosition)
        {
            // Divider rows carry only a position. Assignment stays null, so RPM gives an empty
            // string and AssociatedZone and the sensor getters give null.
            this.InitializeMyself();
            this.isDivider = isDivider;
            this.devicePosition = devicePosition;
        }

        private void SubscribeAssignmentPropertyChange()
        {
            // Handlers match by target and method, so the new delegate created in the unsubscribe
            // method removes this one.
            this.Assignment.PropertyChanged += new PropertyChangedEventHandler(Assignment_PropertyChanged);
        }

        private void UnsubscribeAssignmentPropertyChange()
        {
            this.Assignment.PropertyChanged -= new PropertyChangedEventHandler(Assignment_PropertyChanged);
        }

        private void Assignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unsubscribing must come before Assignment is cleared, since
            // UnsubscribeAssignmentPropertyChange reads the property. Clearing it afterwards
            // notifies bindings that the row is empty.
            if (e.PropertyName == "IsDeleted" && this.Assignment != null)
            {
                UnsubscribeAssignmentPropertyChange();
                this.Assignment = null;
            }
        }

        private static Microsoft.Extensions.Logging.ILogger<EnclosureAssignment> Log => BelridorLogging<EnclosureAssignment>.Log;
    }
}
