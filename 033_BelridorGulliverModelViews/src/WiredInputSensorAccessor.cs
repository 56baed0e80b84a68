/*
 * Builds and keeps current the list behind a wired-input screen, pairing each input placeholder
 * with the sensor assigned to it, or with null when the input is unassigned. The list is built
 * lazily on the first read of WiredInputSensorConnectionCollection, and the route depends on what
 * Data is: a control station, a single DeviceModelView, or an enclosure. The enclosure route then
 * splits into whole-unit emergency interface, ViveHub and per-device cases. Later, device
 * collection changes, sensor association changes and device property changes either patch entries
 * in place or set the backing field to null and raise a change, so the next read rebuilds
 * everything. Entries are matched to model objects with Equals on keys and placeholders, so every
 * update path depends on the identity and order of entries.
 */
#region Namespace
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.Utilities;
#endregion

namespace Belridor.Gulliver.ModelViews
{
    public partial class WiredInputSensorAccessor : InputOutputAccessor
    {
        #region Constructor
        /// <summary>
        /// Chains to the three-argument constructor, passing null as its second argument along with
        /// the group and the option type.
        /// </summary>
        public WiredInputSensorAccessor(DeviceGroupModelViewBase deviceGroupModelView, InputOutputOptionType optionType)
            : this(deviceGroupModelView, null, optionType)
        { }

        /// <summary>
        /// The wired inputs of one device of the group, or of the whole group when deviceModelView is null;
        /// devices added to or removed from the group keep the list in step.
        /// </summary>
        public WiredInputSensorAccessor(DeviceGroupModelViewBase deviceGroupModelView, DeviceModelViewBase deviceModelView, InputOutputOptionType optionType)
            : base(optionType)
        {
            Data = deviceGroupModelView;
            DeviceModelView = deviceModelView;
            deviceGroupModelView.DeviceModelViewCollection.CollectionChanged += DeviceModelViewCollection_CollectionChanged;
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Backing list for WiredInputSensorConnectionCollection. Null is a meaningful state: it
        /// means the list must be rebuilt, and several handlers set it to null rather than patching
        /// it. Each key is the assigned sensor (a SensorModelView or an emergency interface's
        /// AssociatedSensor), or null when the input is unassigned. Each value is the placeholder
        /// row for one input.
        /// </summary>
        private ObservableCollection<BelridorKeyValuePair<object, WiredDevicePlaceholder>>
            wiredInputSensorConnectionCollection = null;

        /// <summary>
        /// Fixed input count passed to CreateInputWiredSensorConnectionsForEnclosure for the three
        /// device types that are not sized from their own sensor connection collection.
        /// </summary>
        private const int WiredSensorCount = 4;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Reacts to changes on devices that were added while the list existed. A new ModelInfo
        /// makes every entry stale, so the list is dropped and a change is raised; a binding that
        /// reads the property again then triggers a full rebuild. IsAssignedToLink does not change
        /// which inputs exist, so it only refreshes the existing placeholders.
        /// </summary>
        private void device_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ModelInfo")
            {
                // In case of Wired Input Sensors and device changed, we will recreate the whole wiredInputSensorConnectionCollection collection
                wiredInputSensorConnectionCollection = null;
                RaisePropertyChangedEvent("WiredInputSensorConnectionCollection");
            }
            else if (e.PropertyName == "IsAssignedToLink")
            {
                EnclosureModelView enclosureModelView = Data as EnclosureModelView;
                // Only a list that is already built, on an enclosure whose device info is of
                // GrafikEyeQsWiredDevice type, is refreshed; in every other case nothing happens.
                if (enclosureModelView != null && enclosureModelView.EnclosureDeviceInfo != null && enclosureModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GrafikEyeQsWiredDevice && wiredInputSensorConnectionCollection != null)
                {
                    // Each placeholder re-raises SensorTypes so bound controls recompute that
                    // value; the entries and their keys stay unchanged.
                    foreach (BelridorKeyValuePair<object, WiredDevicePlaceholder> pair in wiredInputSensorConnectionCollection)
                    {
                        pair.Value.OnPropertyChanged("SensorTypes");
                    }
                }
            }
        }

        #endregion

