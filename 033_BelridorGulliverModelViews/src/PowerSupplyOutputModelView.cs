/*
 * Presents one output of a power supply device: its power budget, its number, the devices drawing
 * power from it, and the shade and shade zone they serve. Assign, check and unassign calls unwrap
 * the device model view and hand its Device to the PowerSupplyOutput domain object, which holds
 * the power figures. Unassigning can also move the device's TLink node back into the daisy chain
 * of the TLink above the output's power supply TLink. When the assigned-device collection changes,
 * assignedPowerDrawnDevices_CollectionChanged re-raises the power and shade properties, and
 * UpdateShadeGroupProperty then adjusts area shade counts and shade-group status for each added or
 * removed device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Class for Power Supply model view
    /// </summary>
    public partial class PowerSupplyOutputModelView : DomainObjectModelViewBase, IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>,
                                              IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>,
                                              IParentModelViewType<ProcessorModelView, Processor>
    {
        #region Private Members

        /// <summary>
        /// Local collection of assigned power-drawn devices
        /// </summary>
        private DeviceModelViewCollection assignedPowerDrawnDevices = null;

        /// <summary>
        /// Cache for FormattedOutputNumber; it stays null until that property is first read and is
        /// never cleared in this class.
        /// </summary>
        private string formattedOutputNumber;

        #endregion Private Members

        #region Internal Properties

        /// <summary>
        /// Returns a strongly typed PowerSupplyOutput object
        /// </summary>
        internal PowerSupplyOutput PowerSupplyOutput => (PowerSupplyOutput)DomainObject;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets power supply device model view
        /// </summary>
        public DeviceModelViewBase PowerSupplyDevice
        {
            get
            {
                // A direct cast, so a parent that is not a DeviceModelViewBase throws
                // InvalidCastException, while a null parent gives null.
                return (DeviceModelViewBase)ParentModelView;
            }
        }

        /// <summary>
        /// The devices the output powers, built on first read over its observable assigned devices.
        /// </summary>
        public DeviceModelViewCollection AssignedPowerDrawnDevices
        {
            get
            {
                if (this.assignedPowerDrawnDevices == null)
                {
                    this.assignedPowerDrawnDevices = new DeviceModelViewCollection(this.PowerSupplyOutput.ObservableAssignedPowerDrawnDevices, this);
                    this.assignedPowerDrawnDevices.CollectionChanged += assignedPowerDrawnDevices_CollectionChanged;
                }
                return this.assignedPowerDrawnDevices;
            }
        }

        /// <summary>
        /// Power supply remaining in this output
        /// </summary>
        public double RemainingPowerSupply => PowerSupplyOutput.RemainingPowerSupply;

        /// <summary>
        /// Output amps provided by the power supply for setting color and controlling max current
        /// </summary>
        public double TotalPowerSupply => TotalUsedPowerSupply + RemainingPowerSupply;

        /// <summary>
        /// Power supply the power supply output uses
        /// </summary>
        public double TotalUsedPowerSupply => PowerSupplyOutput.TotalUsedPowerSupply;

        /// <summary>
        /// Power supply output display name
        /// </summary>
        public string DisplayName
        {
            get
            {
                // The name comes from the parent device, not from this output, so every output of
                // the same device shows the same name.
                DeviceModelViewBase powerSupplyDeviceModelView = (DeviceModelViewBase)this.ParentModelView;
                if (powerSupplyDeviceModelView.PowerSupplyLinkAssociationModelViewCollection.Count > 0)
                {
                    // Only the first link association is used; a device with none gives an empty
                    // string.
                    return powerSupplyDeviceModelView.PowerSupplyLinkAssociationModelViewCollection[0].DisplayName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns output number
        /// </summary>
        public ushort OutputNumber
        {
            get
            {
                return PowerSupplyOutput.OutputNumber;
            }
        }

        /// <summary>
        /// Returns formatted number for output number
        /// </summary>
        public string FormattedOutputNumber
        {
            get
            {
                // Built on first read and reused afterwards, so later reads always return the
                // first string produced.
                if (formattedOutputNumber == null)
                {
                    formattedOutputNumber = PowerSupplyOutput.GetFormattedOutputNumber();
                }
                return formattedOutputNumber;
            }
        }

        /// <summary>
        /// Shade assigned to this output
        /// </summary>
        public DeviceModelViewBase AssignedShade
        {
            get
            {
                // Returns the first assigned device whose IsShade is true, or null when there is
                // none; any further shades on the output are ignored here.
                return AssignedPowerDrawnDevices.FirstOrDefault(powerDrawnDevice => powerDrawnDevice.IsShade);
            }
        }

        /// <summary>
        /// Returns zone associated to device shade
        /// </summary>
        public ZoneModelView AssociatedShadeZone
        {
            get
            {
                // Each step of the chain (device, its switch leg controller collection, the first
                // controller, its zone) can be missing, and any missing step ends in null rather
                // than an exception.
                DeviceModelViewBase device = AssignedShade;

                if (device == null)
                {
                    return null;
                }

                SwitchLegControllerModelViewCollection switchLegControllerModelViewCollection = device.SwitchLegControllerModelViewCollection;

                if (switchLegControllerModelViewCollection == null)
                {
                    return null;
                }
                // An empty controller collection gives null from FirstOrDefault, which the
                // null-conditional access turns into a null zone.
                SwitchLegControllerModelView switchLegControllerModelView = switchLegControllerModelViewCollection.FirstOrDefault();
                return switchLegControllerModelView?.AssociatedZone;
            }
        }

        #endregion

        /// <summary>
        /// Refreshes everything that depends on the assigned devices, because TotalUsedPowerSupply,
        /// AssignedShade and AssociatedShadeZone are computed on every read and raise no change
        /// events of their own.
        /// </summary>
        private void assignedPowerDrawnDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove supply items; Replace, Move and Reset leave this null, so the
            // notifications below still go out but UpdateShadeGroupProperty does nothing.
            IList addOrRemoveItems = null;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                addOrRemoveItems = e.NewItems;
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                addOrRemoveItems = e.OldItems;
            }
            OnPropertyChanged("TotalUsedPowerSupply");
            OnPropertyChanged("AssignedShade");
            OnPropertyChanged("AssociatedShadeZone");
            OnPropertyChanged("AssignedPowerDrawnDevices");
            // The parent device may be absent, so it is checked before being told that plug-in
            // power availability for shades may have changed.
            if (PowerSupplyDevice != null)
            {
                PowerSupplyDevice.OnPropertyChanged("IsPluginPowerSupplyAvailableForShades");
            }

            // Runs after the notifications and with the same action, so the area counts go up for
            // Add and down for Remove.
            UpdateShadeGroupProperty(addOrRemoveItems, e.Action);
        }

        /// <summary>
        /// Walks the added or removed items and keeps shade bookkeeping in step: each qualifying
        /// shade device changes its area's assigned-shade count by one and makes its shade group
        /// re-evaluate AreAllShadesAssignedToPowerSupply, while plug-in power supply transmitters
        /// make their parent re-evaluate IsGettingPowerFromDeviceSpecificPluginPowerSupply.
        /// </summary>
        private void UpdateShadeGroupProperty(IList listOfItemsChanged, NotifyCollectionChangedAction action)
        {
            // A null list, which comes from any action other than Add or Remove, leaves everything
            // unchanged.
            if(listOfItemsChanged != null)
            {
                foreach (object item in listOfItemsChanged)
                {
                    if (item is EnclosureDeviceModelView device)
                    {
                        // Only the TenNetworkShadeDevice and QsShadeDevice types count toward the
                        // area's shade total.
                        if (device.EnclosureDeviceType == EnclosureDeviceType.TenNetworkShadeDevice || device.EnclosureDeviceType == EnclosureDeviceType.QSShade)
                        {
                            if (device.SwitchLegControllerModelViewCollection.Count > 0)
                            {
                                // The shade must be tied to a ShadeZoneModelView through its first
                                // switch leg controller; shades with no zone or with another zone
                                // type are not counted.
                                if (device.SwitchLegControllerModelViewCollection.Count > 0 && device.SwitchLegControllerModelViewCollection[0].AssociatedZone != null && device.SwitchLegControllerModelViewCollection[0].AssociatedZone is ShadeZoneModelView)
                                {
                                    // Example: adding one qualifying shade raises the area count
                                    // by 1, and removing it lowers it by 1. The enclosure's parent
                                    // is cast to AreaModelView, so it must be an area. The shade
                                    // group is notified for either action.
                                    if (action == NotifyCollectionChangedAction.Add)
                                    {
                                        ((AreaModelView) device.EnclosureModelView.ParentModelView).UpdateAssignedShadesCountBy(1);
                                    }
                                    else if (action == NotifyCollectionChangedAction.Remove)
                                    {
                                        ((AreaModelView) device.EnclosureModelView.ParentModelView).UpdateAssignedShadesCountBy(-1);
                                    }
                                    ((ShadeZoneModelView)device.SwitchLegControllerModelViewCollection[0].AssociatedZone).ShadeGroupAssignedTo.OnPropertyChanged("AreAllShadesAssignedToPowerSupply");
                                }
                            }
                        }
                    }
                    // Independent of the shade check. Because && short-circuits, PowerSupplyDevice
                    // is read only for FabricFacePluginPowerSupplyTransmitter items, and only a
                    // device-specific plug-in power supply makes the item's parent re-evaluate its
                    // property.
                    if (item is EnclosureDeviceModelView && ((EnclosureDeviceModelView)item).EnclosureDeviceType == EnclosureDeviceType.FabricFacePluginPowerSupplyTransmitter && PowerSupplyDevice.IsDeviceSpecificPluginPowerSupply)
                    {
                        ((EnclosureDeviceModelView)item).ParentModelView.OnPropertyChanged("IsGettingPowerFromDeviceSpecificPluginPowerSupply");
                    }

                } 
            }
        }

        #region Public Methods

        /// <summary>
        /// Assigns power drawn device to power supply output
        /// </summary>
        /// <param name="powerDrawnDevice">power drawn device</param>
        public void AssignPowerDrawnDevice(DeviceModelViewBase powerDrawnDevice)
        {
            // CanAssignPowerDrawnDevice is not called first; the domain object alone decides what
            // the assignment does.
            PowerSupplyOutput.AssignPowerDrawnDevice(powerDrawnDevice.Device);
        }

        /// <summary>
        /// Gets the power supply output's asscociated PowerSupplyTLink
        /// </summary>
        public PowerSupplyTLinkModelView PowerSupplyTLinkModelView
        {
            // GetPowerSupplyTLink is called once for the test and again for the lookup; an output
            // without a power supply TLink gives null.
            get => PowerSupplyOutput.GetPowerSupplyTLink() != null ? ModelViewCache.GetModelView<PowerSupplyTLinkModelView>(PowerSupplyOutput.GetPowerSupplyTLink()) : null;
        }

        /// <summary>
        /// Determines whether power-drawn device can be assigned
        /// </summary>
        /// <param name="powerDrawnDevice">power-drawn device</param>
        /// <returns>Boolean value true or false</returns>
        public bool CanAssignPowerDrawnDevice(DeviceModelViewBase powerDrawnDevice)
        {
            return PowerSupplyOutput.CanAssignPowerDrawnDevice(powerDrawnDevice.Device);
        }

        /// <summary>
        /// Unassigns power-drawn device from power supply output
        /// </summary>
        /// <param name="powerDrawnDevice">power-drawn device</param>
        public void UnassignPowerDrawnDevice(DeviceModelViewBase powerDrawnDevice)
        {
            // By default the device is moved back into the parent daisy chain.
            UnassignPowerDrawnDevice(powerDrawnDevice, true);
        }

        /// <summary>
        /// Unassigns power-drawn device from power supply output and moves back to the parent's daisy chain
        /// </summary>
        /// <param name="powerDrawnDevice">power-drawn device</param>
        /// <param name="moveToParentDaisyChain">Whether to move back to the parent's daisy chain</param>
        public void UnassignPowerDrawnDevice(DeviceModelViewBase powerDrawnDevice,
                                                       bool moveToParentDaisyChain)
        {
            // The domain object is updated first, so the device is already off this output before
            // its TLink node is moved.
            PowerSupplyOutput.UnassignPowerDrawnDevice(powerDrawnDevice.Device);

            if (moveToParentDaisyChain)
            {
                var powerSupplyTLinkModelView = PowerSupplyTLinkModelView;
                // Without a power supply TLink there is no chain to return to, so only the domain
                // unassignment happens.
                if (powerSupplyTLinkModelView != null)
                {
                    // Finds the node model view that holds the device within the TLink tree.
                    var tLinkNodeModelView = ModelViewCache.GetModelView<TLinkNodeModelView>(TLinkNode.GetTLinkNodeOfDevice(powerDrawnDevice.Device));

                    // The hierarchy expected here is: power supply TLink, then its owning TLink
                    // node, then that node's TLink. Both casts throw if the parents have other
                    // types.
                    var parentTLinkNodeModelView = (TLinkNodeModelView)powerSupplyTLinkModelView.ParentModelView;
                    var parentTLinkModelView = (TLinkModelView)parentTLinkNodeModelView.ParentModelView;

                    // The device's node goes into the parent TLink's daisy chain, and the Index of
                    // the node that owns the power supply TLink is passed as the position.
                    parentTLinkModelView.MoveTLinkNodeToDaisyChain(tLinkNodeModelView, parentTLinkModelView, parentTLinkNodeModelView.Index, false);
                }
            }
        }

        /// <summary>
        /// Determines whether or not the device can be moved
        /// </summary>
        /// <param name="deviceToMove">device to be moved</param>
        /// <returns>true if device can be moved; otherwise false</returns>
        public bool IsRemainingPowerAvailableForDevice(DeviceModelViewBase deviceToMove)
        {
            return PowerSupplyOutput.IsRemainingPowerAvailableForDevice(deviceToMove.Device);
        }

        #endregion
    }
}
