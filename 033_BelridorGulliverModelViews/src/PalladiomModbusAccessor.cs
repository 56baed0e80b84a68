/*
 * Keeps two link-assignment slots for a thermostat's Modbus link, the first for single zone or
 * zone 1 and the second for zone 2, and mirrors changes to the link's device nodes and zone
 * controls into them. The slots are built lazily from the nodes already on the link. A node goes
 * into the second slot only when its third-party HVAC properties say zone 2. The
 * collection-changed handlers do nothing until the slots exist, and they clear any design-time cut
 * mark first. When a third-party controller is added for a thermostat whose IsPalladiomThermostat
 * is true, they copy the selected zone to the controller and ask the link to assign or unassign
 * the remote zone.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.ModelViews
{
    public class PalladiomModbusAccessor : InputOutputAccessor
    {
        #region Members

        /// <summary>
        /// Null until LinkAssignments is first read; when Thermostat exists it holds exactly two
        /// entries, index 0 for single zone or zone 1 and index 1 for zone 2.
        /// </summary>
        private ObservableCollection<LinkAssignmentPlaceholder> linkAssignments = null;
        #endregion

        #region Properties

        public ControlStationDeviceModelView Thermostat
        {
            // Reads the first device of the control station held in Data; null when Data is not a
            // ControlStationModelView or that device is not a ControlStationDeviceModelView.
            get { return (Data as ControlStationModelView)?.DeviceModelViewCollection[0] as ControlStationDeviceModelView; }
        }

        public override object Data { get; protected set; }
        #endregion

        /// <summary>
        /// The Modbus link slots of the control station's Palladiom thermostat; nodes joining or leaving its
        /// Modbus link and a second zone control added or removed update the slots.
        /// </summary>
        public PalladiomModbusAccessor(ControlStationModelView controlStation, InputOutputOptionType optionType)
            : base(optionType)
        {
            Data = controlStation;
            if (Thermostat != null)
            {
                Thermostat.ModbusLinkNode.DeviceNodesOnAssignedLink.CollectionChanged += DeviceNodesOnAssignedLink_CollectionChanged;
                Thermostat.ZoneControlUIModelViewCollection.CollectionChanged += ZoneControlUICollection_CollectionChanged;
            }
        }

        #region InputOutputAccessor Implementation

        protected override void InitializeInputOutputOptions()
        {
        }

        #endregion

        #region Support Methods

        private void DeviceNodesOnAssignedLink_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Slots that were never built are not updated; they are filled from the link's current
            // nodes when first read.
            if (linkAssignments != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        ResetCutState();
                        // Only the first added node is handled.
                        LinkNodeModelView linkNode = e.NewItems == null ? null : e.NewItems[0] as LinkNodeModelView;
                        EnclosureDeviceModelView hvacControllerWithAssignedNode = linkNode?.DeviceModelView as EnclosureDeviceModelView;
                        // The design-time selection decides the target slot: a selected zone 2
                        // slot sends the node to index 1, and anything else, including no
                        // selection, sends it to index 0.
                        var selectedLinkAssignment = LinkAssignments?.FirstOrDefault(la => la.IsSelected[UIContext.Design]);
                        if (selectedLinkAssignment != null &&
                            selectedLinkAssignment.ZoneConfigurationType == ZoneConfigurationTypes.Zone2)
                        {
                            linkAssignments[1].AssignedLink = linkNode;
                        }
                        else
                        {
                            linkAssignments[0].AssignedLink = linkNode;
                        }

                        // A controller counts as third-party when it is a
                        // ThirdPartyDeviceModelView or an enclosure device whose type reports
                        // IsFakeBacnetHvacController.
                        bool isThirdPartyHvacController = hvacControllerWithAssignedNode is ThirdPartyDeviceModelView ||
                            ( hvacControllerWithAssignedNode != null && hvacControllerWithAssignedNode.EnclosureDeviceType.IsFakeBacnetHvacController() );
                        // The slot has already been updated at this point; the zone copy and
                        // remote-zone call below run only for a third-party controller on a
                        // thermostat whose IsPalladiomThermostat is true.
                        if (hvacControllerWithAssignedNode == null || isThirdPartyHvacController == false || Thermostat?.IsPalladiomThermostat != true)
                        {
                            return;
                        }

                        // After assigning an hvac controller, link home will set remote zone settings automatically for assigned controllers that are displayed in gui and update zone configuration
                        // for third party devices and V2 HVAC controllers.
                        var thirdPartyHvacController = hvacControllerWithAssignedNode as ThirdPartyDeviceModelView;
                        if (thirdPartyHvacController != null)
                        {
                            // The zone is written only to ThirdPartyDeviceModelView controllers,
                            // so a fake BACnet controller keeps its own setting. With no selection
                            // nothing is written, since neither branch matches.
                            if (selectedLinkAssignment != null &&
                                selectedLinkAssignment.ZoneConfigurationType == ZoneConfigurationTypes.Zone2)
                            {
                                thirdPartyHvacController.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType= ZoneConfigurationTypes.Zone2;
                            }
                            else if (selectedLinkAssignment?.ZoneConfigurationType == ZoneConfigurationTypes.Zone1)
                            {
                                thirdPartyHvacController.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType = ZoneConfigurationTypes.Zone1;
                            }
                        }                       
                        // Runs for both kinds of third-party controller, after any zone change
                        // above.
                        linkNode?.LinkAssignedTo.Link.AssignOrUnassignRemoteZoneBasedOnHVACControllerLink(hvacControllerWithAssignedNode.Device);
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        ResetCutState();
                        LinkNodeModelView removeLinkNode = e.OldItems == null ? null : e.OldItems[0] as LinkNodeModelView;
                        // The slot is found by reference to the removed node, so whichever slot
                        // held it is emptied; if no slot holds it, nothing changes.
                        var linkAssignment = LinkAssignments?.FirstOrDefault(la => la.AssignedLink == removeLinkNode);
                        if (linkAssignment != null)
                        {
                            linkAssignment.AssignedLink = null;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Clears only the first slot marked as cut in design context; ContainsContext is checked
        /// first, so slots without a design entry are skipped.
        /// </summary>
        private void ResetCutState()
        {
            var cutAssignment = LinkAssignments?.FirstOrDefault(la => la.IsCut.ContainsContext(UIContext.Design) && la.IsCut[UIContext.Design]);
            if (cutAssignment != null)
            {
                cutAssignment.IsCut[UIContext.Design] = false;
            }
        }

        /// <summary>
        /// Adding a zone control turns the first slot into zone 1, and removing one turns it back
        /// into single zone; the second slot stays zone 2 either way.
        /// </summary>
        private void ZoneControlUICollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (linkAssignments != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        linkAssignments[0].ZoneConfigurationType = ZoneConfigurationTypes.Zone1;
                        ResetCutState();
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        linkAssignments[0].ZoneConfigurationType = ZoneConfigurationTypes.SingleZone;
                        ResetCutState();
                        break;
                }
            }
        }

        public ObservableCollection<LinkAssignmentPlaceholder> LinkAssignments
        {
            get
            {
                if (linkAssignments == null)
                {
                    CreateLinkAssignments();
                }
                return linkAssignments;
            }
        }

        private void CreateLinkAssignments()
        {
            linkAssignments = new ObservableCollection<LinkAssignmentPlaceholder>();           
            // Without a thermostat the collection stays empty.
            if (Thermostat != null)
            {
                // For example, a thermostat with IsConfiguredForSplitZone true yields slots
                // [Zone1, Zone2]; otherwise the slots are [SingleZone, Zone2].
                linkAssignments.Add(new LinkAssignmentPlaceholder(Thermostat.IsConfiguredForSplitZone ? ZoneConfigurationTypes.Zone1 : ZoneConfigurationTypes.SingleZone));
                linkAssignments.Add(new LinkAssignmentPlaceholder(ZoneConfigurationTypes.Zone2));

                // Each node overwrites the slot it maps to, so when several nodes map to the same
                // slot the last one wins; nodes that are not third-party devices go to index 0.
                foreach (LinkNodeModelView node in Thermostat.ModbusLinkNode.DeviceNodesOnAssignedLink)
                {
                    if (((node?.DeviceModelView) as ThirdPartyDeviceModelView)?.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType == ZoneConfigurationTypes.Zone2)
                    {
                        linkAssignments[1].AssignedLink = node;
                    }
                    else
                    {
                        linkAssignments[0].AssignedLink = node;
                    }
                }
            }
        }
        #endregion
    }
}