        #region Internal Properties
        /// <summary>
        /// Set only from within this class. When it is non-null and Data is not a control station,
        /// the list is built for this single device instead of for all devices of the group.
        /// </summary>
        public DeviceModelViewBase DeviceModelView { get; private set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Lazy: the first read after construction, or after any handler has set the backing field
        /// to null, runs CreateWiredInputSensorConnectionCollection. Reading this property inside a
        /// handler can therefore trigger a full rebuild.
        /// </summary>
        public ObservableCollection<BelridorKeyValuePair<object, WiredDevicePlaceholder>>
            WiredInputSensorConnectionCollection
        {
            get
            {
                if (wiredInputSensorConnectionCollection == null)
                {
                    CreateWiredInputSensorConnectionCollection();
                }

                return wiredInputSensorConnectionCollection;
            }
        }

        /// <summary>
        /// True when Data has at least one device and is either a control station or an enclosure
        /// whose first device is one of the listed types. Example: an enclosure whose first device
        /// is a ViveHubDevice yields true, while an enclosure with no devices, or a null Data,
        /// yields false. Data is cast to DeviceGroupModelViewBase, so it must be one whenever it is
        /// not null.
        /// </summary>
        public bool IsInputNumberDisplay
        {
            get
            {
                if (Data != null && ((DeviceGroupModelViewBase)Data).DeviceModelViewCollection.Count > 0)
                {
                    if (Data is EnclosureModelView)
                    {
                        // Only the first device's type is checked; the other devices in the
                        // enclosure do not affect the result.
                        EnclosureDeviceType type = ((EnclosureModelView)Data).DeviceModelViewCollection[0].EnclosureDeviceInfo.EnclosureDeviceType;

                        if (type == EnclosureDeviceType.GrafikEyeQsWiredDevice
                            || type == EnclosureDeviceType.Q3SensorControlDevice1
                            || type == EnclosureDeviceType.Q3SensorControlDevice2
                            || type == EnclosureDeviceType.ViveHubDevice
                            || type == EnclosureDeviceType.EnclosureEmergencyInterface
                            || type == EnclosureDeviceType.SeetouchSystemInterface)
                        {
                            return true;
                        }
                    }
                    else if (Data is ControlStationModelView)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Always starts from a new empty list, so any previous entries and their order are
        /// discarded. The checks run in a fixed precedence: a control station wins over
        /// DeviceModelView, which wins over the enclosure cases. Within an enclosure, the
        /// whole-unit check comes before the ViveHub check, so an enclosure type that matches both
        /// takes the whole-unit route.
        /// </summary>
        private void CreateWiredInputSensorConnectionCollection()
        {
            wiredInputSensorConnectionCollection = new ObservableCollection<BelridorKeyValuePair<object, WiredDevicePlaceholder>>();

            // For ControlStation 2nd level we need to display all the WiredInputSensorConnections for the buttons on the 2nd Level
            // ie. the Buttons on the Enclosure
            if (Data is ControlStationModelView)
            {
                // Every device of the station contributes, filtered by this accessor's Type inside
                // AddAllSensorConnectionsOfDevice. Entries appear in device order, then in
                // connection order.
                foreach (DeviceModelViewBase deviceModelView in ((ControlStationModelView)Data).DeviceModelViewCollection)
                {
                    AddAllSensorConnectionsOfDevice(deviceModelView);
                }
            }
            else if (DeviceModelView != null)
            {
                CreateInputWiredSensorConnectionsForDevice(DeviceModelView);
            }
            else if (Data is EnclosureModelView)
            {
                EnclosureModelView enclosureModelView = (EnclosureModelView)Data;
                // Whole-unit enclosures skip all per-device logic, so they get at most one row.
                if (enclosureModelView.EnclosureType.ShouldTelneriaEliAssignToWholeUnit())
                {
                    CreateInputSensorConnectionsWhenTelneriaEliAssignedToWholeUnit();
                }
                else if (enclosureModelView.EnclosureType == EnclosureType.ViveHub)
                {
                    CreateInputWiredSensorConnectionsForViveHub();
                }
                else
                {
                    // Each device adds its own entries in collection order; device types not
                    // handled by the switch in CreateInputWiredSensorConnectionsForDevice add
                    // nothing.
                    foreach (DeviceModelViewBase deviceModelView in enclosureModelView.DeviceModelViewCollection)
                    {
                        CreateInputWiredSensorConnectionsForDevice(deviceModelView);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses how many input rows a device gets by its enclosure device type. Some types use
        /// the fixed WiredSensorCount, and others use the size of their own
        /// SensorConnectionModelViewCollection. A group of relay and switch types gets no rows, and
        /// any type not listed also adds nothing.
        /// </summary>
        private void CreateInputWiredSensorConnectionsForDevice(DeviceModelViewBase deviceModelView)
        {

            switch (deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType)
            {

                case EnclosureDeviceType.GrafikEyeQsWiredDevice:
                case EnclosureDeviceType.CasetaWirelessDimmerWithEmergencyInterface:
                case EnclosureDeviceType.Q3WiredVirtualDevice100:
                    CreateInputWiredSensorConnectionsForEnclosure(WiredSensorCount, deviceModelView);
                    break;

                case EnclosureDeviceType.Q3WiredVirtualDevice:
                case EnclosureDeviceType.EnclosureEmergencyNoDimming:
                case EnclosureDeviceType.EnclosureEmergencyE1ReturnOnly:
                case EnclosureDeviceType.CasetaWirelessDimmerWithEmergencyInterfaceNoDimming:
                case EnclosureDeviceType.SingleInputLptSparkWithZonesMode0:
                    // Sized from the device's own connections, so a device with three sensor
                    // connections gets three rows.
                    CreateInputWiredSensorConnectionsForEnclosure(deviceModelView.SensorConnectionModelViewCollection.Count, deviceModelView);
                    break;

                //For a Linkable GRX-IP-L-24 Bridge there some vista bridges of some circuits as links. No NeedSensorConnection.
                case EnclosureDeviceType.LinkableGrxIpL24Bridge:
                
                case EnclosureDeviceType.GRX3PKGRP:
                case EnclosureDeviceType.GRX3PKClassOneRelay:
                case EnclosureDeviceType.GRX3PKClassTwoRelay:
                case EnclosureDeviceType.GRX3PKClassOneOptRelay:
                case EnclosureDeviceType.GRX3PKClassTwoOptRelay:

                case EnclosureDeviceType.GRAFIK3PKGroupedSwitch:
                case EnclosureDeviceType.GRAFIK3PKClassOneRelay:
                case EnclosureDeviceType.GRAFIK3PKClassTwoRelay:
                case EnclosureDeviceType.GRAFIK3PKClassOneOptRelay:
                    break;

                case EnclosureDeviceType.EnclosureEmergencyInterface:
                case EnclosureDeviceType.Q3SensorControlDevice1:
                case EnclosureDeviceType.Q3SensorControlDevice2:
                case EnclosureDeviceType.SeetouchSystemInterface:
                case EnclosureDeviceType.ViveHubDevice:
                case EnclosureDeviceType.FCSUnitOrPanelOrZone:
                case EnclosureDeviceType.FCSQSensorBox:
                case EnclosureDeviceType.FCSRelayBox:
                case EnclosureDeviceType.FCSFectorFlexSystemPanel:
                case EnclosureDeviceType.FCSSensorBox:
                case EnclosureDeviceType.FCSScanModule:
                case EnclosureDeviceType.FCSMotor:
                case EnclosureDeviceType.FCSController:
                case EnclosureDeviceType.EnclosureEmergencyInterfaceInclusiveZones:
                case EnclosureDeviceType.CasetaWirelessDimmerWithEmergencyInterfaceInclusiveZones:
                    // CreateInputSensorConnectionsForESN reads Data's first device rather than
                    // deviceModelView, so for these types the result does not depend on which
                    // device of the group was passed in.
                    CreateInputSensorConnectionsForESN();
                    break;

            }
        }

        /// <summary>
        /// Copies the enclosure's InputSensorConnections pairs into the list one by one, keeping
        /// their order and their keys as given; no new placeholders are created here.
        /// </summary>
        private void CreateInputWiredSensorConnectionsForViveHub()
        {
            EnclosureModelView enclosure = (EnclosureModelView)Data;

            // The copy is skipped when the group has no devices or when its first slot holds
            // null.
            if (((DeviceGroupModelViewBase)Data).DeviceModelViewCollection.Count > 0 && ((DeviceGroupModelViewBase)Data).DeviceModelViewCollection[0] != null)
            {
                //For the device, need to create the sequence along GroupNumber, 
                foreach (KeyValuePair<object, WiredDevicePlaceholder> sensorConn in enclosure.InputSensorConnections)
                {
                    wiredInputSensorConnectionCollection.Add(new BelridorKeyValuePair<object, WiredDevicePlaceholder>(sensorConn.Key, sensorConn.Value));
                }
            }
        }

        /// <summary>
        /// Finds the first device that has an emergency lighting interface association and adds a
        /// single row for it with group number 1. If no device has one, the list stays empty.
        /// </summary>
        private void CreateInputSensorConnectionsWhenTelneriaEliAssignedToWholeUnit()
        {
            DeviceModelViewBase deviceModelViewBase = ((DeviceGroupModelViewBase)Data).DeviceModelViewCollection.FirstOrDefault(deviceModelView => deviceModelView.DeviceSensorAssociationForEmergencyLightingInterface != null);
            AddWiredDevicePlaceHolderForEmergencyLightingInterface(deviceModelViewBase, "1");
        }

        /// <summary>
        /// Adds one row for a device's emergency lighting interface association, keyed by its
        /// AssociatedSensor, or by null when no sensor is assigned. Nothing is added when the
        /// device or its association is null. Both callers add this row last, and
        /// deviceSensorAssociation_PropertyChanged relies on that by updating the last entry.
        /// </summary>
        private void AddWiredDevicePlaceHolderForEmergencyLightingInterface(DeviceModelViewBase deviceModelViewBase, string groupNumber)
        {
            if (deviceModelViewBase == null) return;

            DeviceSensorAssociationModelView deviceSensorAssociationModelView = deviceModelViewBase.DeviceSensorAssociationForEmergencyLightingInterface;
            if (deviceSensorAssociationModelView != null)
            {
                // Removing the handler before adding it keeps exactly one subscription when the
                // list is rebuilt several times for the same association; without the removal,
                // each rebuild would add another handler call.
                deviceSensorAssociationModelView.PropertyChanged -= deviceSensorAssociation_PropertyChanged;
                deviceSensorAssociationModelView.PropertyChanged += deviceSensorAssociation_PropertyChanged;
                // This placeholder has no sensor connection, only the association and the group
                // number text passed in.
                WiredDevicePlaceholder wiredDevicePlaceholder = new WiredDevicePlaceholder(null, deviceSensorAssociationModelView, groupNumber);
                if (deviceSensorAssociationModelView.AssociatedSensor != null)
                {
                    wiredInputSensorConnectionCollection.Add(new BelridorKeyValuePair<object, WiredDevicePlaceholder>(wiredDevicePlaceholder.DeviceSensorAssociationModelView.AssociatedSensor, wiredDevicePlaceholder));
                }
                else
                {
                    wiredInputSensorConnectionCollection.Add(new BelridorKeyValuePair<object, WiredDevicePlaceholder>(null, wiredDevicePlaceholder));
                }
            }
        }

        /// <summary>
        /// Builds the rows for an ESN-style device from Data's first device. Its connections are
        /// sorted into three lists by current sensor type (BplVariable, BpsAbsolute and occupancy
        /// kinds), while contact closures and other types go into none. When every list has
        /// entries, connections are handled in triples, one from each list. Otherwise every
        /// connection is numbered in order. The emergency interface row, when the product allows
        /// it, comes after all of these.
        /// </summary>
        private void CreateInputSensorConnectionsForESN()
        {
            // Requires Data to have at least one device; only the first is read.
            DeviceModelViewBase esnDeviceModelView = ((DeviceGroupModelViewBase)Data).DeviceModelViewCollection[0];
            #region wired sensor Connection ESN Changes
            List<SensorConnectionModelViewBase> buttonPanelLightsSensorConnections = new List<SensorConnectionModelViewBase>();
            List<SensorConnectionModelViewBase> photoSensorControlSensorConnections = new List<SensorConnectionModelViewBase>();
            List<SensorConnectionModelViewBase> buttonPanelSensorConnections = new List<SensorConnectionModelViewBase>();

            // Sorting uses the current SensorTypes, not the default type, so a connection whose
            // type changes lands in a different list on the next build.
            foreach (SensorConnectionModelViewBase sensorConn in esnDeviceModelView.SensorConnectionModelViewCollection)
            {
                switch (sensorConn.SensorConnectionDetailInfo.SensorTypes)
                {
                    case SensorTypes.BpsAbsolute:
                        photoSensorControlSensorConnections.Add(sensorConn);
                        break;
                    case SensorTypes.BplVariable:
                        buttonPanelLightsSensorConnections.Add(sensorConn);
                        break;
                    case SensorTypes.Occupant:
                    case SensorTypes.Vacancy:
                    case SensorTypes.OccupancyVacancy:
                        buttonPanelSensorConnections.Add(sensorConn);
                        break;
                    case SensorTypes.ContactClosure:
                        //Do nothing.
                        break;
                    default:
                        break;
                }
            }
            // The number of complete triples is the size of the smallest list. Example: 2
            // BplVariable, 2 BpsAbsolute and 3 occupancy connections give iCount 2, so the third
            // occupancy connection is not handled in the triple layout.
            int iCount = Math.Min(Math.Min(buttonPanelLightsSensorConnections.Count, photoSensorControlSensorConnections.Count), buttonPanelSensorConnections.Count);

            // If any of the three lists is empty there are no triples, so every connection, of any
            // type, is numbered from 1. iCount is reused as the running number and ends equal to
            // the connection count; for example, 5 connections are numbered 1 to 5 and leave
            // iCount at 5.
            if (iCount == 0)
            {
                foreach (SensorConnectionModelViewBase sensorConn in esnDeviceModelView.SensorConnectionModelViewCollection)
                {
                    iCount++;
                    UpdateWiredDevicePlaceHolderForEsnSensorConnections(sensorConn, iCount.ToString());
                }
            }
            else
            {
                SensorConnectionModelViewBase sensorConnectionModelView = null;
                for (int i = 0; i < iCount; i++)
                {
                    // Outside QuantumResi or RadioRa3 products, each triple is passed to
                    // UpdateWiredDevicePlaceHolderForEsnSensorConnections in that order. The
                    // BplVariable connection carries the number i + 1 and the other two an empty
                    // group number, so the numbers read 1, 2 and so on, one per triple.
                    if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        sensorConnectionModelView = buttonPanelLightsSensorConnections[i];
                        UpdateWiredDevicePlaceHolderForEsnSensorConnections(sensorConnectionModelView, (i + 1).ToString());

                        sensorConnectionModelView = photoSensorControlSensorConnections[i];
                        UpdateWiredDevicePlaceHolderForEsnSensorConnections(sensorConnectionModelView, string.Empty);

                        sensorConnectionModelView = buttonPanelSensorConnections[i];
                        UpdateWiredDevicePlaceHolderForEsnSensorConnections(sensorConnectionModelView, string.Empty);
                    }
                    else
                    {
                        // For QuantumResi or RadioRa3, only the occupancy connection of each
                        // triple is used. It gets a row with a null key, an empty group number and
                        // the connection's first sensor association, or null when it has none.
                        sensorConnectionModelView = buttonPanelSensorConnections[i];
                        SensorSensorConnectionAssociationModelView sensorSensorConnectionAssociationModelView =
                            (sensorConnectionModelView.SensorSensorConnectionAssociationModelViewCollection == null ||
                            sensorConnectionModelView.SensorSensorConnectionAssociationModelViewCollection.Count == 0) ? null :
                            sensorConnectionModelView.SensorSensorConnectionAssociationModelViewCollection[0];
                        WiredDevicePlaceholder wiredDevicePlaceholder = new WiredDevicePlaceholder(sensorConnectionModelView, sensorSensorConnectionAssociationModelView, string.Empty);
                        BelridorKeyValuePair<object, WiredDevicePlaceholder> keyValue = new BelridorKeyValuePair<object, WiredDevicePlaceholder>(null, wiredDevicePlaceholder);
                        wiredInputSensorConnectionCollection.Add(keyValue);
                    }
                }
            }
            #endregion

            // The emergency interface row is numbered iCount + 1, one past the last triple or the
            // last numbered connection. Example: two triples give it group 3, and five numbered
            // connections give it 6.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                AddWiredDevicePlaceHolderForEmergencyLightingInterface(esnDeviceModelView, (iCount + 1).ToString());
            }
        }

        /// <summary>
        /// Adds the rows for one sensor connection. A connection with no sensor association gives
        /// one unassigned row, and one with associations gives a row per association keyed by its
        /// sensor.
        /// </summary>
        private void AddSensorConnection(SensorConnectionModelViewBase sensorConnectionModelView, DeviceModelViewBase deviceModelView)
        {
            int groupNumber = 0;

            // PresetSwitch connections are left out of a MomentarySwitch list; this tests the
            // current SensorTypes, not the default type the caller filtered on.
            if (sensorConnectionModelView.SensorConnectionDetailInfo.SensorTypes.Equals(SensorTypes.PresetSwitch) && Type == InputOutputOptionType.MomentarySwitch)
                return;

            // The group number comes from the connection's detail when it names a device group.
            // Otherwise, for devices that are not DeviceMemberModelView, it is asked from the
            // control station or from the enclosure's InputSensorConnections, so Data must be
            // one of those two. For member devices it stays 0, and that value is never used,
            // because member devices take their number from
            // GetGroupNumberAndDisplayNameFromSensorConnection below.
            if (sensorConnectionModelView.SensorConnectionDetailInfo.DeviceGroup != DeviceModelViewGroup.NA)
                groupNumber = (int)sensorConnectionModelView.SensorConnectionDetailInfo.GroupNumber;
            else if (sensorConnectionModelView.SensorConnectionDetailInfo.DeviceGroup == DeviceModelViewGroup.NA && !(deviceModelView is DeviceMemberModelView))
                groupNumber = Data is ControlStationModelView ? ((ControlStationModelView)Data).GetGroupNumberFromSensorConnection(sensorConnectionModelView) : ((EnclosureModelView)Data).InputSensorConnections.GetGroupNumberFromSensorConnection(sensorConnectionModelView);

            // A null DisplayName also takes this branch, so such a connection shows as a single
            // unassigned row even when sensors are associated with it.
            if (sensorConnectionModelView.SensorSensorConnectionAssociationModelViewCollection.Count == 0 || sensorConnectionModelView.DisplayName == null)
            {
                BelridorKeyValuePair<int, string> groupNumberDisplayName = deviceModelView is DeviceMemberModelView ?
                    Data is ControlStationModelView ? ((ControlStationModelView)Data).GetGroupNumberAndDisplayNameFromSensorConnection(sensorConnectionModelView) : ((EnclosureModelView)Data).InputSensorConnections.GetGroupNumberAndDisplayNameFromSensorConnection(sensorConnectionModelView)
                    : new BelridorKeyValuePair<int, string>(groupNumber, sensorConnectionModelView.DisplayName);

                // Only the number from the pair is used; its display name part is not read here.
                WiredDevicePlaceholder wiredInputDevicePlaceholder = new WiredDevicePlaceholder(sensorConnectionModelView, (DeviceSensorAssociationModelView)null, groupNumberDisplayName.Key.ToString());
                BelridorKeyValuePair<object, WiredDevicePlaceholder> keyValue = new BelridorKeyValuePair<object, WiredDevicePlaceholder>(null, wiredInputDevicePlaceholder);
                wiredInputSensorConnectionCollection.Add(keyValue);
            }
            else
            {
                // One row per associated sensor, in association order. Each row is keyed by the
                // association's parent, which must be a SensorModelView or the cast throws.
                foreach (SensorSensorConnectionAssociationModelView sensorSensorConnection in
                     sensorConnectionModelView.SensorSensorConnectionAssociationModelViewCollection)
                {
                    BelridorKeyValuePair<int, string> groupNumberDisplayName = deviceModelView is DeviceMemberModelView ?
                        Data is ControlStationModelView ? ((ControlStationModelView)Data).GetGroupNumberAndDisplayNameFromSensorConnection(sensorConnectionModelView) :
                        ((EnclosureModelView)Data).InputSensorConnections.GetGroupNumberAndDisplayNameFromSensorConnection(sensorConnectionModelView) :
                        new BelridorKeyValuePair<int, string>(groupNumber, sensorConnectionModelView.DisplayName);

                    SensorModelView sensorModelView = (SensorModelView)sensorSensorConnection.ParentModelView;
                    WiredDevicePlaceholder wiredInputDevicePlaceholder = new WiredDevicePlaceholder(sensorConnectionModelView, sensorSensorConnection,
                        groupNumberDisplayName.Key.ToString());
                    BelridorKeyValuePair<object, WiredDevicePlaceholder> keyValue =
                        new BelridorKeyValuePair<object, WiredDevicePlaceholder>(sensorModelView, wiredInputDevicePlaceholder);
                    wiredInputSensorConnectionCollection.Add(keyValue);
                 }
            }
        }

        /// <summary>
        /// Inserts at devicePosition when it is zero or more and appends when it is negative, so -1
        /// means the end. A position larger than the list count makes Insert throw.
        /// </summary>
        private void InsertWiredInputSensorConnection(Int32 devicePosition, BelridorKeyValuePair<object, WiredDevicePlaceholder> keyvalue)
        {
            if (devicePosition >= 0)
            {
                    wiredInputSensorConnectionCollection.Insert(devicePosition, keyvalue);
            }
            else
            {
                wiredInputSensorConnectionCollection.Add(keyvalue);
            }
        }

        /// <summary>
        /// Adds rows only for connections whose DefaultSensorType fits this accessor's Type. Input
        /// and WiredSensors take BplVariable, PresetSwitch, MaintainedSwitch and OccupancyVacancy;
        /// MomentarySwitch takes only ToggleSwitch; any other Type adds nothing.
        /// </summary>
        private void AddAllSensorConnectionsOfDevice(DeviceModelViewBase deviceModelView)
        {
            foreach (SensorConnectionModelViewBase sensorConnectionModelView in deviceModelView.SensorConnectionModelViewCollection)
            {
                if (this.Type.Equals(InputOutputOptionType.Input) || this.Type.Equals(InputOutputOptionType.WiredSensors))
                {
                    switch (sensorConnectionModelView.SensorConnectionDetailInfo.DefaultSensorType)
                    {
                        case SensorTypes.BplVariable:
                        case SensorTypes.PresetSwitch:
                        case SensorTypes.MaintainedSwitch:
                            {
                                AddSensorConnection(sensorConnectionModelView, deviceModelView);
                            }
                            break;

                        case SensorTypes.OccupancyVacancy:
                            {
                                AddSensorConnection(sensorConnectionModelView, deviceModelView);
                            }
                            break;
                    }
                }

                if (this.Type.Equals(InputOutputOptionType.MomentarySwitch))
                {
                    if (sensorConnectionModelView.SensorConnectionDetailInfo.DefaultSensorType == SensorTypes.ToggleSwitch)
                    {
                        AddSensorConnection(sensorConnectionModelView, deviceModelView);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the list in step with devices added to or removed from the group.
        /// </summary>
        private void DeviceModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (DeviceModelViewBase deviceModelView in e.NewItems)
                    {
                        // While the list has not been built, new devices are skipped entirely,
                        // including the device_PropertyChanged subscription, since the next build
                        // reads the whole group.
                        if (wiredInputSensorConnectionCollection != null)
                        {
                            // If Q3 wired device is added to the collection at that time its sensor connection collection is incomplete.
                           if (deviceModelView is EnclosureDeviceModelView && deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Q3WiredVirtualDevice &&
                            ((EnclosureModelView)deviceModelView.ParentModelView).EnclosureType == EnclosureType.GrafikET)
                            {
                                // Sized from the device's connection count, as in
                                // CreateInputWiredSensorConnectionsForDevice, instead of going
                                // through the type filter.
                                CreateInputWiredSensorConnectionsForEnclosure(deviceModelView.SensorConnectionModelViewCollection.Count, deviceModelView);
                            }
                            else
                            {
                                AddAllSensorConnectionsOfDevice(deviceModelView);
                            }
                            deviceModelView.PropertyChanged += device_PropertyChanged;
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (DeviceModelViewBase deviceModelView in e.OldItems)
                    {
                        // Unsubscribed first so a removed device no longer reaches
                        // device_PropertyChanged.
                        deviceModelView.PropertyChanged -= device_PropertyChanged;
                        // Both the Q3 wired case in a GrafikET enclosure and an enclosure left
                        // with no devices discard the whole list. The ParentModelView casts assume
                        // that the device's parent is an EnclosureModelView.
                        if (deviceModelView is EnclosureDeviceModelView && 
                            ((deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Q3WiredVirtualDevice && ((EnclosureModelView)deviceModelView.ParentModelView).EnclosureType == EnclosureType.GrafikET) || 
                            ((EnclosureModelView)deviceModelView.ParentModelView).DeviceModelViewCollection.Count == 0))
                        {
                            // Q3 wired removed - Remove input wired connections of E1 interfaces
                            wiredInputSensorConnectionCollection = null;
                            // Raised after the null assignment so bindings read the property again
                            // and rebuild from the remaining devices.
                            OnPropertyChanged("WiredInputSensorConnectionCollection");
                        }
                        else
                        {
                            // Otherwise, rows are removed per connection. Reading
                            // WiredInputSensorConnectionCollection here rebuilds the list if it is
                            // null. The matches are remembered and removed only after the scan,
                            // because changing an ObservableCollection while enumerating it
                            // throws.
                            foreach (SensorConnectionModelViewBase sensorConnectionModelView in deviceModelView.SensorConnectionModelViewCollection)
                            {
                                List<BelridorKeyValuePair<object, WiredDevicePlaceholder>> keyValuePairsToRemove = new List<BelridorKeyValuePair<object, WiredDevicePlaceholder>>();

                                foreach (BelridorKeyValuePair<object, WiredDevicePlaceholder> sensorConnection in WiredInputSensorConnectionCollection)
                                {
                                    if (sensorConnectionModelView.Equals(sensorConnection.Value.SensorConnectionModelViewBase))
                                    {
                                        keyValuePairsToRemove.Add(sensorConnection);
                                    }
                                }

                                foreach (BelridorKeyValuePair<object, WiredDevicePlaceholder> keyValuePairToRemove in keyValuePairsToRemove)
                                {
                                    wiredInputSensorConnectionCollection.Remove(keyValuePairToRemove);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps row keys in step when sensor associations are added or removed; it does nothing
        /// while the list has not been built.
        /// </summary>
        private void SensorModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (wiredInputSensorConnectionCollection != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:

                        // Each new association is located through the placeholder whose
                        // SensorModelViewCollection contains it. The insert position is that row's
                        // index plus the association's index within the collection. Example: a row
                        // at index 3 holding the association at position 1 gives insertIndex 4,
                        // just after the row.
                        foreach (SensorSensorConnectionAssociationModelView sensorSensorConnectionModefView in e.NewItems)
                        {
                            SensorModelView sensorModelView = (SensorModelView)sensorSensorConnectionModefView.ParentModelView;
                            Int32 insertIndex = 0;
                            BelridorKeyValuePair<object, WiredDevicePlaceholder> targetKeyValuePlaceholder = null;
                            foreach (BelridorKeyValuePair<object, WiredDevicePlaceholder> keyValuePlaceholder
                                in WiredInputSensorConnectionCollection)
                            {
                                if (keyValuePlaceholder.Value.SensorModelViewCollection != null && keyValuePlaceholder.Value.SensorModelViewCollection.Contains(sensorSensorConnectionModefView))
                                {
                                    targetKeyValuePlaceholder = keyValuePlaceholder;
                                    insertIndex = WiredInputSensorConnectionCollection.IndexOf(keyValuePlaceholder) +
                                        keyValuePlaceholder.Value.SensorModelViewCollection.IndexOf(sensorSensorConnectionModefView);
                                    break;
                                }
                            }

                            if (targetKeyValuePlaceholder != null && targetKeyValuePlaceholder.Value != null)
                            {
                                // The parent of the sensor's SensorConnectionAssignedTo must be a
                                // DeviceModelViewBase for this cast.
                                DeviceModelViewBase sensorConnectionAssignedTo = (DeviceModelViewBase)sensorModelView.SensorConnectionAssignedTo.ParentModelView;
                                // A row that already has a sensor keeps it, and a new row with the
                                // same connection and group number is inserted for the added
                                // sensor. A row with a null key is filled in place instead, so the
                                // first sensor on an unassigned input uses the existing row.
                                if (targetKeyValuePlaceholder.Key != null)
                                {
                                    // For the listed relay and switch device classes, the new
                                    // placeholder carries the added association. For every other
                                    // class, it carries the assigned device's emergency lighting
                                    // interface association, and the added association is set on
                                    // it afterwards.
                                    switch (sensorConnectionAssignedTo.DeviceClassType)
                                    {
                                        case DeviceClass.Grafik3PKGroupedSwitch:
                                        case DeviceClass.Grafik3PKClassOneRelay:
                                        case DeviceClass.Grafik3PKClassTwoRelay:
                                        case DeviceClass.Grafik3PKClassOneOptRelay:
                                        case DeviceClass.Grafik3PKClassTwoOptRelay:
                                        case DeviceClass.Grafik3PKClassOneRelaySupportPC:
                                        case DeviceClass.Grafik3PKClassTwoRelaySupportPC:
                                        case DeviceClass.Grafik3PKClassOneOptRelaySupportPC:
                                        case DeviceClass.Grafik3PKClassTwoOptRelaySupportPC:

                                        case DeviceClass.GRX3PKGRP:
                                        case DeviceClass.GRX3PKClassOneRelay:
                                        case DeviceClass.GRX3PKClassTwoRelay:
                                        case DeviceClass.GRX3PKClassOneOptRelay:
                                        case DeviceClass.GRX3PKClassTwoOptRelay:
                                        case DeviceClass.GRX3PKClassOneNamedRelay:
                                        case DeviceClass.GRX3PKClassTwoNamedRelay:

                                            {
                                                WiredDevicePlaceholder wiredDevicePlaceholder = new WiredDevicePlaceholder(targetKeyValuePlaceholder.Value.SensorConnectionModelViewBase, sensorSensorConnectionModefView, targetKeyValuePlaceholder.Value.GroupNumber);
                                                wiredInputSensorConnectionCollection.Insert(insertIndex, new BelridorKeyValuePair<object, WiredDevicePlaceholder>(
                                                    sensorModelView, wiredDevicePlaceholder));
                                                wiredDevicePlaceholder.SensorSensorConnectionAssociation = sensorSensorConnectionModefView;
                                            }
                                            break;

                                        default:
                                            {
                                                WiredDevicePlaceholder wiredDevicePlaceholder = new WiredDevicePlaceholder(targetKeyValuePlaceholder.Value.SensorConnectionModelViewBase, sensorConnectionAssignedTo.DeviceSensorAssociationForEmergencyLightingInterface, targetKeyValuePlaceholder.Value.GroupNumber);
                                                wiredDevicePlaceholder.SensorSensorConnectionAssociation = sensorSensorConnectionModefView;
                                                wiredInputSensorConnectionCollection.Insert(insertIndex, new BelridorKeyValuePair<object, WiredDevicePlaceholder>(
                                                    sensorModelView, wiredDevicePlaceholder));
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    targetKeyValuePlaceholder.Key = sensorModelView;
                                    targetKeyValuePlaceholder.Value.SensorSensorConnectionAssociation = sensorSensorConnectionModefView;
                                }
                            }
                        }
                        break;

                    // Finds the row keyed by the removed association's sensor whose placeholder
                    // holds that same association; if none matches, nothing changes.
                    case NotifyCollectionChangedAction.Remove:
                        foreach (SensorSensorConnectionAssociationModelView sensorSensorConnectionModefView in e.OldItems)
                        {
                            SensorModelView sensorModelView = (SensorModelView)sensorSensorConnectionModefView.ParentModelView;
                            Int32 insertIndex = 0;
                            BelridorKeyValuePair<object, WiredDevicePlaceholder> targetKeyValuePlaceholder = null;

                            foreach (BelridorKeyValuePair<object, WiredDevicePlaceholder> keyValuePlaceholder
                                in WiredInputSensorConnectionCollection)
                            {
                                if (sensorModelView.Equals(keyValuePlaceholder.Key) &&
                                    keyValuePlaceholder.Value != null && keyValuePlaceholder.Value.SensorSensorConnectionAssociation != null && keyValuePlaceholder.Value.SensorSensorConnectionAssociation.Equals(sensorSensorConnectionModefView))
                                {
                                    targetKeyValuePlaceholder = keyValuePlaceholder;
                                    insertIndex = WiredInputSensorConnectionCollection.IndexOf(keyValuePlaceholder);
                                    break;
                                }
                            }

                            if (targetKeyValuePlaceholder != null && targetKeyValuePlaceholder.Value != null)
                            {
                                // Only these option types are updated; for any other type the row
                                // stays as it is.
                                if (this.Type.Equals(InputOutputOptionType.WiredSensors) || this.Type.Equals(InputOutputOptionType.WirelessSensors)
                                    || this.Type.Equals(InputOutputOptionType.Input) || this.Type.Equals(InputOutputOptionType.MomentarySwitch))
                                {
                                    // The key is cleared first, and the row is then removed when
                                    // its placeholder's SensorModelViewCollection still has
                                    // entries. When that collection is empty, the row stays with a
                                    // null key as an unassigned input.
                                    targetKeyValuePlaceholder.Key = null;
                                    if (wiredInputSensorConnectionCollection != null && wiredInputSensorConnectionCollection[insertIndex].Value.SensorModelViewCollection.Count > 0)
                                    {
                                        wiredInputSensorConnectionCollection.RemoveAt(insertIndex);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Follows an emergency interface association subscribed in
        /// AddWiredDevicePlaceHolderForEmergencyLightingInterface. When its AssociatedSensor
        /// changes, the new sensor, which may be null, becomes the key of the last row, the
        /// position that placeholder takes when the list is built. Nothing happens while the list
        /// is null; otherwise it must not be empty when this fires, or Last throws.
        /// </summary>
        private void deviceSensorAssociation_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            DeviceSensorAssociationModelView boundObject = sender as DeviceSensorAssociationModelView;
            if (e.PropertyName.Equals("AssociatedSensor") && boundObject != null && wiredInputSensorConnectionCollection != null)
            {
                wiredInputSensorConnectionCollection.Last().Key = ((DeviceSensorAssociationModelView)sender).AssociatedSensor;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The group the list is built from; code here treats it as a control station, an enclosure
        /// or, in general, a DeviceGroupModelViewBase.
        /// </summary>
        public override object Data { get; protected set; }

        /// <summary>
        /// Creates dataOptions on first use and keeps any entries already there; only the
        /// WiredSensors type appends InputType and Name.
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
            if (dataOptions == null)
            {
                dataOptions = new List<DeviceDataOptions>();
            }

            if (this.Type.Equals(InputOutputOptionType.WiredSensors))
            {
                dataOptions.Add(DeviceDataOptions.InputType);
                dataOptions.Add(DeviceDataOptions.Name);
            }
        }

        /// <summary>
        /// Unsubscribes SensorConnectionModelViewCollection_CollectionChanged from the first device
        /// only, and only when the group has a device, before the base disposal runs. The device
        /// and emergency interface association handlers are removed from every device of the group.
        /// </summary>
        protected override void OnDispose()
        {
            DeviceGroupModelViewBase deviceGroupModelView = Data as DeviceGroupModelViewBase;
            if (deviceGroupModelView != null)
            {
                foreach (DeviceModelViewBase deviceModelView in deviceGroupModelView.DeviceModelViewCollection)
                {
                    deviceModelView.PropertyChanged -= device_PropertyChanged;
                    if (deviceModelView.DeviceSensorAssociationForEmergencyLightingInterface != null)
                    {
                        deviceModelView.DeviceSensorAssociationForEmergencyLightingInterface.PropertyChanged -= deviceSensorAssociation_PropertyChanged;
                    }
                }
            }
            if (deviceGroupModelView != null && deviceGroupModelView.DeviceModelViewCollection.Any())
            {
                deviceGroupModelView.DeviceModelViewCollection[0].UnsubscribeForSensorConnectionCollectionChangeEvent(SensorConnectionModelViewCollection_CollectionChanged);
            }
            base.OnDispose();
        }
        #endregion
    }
}
