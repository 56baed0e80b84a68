/*
 * Backs a device view in a lighting design tool: it keeps per-button engraving data, reacts to
 * domain-object property changes, decides which link node handles link assignment, and builds the
 * device's level of the "where programmed" tree. Children register through AddChildToList, which
 * sorts them into button, sensor-connection and sensor lists and forwards the device itself to its
 * parent. TraverseWhereProgrammedTree then reads those lists to add tree nodes, and
 * ClearWhereProgrammedChildList empties them between passes. The backlight and status intensity
 * assignments are watched through PropertyChanged handlers, so that deleting either one clears the
 * reference held here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.ModelViews
{    
    public partial class DeviceModelViewBase : AssignableObjectModelViewBase, IDeviceProperties, IActivatableObjectModelView
    {        
        /// <summary>
        /// The hover-tracking property defaults to null, and MouseOverDeviceOrDetails below
        /// defaults to false.
        /// </summary>
        public static readonly DependencyProperty DeviceGroupUnderMouseProperty = DependencyProperty.Register("DeviceGroupUnderMouse", typeof(DeviceGroupModelViewBase), typeof(DeviceGroupModelViewBase), new UIPropertyMetadata(null));

        public static readonly DependencyProperty MouseOverDeviceOrDetailsProperty = DependencyProperty.Register("MouseOverDeviceOrDetails", typeof(bool), typeof(DeviceGroupModelViewBase), new UIPropertyMetadata(false));

        /// <summary>
        /// Serial addressing and the general enabled flag both default to true until a binding or
        /// code sets them.
        /// </summary>
        public static readonly DependencyProperty IsSerialAddressingEnabledProperty = DependencyProperty.Register("IsSerialAddressingEnabled", typeof(bool), typeof(DeviceModelViewBase), new UIPropertyMetadata(true));

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(DeviceModelViewBase), new UIPropertyMetadata(true));

        /// <summary>
        /// Starts at ActivationStatus.None, and every change to it calls
        /// OnActivationStatusPropertiesChanged.
        /// </summary>
        public static readonly DependencyProperty DeviceActivationStatusProperty = DependencyProperty.Register("DeviceActivationStatus", typeof(ActivationStatus), typeof(DeviceModelViewBase), new UIPropertyMetadata(ActivationStatus.None, OnActivationStatusPropertiesChanged));

        /// <summary>
        /// Pairs each domestic daylighting string key with its _Intl counterpart. A key that is not
        /// listed has no international entry in this table.
        /// </summary>
        private static readonly Dictionary<I18NStringKey, I18NStringKey> domesticToInternationalStringDictionary = new Dictionary<I18NStringKey, I18NStringKey>()
        {
            {I18NStringKey.LDE_DaylightingSensor, I18NStringKey.LDE_DaylightingSensor_Intl},
            {I18NStringKey.SensorTypeDaylight, I18NStringKey.SensorTypeDaylight_Intl},
            {I18NStringKey.SensorTypeDaylightReference, I18NStringKey.SensorTypeDaylightReference_Intl}
        };

        /// <summary>
        /// True only for the eight listed control-station device types. If ModelInfo or
        /// ControlStationDeviceInfo is null, every comparison is against null, so the result is
        /// false.
        /// </summary>
        private bool IsDeviceConfigurable()
        {
            return ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType ==
                   ControlStationDeviceType.KeypadSingleGangTabletop
                   || ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType ==
                   ControlStationDeviceType.KeypadSingleGang
                   || ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType ==
                   ControlStationDeviceType.SingleDoubleGangTapeTabletop
                   || ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType ==
                   ControlStationDeviceType.SingleWeatherproof
                   || ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType ==
                   ControlStationDeviceType.DoubleDuplexCasetaWireless
                   || ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType ==
                   ControlStationDeviceType.SingleDoubleGangTapeTabletoprHarbor
                   || ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType ==
                   ControlStationDeviceType.KeypadWallMountedHarbor
                   || ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType ==
                   ControlStationDeviceType.IndependentControlStation;
        }

        /// <summary>
        /// Rebuilds the whole engraving map, keyed by ComponentNumber and filled in ButtonNumber
        /// order. If two buttons share a component number, the one with the higher ButtonNumber
        /// replaces the earlier entry.
        /// </summary>
        protected void UpdateKeypadButtonEngravingData()
        {
            keypadButtonEngravings = new Dictionary<uint, EngravingData>();

            foreach (var temp in KeypadButtonModelViewCollection.OrderBy(k => k.ButtonNumber))
            {
                var engravingInfo = new EngravingData(temp);
                this.keypadButtonEngravings[(uint)temp.ComponentNumber] = engravingInfo;

                // The entry is stored before its personalized engraving data is filled in, so the
                // map already holds the object while it updates.
                engravingInfo.UpdatePersonalizedEngravingData();
            }
        }

        /// <summary>
        /// Adds or replaces the entry for one button and creates the map on first use. Unlike the
        /// full rebuild, it does not call UpdatePersonalizedEngravingData on the new entry.
        /// </summary>
        protected void UpdateKeypadButtonEngravingData(KeypadButtonModelView keypadModelView)
        {
            if (this.keypadButtonEngravings == null)
            {
                this.keypadButtonEngravings = new Dictionary<uint, EngravingData>();
            }

            var engravingInfo = new EngravingData(keypadModelView);
            this.keypadButtonEngravings[(uint)keypadModelView.ComponentNumber] = engravingInfo;
        }

        /// <summary>
        /// Handles a few domain property names here, and every change, handled or not, then goes on
        /// to the base handler at the end.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A device response can change overall status, the status without ballasts and
                // ballast status, so all three are recomputed.
                case "ResponseRecieved":
                    UpdateStatus();
                    UpdateStatusWithoutBallasts();
                    UpdateStatusForBallasts();
                    break;

                case "ModelInfo":
                    {
                        // The count change must be worked out before
                        // UpdateLinkNodeONChaningTheCommunicationMode replaces
                        // LinkNodeResponsibleForLinkAssignment. It is -1 when the master-device
                        // link node is gone but a responsible node is still set, +1 when a
                        // master-device node exists but no responsible node is set yet, and 0 when
                        // both are set or both are null.
                        int countComparisonTwoModels = (LinkNodeToCommunicationsMasterDevice == null && LinkNodeResponsibleForLinkAssignment != null) ? -1
                                                     : (LinkNodeToCommunicationsMasterDevice != null && LinkNodeResponsibleForLinkAssignment == null) ? 1
                                                     : 0;
                        ReCalculateAssignedToLinkProperty();
                        UpdateLinkNodeONChaningTheCommunicationMode();
                        DeviceGroupModelView.AreaModelView.AddRemovePropertyChangeAndUpdateAssignableObjectCount(this, countComparisonTwoModels);
                        break;
                    }
                // Device firmware status on the link is refreshed only when the device has a
                // controlling processor link with a link assigned, has responded or mismatched,
                // and is not upgradable.
                case "FirmwareRevStatus":
                    // Firmware updates; Refresh children of Link Node for Firmware property
                    if (LinkNodeOnControllingProcessor != null
                        && LinkNodeOnControllingProcessor.LinkAssignedTo != null
                        && (DeviceResponseState == DeviceResponseStateEnum.Responded || DeviceResponseState == DeviceResponseStateEnum.Mismatch)
                        && !IsDeviceUpgradable)
                    {
                        LinkNodeOnControllingProcessor.LinkAssignedTo.UpdateStatusForDeviceFirmware();
                    }
                    break;
                case "IsEmergencyController":
                    ParentModelView.OnPropertyChanged(e.PropertyName);
                    break;
                // The link node shows the device serial number, so it is told to refresh that
                // property.
                case nameof(SerialNumber):
                    if(LinkNodeResponsibleForLinkAssignment != null)
                    {
                        LinkNodeResponsibleForLinkAssignment.OnPropertyChanged(nameof(LinkNodeResponsibleForLinkAssignment.DeviceSerialNumber));
                    }
                    break;
            }

            base.DomainObject_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Sets the cached field back to null and then reads CanBeAssignedToLink, returning
        /// whatever that read gives.
        /// </summary>
        private bool ReCalculateAssignedToLinkProperty()
        {
            canBeAssignedToLink = null;
            return CanBeAssignedToLink;
        }

        /// <summary>
        /// Keeps the widest MaxEngravingWidthInPointUnit from each map separately. With widths
        /// 12.5, 30 and 18 the result is 30, and an empty map gives 0.
        /// </summary>
        internal void UpdateEngravingRuleLineMaxWidth()
        {
            double maxWidth = 0;
            foreach(var engravingInfo in KeypadButtonEngravings.Values)
            {
                if (engravingInfo.MaxEngravingWidthInPointUnit > maxWidth)
                {
                    maxWidth = engravingInfo.MaxEngravingWidthInPointUnit;
                }
            }

            double userEngravingMaxWidth = 0;
            foreach (var userEngravingInfo in KeypadButtonUserEngravings.Values)
            {
                if (userEngravingInfo.MaxEngravingWidthInPointUnit > userEngravingMaxWidth)
                {
                    userEngravingMaxWidth = userEngravingInfo.MaxEngravingWidthInPointUnit;
                }
            }

            // Both widths are written only after both loops finish, so the two fields are always
            // updated together.
            engravingRuleLineMaxWidth = maxWidth;
            userEngravingRuleLineMaxWidth = userEngravingMaxWidth;
        }

        /// <summary>
        /// The responsible link node follows the master-device link node: it is null when that node
        /// is null, and otherwise it is the model view found for it.
        /// </summary>
        internal void UpdateLinkNodeONChaningTheCommunicationMode()
        {
            if (LinkNodeToCommunicationsMasterDevice == null)
            {
                LinkNodeResponsibleForLinkAssignment = null;
            }
            else if (LinkNodeToCommunicationsMasterDevice != null)
            {
                LinkNodeResponsibleForLinkAssignment = LinkNodeModelView.GetModelView(LinkNodeToCommunicationsMasterDevice);
            }

            // Bindings on the assignability properties are raised after the node changes, and the
            // parent is asked to refresh IsAssignable when it exists.
            RaisePropertyChangedEvent("CanBeAssignedToLink");
            RaisePropertyChangedEvent("IsAssignableOnEthernet");

            if (ParentModelView != null)
            {
                ParentModelView.OnPropertyChanged("IsAssignable");
            }
        }

        /// <summary>
        /// Does nothing at this level.
        /// </summary>
        internal virtual void UpdateAccessors()
        {

        }

        /// <summary>
        /// Passes the sensor's domain object to the device and returns the device's true or false
        /// result.
        /// </summary>
        public bool AssignSensorToNextAvailableBallastSensorConnection(SensorModelView sensorModelView)
        {
            return Device.AssignSensorToNextAvailableBallastSensorConnection(sensorModelView.Sensor);
        }

        /// <summary>
        /// Same as the overload above, but the domain device is also given the link the sensor
        /// should use.
        /// </summary>
        public bool AssignSensorToNextAvailableBallastSensorConnection(SensorModelView sensorModelView,
                                                                       LinkModelView linkModelView)
        {
            return Device.AssignSensorToNextAvailableBallastSensorConnection(sensorModelView.Sensor,
                                                                             linkModelView.Link);
        }

        /// <summary>
        /// Files a child into the list that matches its kind, and skips it if it is already there.
        /// The parent is told only when something new was added, and it receives the category it
        /// should list this device under: Devices by default, Sensors or Occupancy for sensors. A
        /// child of any other kind, or a sensor that fails its condition, is not stored.
        /// </summary>
        public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            bool found = false;
            WhereProgrammedDisplayObjectType displayObject = WhereProgrammedDisplayObjectType.Devices;

            // Sensor connections are tracked apart from ChildItemsForWhereProgrammed so that
            // traversal can place them after the non-IR buttons.
            if (child is SensorConnectionModelViewBase)
            {
                if (!childSensorConnectionForTraversal.Contains(child))
                {
                    childSensorConnectionForTraversal.Add(child);
                    found = true;
                }
            }
            else if (child is KeypadButtonModelView)
            {
                if (!ChildItemsForWhereProgrammed.Contains(child))
                {
                    ChildItemsForWhereProgrammed.Add(child);
                    found = true;
                }
            }
            else if (child is SensorModelView && (child as SensorModelView).IsProgrammableForSensorMode)
            {
                // The Sensors and Occupancy keys are indexed directly here, so both must already
                // exist in childSensorsForTraversal.
                if (!childSensorsForTraversal[WhereProgrammedDisplayObjectType.Sensors].Contains(child))
                {
                    childSensorsForTraversal[WhereProgrammedDisplayObjectType.Sensors].Add(child);
                    displayObject = WhereProgrammedDisplayObjectType.Sensors;
                    found = true;
                }
            }
            else if (child is OccupancySensorModelView && (child as OccupancySensorModelView).OccupancyGroupModelView != null)
            {
                // An occupancy sensor is listed only when it belongs to an occupancy group.
                if (!childSensorsForTraversal[WhereProgrammedDisplayObjectType.Occupancy].Contains(child))
                {
                    childSensorsForTraversal[WhereProgrammedDisplayObjectType.Occupancy].Add(child);
                    displayObject = WhereProgrammedDisplayObjectType.Occupancy;
                    found = true;
                }
            }
            
            // Forwarding the device upward is what brings this device into the parent's own
            // traversal lists.
            if (found && this.ParentModelView != null)
            {
                this.ParentModelView.AddChildToList(this, displayObject);
            }
        }

        /// <summary>
        /// Each AddChildNode reassigns treeNode, so every later level nests under the last node
        /// that was added. Children are added in this order: non-IR buttons, sensor connections, IR
        /// buttons under their own node, then sensors for the requested category, each group sorted
        /// by Index.
        /// </summary>
        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Add a level for devices
            treeNode = treeNode.AddChildNode();
            // The first level shows the device group text for the category being traversed.
            treeNode.DisplayText = WhereProgrammedDisplayString(displayObjectType);

            // The device name gets its own level only when CanAddToParentList allows it. Otherwise
            // children attach directly under the group-text node.
            if (this.CanAddToParentList())
            {
                treeNode = treeNode.AddChildNode();
                treeNode.DisplayText = Name;
            }

            // Keypad buttons; non-IR buttons first
            ChildItemsForWhereProgrammed.OfType<KeypadButtonModelView>().Where(button => !button.IsIRButton.HasValue || !button.IsIRButton.Value)
                                        .OrderBy(button => button.Index).ToList().ForEach(childItem => childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType));

            // Sensor Connections
            childSensorConnectionForTraversal.OrderBy(sensorConnection => sensorConnection.Index).ToList().ForEach(childItem => childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType));

            // IR Keypad buttons
            List<KeypadButtonModelView> childItemsDisplayObjects = ChildItemsForWhereProgrammed.OfType<KeypadButtonModelView>().Where(button => button.IsIRButton.HasValue && button.IsIRButton.Value)
                                        .OrderBy(button => button.Index).ToList();

            // An IR remotes node is added only when there is at least one IR button. A button
            // whose IsIRButton is null counts as non-IR and was handled above.
            if(childItemsDisplayObjects.Count > 0)
            {
                treeNode = treeNode.AddChildNode();
                treeNode.DisplayText = VisualIdManager.GetManager().GetString(I18NStringKey.LDE_IRRemotes);
                
                childItemsDisplayObjects.ForEach(childItem =>
                {
                    childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
                });
            }

            // Sensors Or Occupancy Sensors
            if (childSensorsForTraversal.ContainsKey(displayObjectType))
            {
                // Only the list for the requested category is walked. Categories without a key,
                // such as Devices, add no sensors.
                childSensorsForTraversal[displayObjectType].OrderBy(sensor => sensor.Index).ToList().ForEach(childItem => childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType));
            }
        }

        /// <summary>
        /// Ignores the category and returns the same text as the parameterless overload. Subclasses
        /// may override it.
        /// </summary>
        public virtual string WhereProgrammedDisplayString(WhereProgrammedDisplayObjectType displayObjectType)
        {
            return this.WhereProgrammedDisplayString();
        }

        /// <summary>
        /// Builds the device group name, a box-number part for control-station devices, and, when
        /// the first button group uses a function template, the template name. Example: group
        /// "Hall", box "2", device Index 3 of several, template "Scene" gives "Hall", then " " plus
        /// prefix, "2" and suffix, then "(3) (Scene)".
        /// </summary>
        public override string WhereProgrammedDisplayString()
        {
            StringBuilder builder = new StringBuilder(this.DeviceGroupModelView.Name);

            // For this object type the parent is cast to ControlStationModelView, and the box text
            // is appended only when BoxNumber is non-empty.
            if (ObjectType == ObjectType.ControlStationDevice)
            {
                string boxNumber = ((ControlStationModelView)ParentModelView).BoxNumber;

                if (!string.IsNullOrEmpty(boxNumber))
                {
                    builder.AppendFormat(
                        " {0}{1}{2}",
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ControlStationName_BoxNumberPrefix),
                        boxNumber,
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ControlStationName_BoxNumberSuffix));
                }
            }

            // Index is treated as 1-based: device 1 reads DeviceModelViewCollection[0] of its own
            // group.
            ButtonGroupModelViewCollection childButtonGroups = DeviceGroupModelView.DeviceModelViewCollection[Index - 1].ChildButtonGroupModelViewCollection;

            // With no button groups there is no template to show, so only the name and box text
            // are returned.
            if(childButtonGroups.Count == 0)
            {
                return builder.ToString();
            }

            var templateName = string.Empty;
            var firstbuttongroup = childButtonGroups[0];
            var buttonGroupProgrammingType = firstbuttongroup.ButtonGroupProgrammingType;

            // When the group holds more than one device, the device Index is added before the
            // template name so devices can be told apart. A single device shows only the template
            // name.
            if(DeviceGroupModelView.DeviceModelViewCollection.Count > 1 )
            {
                // add numbers to display items
                if ( (buttonGroupProgrammingType == ButtonGroupProgrammingType.Template))
                {
                    templateName = firstbuttongroup.ButtonGroupTemplateModelView.WhereProgrammedDisplayString();
                    builder.AppendFormat("({0}) ({1})", Index, templateName);
                }

            }
            else
            {
                if ( (buttonGroupProgrammingType == ButtonGroupProgrammingType.Template) )
                {
                    templateName = firstbuttongroup.ButtonGroupTemplateModelView.WhereProgrammedDisplayString();
                    builder.AppendFormat(" ({0})", templateName);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// The per-category lists are emptied, but the dictionary keys stay, so the direct indexing
        /// in AddChildToList still works on the next pass.
        /// </summary>
        public override void ClearWhereProgrammedChildList()
        {
            childSensorConnectionForTraversal.Clear();
            childSensorsForTraversal.ForEach(mapping => mapping.Value.Clear());

            base.ClearWhereProgrammedChildList();
        }

        public bool IsProgrammableDevice
        {
            get
            {
                return Device.IsProgrammableDevice;
            }
        }

        /// <summary>
        /// Returns whether the device can be assigned on PoE
        /// </summary>
        public bool CanAssignOnPoE
        {
            get
            {
                return Device.CanAssignOnPoE;
            }
        }

        /// <summary>
        /// Each read returns a new, empty collection.
        /// </summary>
        public ObservableCollection<DomainObjectModelViewBase> ProgrammableDeviceModelViewCollection
        {
            get
            {
                return new ObservableCollection<DomainObjectModelViewBase>();
            }
        }

        /// <summary>
        /// Gives the same value as IsProgrammableDevice.
        /// </summary>
        public bool HasProgrammableDevices
        {
            get
            {
                return IsProgrammableDevice;
            }
        }
        
        /// <summary>
        /// True only for a ControlStationDeviceModelView whose device type reports that it can
        /// control zones assigned on other devices.
        /// </summary>
        public bool CanControlZonesAssignedOnOtherDevices()
        {
            return (this is ControlStationDeviceModelView)
                && ControlStationDeviceInfo.ControlStationDeviceType.CanControlZonesAssignedOnOtherDevices();
        }

        /// <summary>
        /// Returns whether function templates are supported
        /// 1. For QS product - it returns true only if the model is not obsolete and at least one button group has an allowable standalone QS template
        /// 2. For Radio Ra3 product - it cannot support function temaplte, so it will return false
        /// </summary>
        public bool IsFunctionTemplateSupported
        {
            // Any product that is neither RadioRa3 nor Quantum/MyRoom falls through and returns
            // true. A Quantum or MyRoom device with a null button-group collection also returns
            // true.
            get
            {
                bool supportsFunctionTemplates = true;

                if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                {
                    supportsFunctionTemplates = false;
                }
                else if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && ChildButtonGroupModelViewCollection != null)
                {
                    if (ModelInfo.IsObsolete || !ChildButtonGroupModelViewCollection.Any(childButtonGroups => childButtonGroups.AllowableStandaloneQSTemplateInfosForThisButtonGroup.Count > 0))
                    {
                        supportsFunctionTemplates = false;
                    }
                }

                return supportsFunctionTemplates;
            }
        }

        public bool IsSensorDevice
        {
            get
            {
                return IsOccupancySensor || IsVacancySensor || IsDaylightingSensor;
            }
        }

        public IActivatableObject ActivatableDevice
        {
            get
            {
                return this.Device;
            }
        }
        
        /// <summary>
        /// The two intensity assignments count as programming even when the base reports none.
        /// </summary>
        public override bool HasProgramming
        {
            get
            {
                return base.HasProgramming || AssociatedStatusIntensityPresetAssignment != null || AssociatedBacklightIntensityPresetAssignment != null;
            }
        }

        /// <summary>
        /// The old assignment is unhooked before the field changes and the new one is hooked after
        /// it, so only the current assignment is listened to. HasProgramming is raised because it
        /// depends on this value.
        /// </summary>
        public override PresetAssignmentModelView AssociatedBacklightIntensityPresetAssignment
        {
            get
            {
                return associatedBacklightIntensityPresetAssignment;
            }
            set
            {
                if (associatedBacklightIntensityPresetAssignment != value)
                {
                    RemovePropertyChangedEventForBacklightIntensity();

                    associatedBacklightIntensityPresetAssignment = value;

                    AddPropertyChangedEventForBacklightIntensity();
                    OnPropertyChanged("AssociatedBacklightIntensityPresetAssignment");
                    OnPropertyChanged("HasProgramming");
                }
            }
        }

        public override PresetAssignmentModelView AssociatedStatusIntensityPresetAssignment
        {
            get
            {
                return associatedStatusIntensityPresetAssignment;
            }
            set
            {
                if (associatedStatusIntensityPresetAssignment != value)
                {
                    RemovePropertyChangedEventForStatusIntensity();

                    associatedStatusIntensityPresetAssignment = value;

                    AddPropertyChangedEventForStatusIntensity();
                    OnPropertyChanged("AssociatedStatusIntensityPresetAssignment");
                    OnPropertyChanged("HasProgramming");
                }
            }
        }

        /// <summary>
        /// True only for a Palladiom keypad that has both a backlight and a status assignment whose
        /// levels AreEqualIntensities treats as equal. In every other case it is false.
        /// </summary>
        public bool IsStatusIntensityAuto
        {
            get
            {
                bool isAuto = false;
                if (this.IsPalladiomKeypad && AssociatedBacklightIntensityPresetAssignment != null && AssociatedStatusIntensityPresetAssignment != null)
                {
                    isAuto = IntensityHelperMethods.AreEqualIntensities(AssociatedBacklightIntensityPresetAssignment.Level, AssociatedStatusIntensityPresetAssignment.Level);
                }

                return isAuto;
            }
        }

        /// <summary>
        /// Does nothing when there is no status assignment. When there is one, the backlight
        /// assignment must also be set, because its Level is read without a null check.
        /// </summary>
        public void UpdateStatusIntensityAsAuto()
        {
            if (AssociatedStatusIntensityPresetAssignment != null)
            {
                // The status value is derived from the backlight level through
                // GetCorrespondingStatusIntensity and written as the IntensityValue parameter.
                AssociatedStatusIntensityPresetAssignment.UpdateParameter(AssignmentCommandParameterType.IntensityValue, IntensityHelperMethods.GetCorrespondingStatusIntensity(AssociatedBacklightIntensityPresetAssignment.Level));
            }
        }

        /// <summary>
        /// The hook and unhook helpers skip a null assignment, so the setters can call them on any
        /// value.
        /// </summary>
        private void AddPropertyChangedEventForBacklightIntensity()
        {
            if (associatedBacklightIntensityPresetAssignment != null)
            {
                associatedBacklightIntensityPresetAssignment.PropertyChanged += AssociatedBacklightPresetAssignment_PropertyChanged;
            }
        }

        private void AddPropertyChangedEventForStatusIntensity()
        {
            if (associatedStatusIntensityPresetAssignment != null)
            {
                associatedStatusIntensityPresetAssignment.PropertyChanged += AssociatedStatusIntensityPresetAssignment_PropertyChanged;
            }
        }

        /// <summary>
        /// When the watched assignment reports IsDeleted, setting the property to null goes through
        /// the setter, which unhooks this handler and raises HasProgramming.
        /// </summary>
        private void AssociatedStatusIntensityPresetAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "IsDeleted")
            {
                AssociatedStatusIntensityPresetAssignment = null;
            }
        }

        void AssociatedBacklightPresetAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDeleted")
            {
                AssociatedBacklightIntensityPresetAssignment = null;
            }
        }

        private void RemovePropertyChangedEventForBacklightIntensity()
        {
            if (associatedBacklightIntensityPresetAssignment != null)
            {
                associatedBacklightIntensityPresetAssignment.PropertyChanged -= AssociatedBacklightPresetAssignment_PropertyChanged;
            }
        }

        private void RemovePropertyChangedEventForStatusIntensity()
        {
            if (associatedStatusIntensityPresetAssignment != null)
            {
                associatedStatusIntensityPresetAssignment.PropertyChanged -= AssociatedStatusIntensityPresetAssignment_PropertyChanged;
            }
        }

        public void ApplyEngravingSuggestion(ModelEngravingSuggestionInfo modelEngravingSuggestionInfo)
        {
            this.Device.ApplyEngravingSuggestion(modelEngravingSuggestionInfo);
        }

        /// <summary>
        /// Finds the cached model view for the device's CommunicationsMasterDevice, using the view
        /// type that matches the device's ObjectType. Any other object type returns null.
        /// </summary>
        public static DeviceModelViewBase GetDeviceModelView(DomainDeviceBase device)
        {
            DeviceModelViewBase deviceModelView = null;

            switch (device.ObjectType)
            {
                case ObjectType.ControlStationDevice:
                    deviceModelView = ModelViewCache.GetModelView<ControlStationDeviceModelView>(device.CommunicationsMasterDevice);
                    break;

                case ObjectType.EnclosureDevice:
                    deviceModelView = ModelViewCache.GetModelView<EnclosureDeviceModelView>(device.CommunicationsMasterDevice);
                    break;

                case ObjectType.P3PProc:
                    deviceModelView = ModelViewCache.GetModelView<ProcessorModelView>(device.CommunicationsMasterDevice);
                    break;
                case ObjectType.DynetControlStationDevice:
                    deviceModelView = ModelViewCache.GetModelView<SliderControlStationDeviceModelView>(device.CommunicationsMasterDevice);
                    break;
            }

            return deviceModelView;
        }
    }
}
