/*
 * Keeps per-enclosure counts of assigned and activated devices, ballasts and sensors, and passes
 * each change on either to the owning AreaModelView or to the link that a device's link node is
 * assigned to, so totals stay in step up the hierarchy. It also groups enclosure assignments by
 * control loop, sums the zone wattage behind assigned switch legs, and reports whether a panel
 * holds only dimming modules. CreateInputSensorConnections picks a builder by EnclosureType. Each
 * builder replaces inputSensorConnections and fills it with pairs whose key is a number, a label
 * string or an EnclosureAssignment. Many members treat DeviceModelViewCollection[0] as the
 * enclosure's main device, so that collection must be filled before they run.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    public partial class EnclosureModelView : DeviceGroupModelViewBase, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>
    {

        #region Properties
        /// <summary>
        /// Keys are loop numbers counted from 1 in the order GetAssignmentGroups returns the
        /// groups, and each value is the total switch legs across the zones of that group's link.
        /// For example, if the first group's link has zones with 2 and 3 legs, the result holds {1:
        /// 5}.
        /// </summary>
        public Dictionary<int, int> NumberOfAssignedSwitchLegs
        {
            get
            {
                Dictionary<int, int> numberOfAssignedSwitchLegs = new Dictionary<int, int>();
                int loop = 1;
                foreach (var item in Enclosure.GetAssignmentGroups())
                {
                    // Only the first assignment of each group is read, and it must be a
                    // LinkEnclosureGroupAssignment or the cast throws; a link with no zones adds
                    // no key for its loop.
                    foreach (var zone in ((LinkEnclosureGroupAssignment)item.Assignments[0]).Link.GetAssignedZones())
                    {
                        if (numberOfAssignedSwitchLegs.ContainsKey(loop))
                        {
                            numberOfAssignedSwitchLegs[loop] += zone.GetAssignedSwitchLegs().Count();
                        }
                        else
                        {
                            numberOfAssignedSwitchLegs.Add(loop, zone.GetAssignedSwitchLegs().Count());
                        }
                    }
                    // The loop number advances for every group, even one whose link has no zones,
                    // so the keys can have gaps (for example {1: 5, 3: 2}).
                    loop++;
                }
                return numberOfAssignedSwitchLegs;
            }
        }  

        #endregion

        #region Methods

        /// <summary>
        /// Adds the input sensor connection.
        /// </summary>
        /// <param name="sensorModelView">The sensor model view.</param>
        /// <returns></returns>
        public bool AssignSensorToNextAvailableBallastSensorConnection(SensorModelView sensorModelView)
        {
            // Asumes processor at index0.
            bool response = (this.DeviceModelViewCollection[0] as EnclosureDeviceModelView).Device.AssignSensorToNextAvailableBallastSensorConnection(sensorModelView.Sensor);
            // The change notification is raised whether or not the device found a free connection,
            // so bindings re-read BallastSensorConnections either way; the device's result is
            // returned unchanged.
            this.OnPropertyChanged("BallastSensorConnections");
            return response;
        }

        /// <summary>
        /// Same as the overload above, but the device is also given the link, so the choice of
        /// connection can depend on it.
        /// </summary>
        public bool AssignSensorToNextAvailableBallastSensorConnection(SensorModelView sensorModelView, LinkModelView linkModelView)
        {
            // Asumes processor at index0.
            bool response = (this.DeviceModelViewCollection[0] as EnclosureDeviceModelView).Device.AssignSensorToNextAvailableBallastSensorConnection(sensorModelView.Sensor, linkModelView.Link);
            this.OnPropertyChanged("BallastSensorConnections");
            return response;
        }

        /// <summary>
        /// Adds a new processor.
        /// </summary>
        /// <param name="modelInfo">The model info.</param>
        /// <returns></returns>
        public ProcessorModelView AddNewProcessor(ModelInfo modelInfo)
        {
            // The processor is created on the domain Enclosure, and the model view returned is the
            // one ProcessorModelViewCollection maps to that new domain object.
            return this.ProcessorModelViewCollection.GetModelView(Enclosure.AddNewProcessor(modelInfo, 0));
        }

        /// <summary>
        /// Passes the domain Processor behind the model view to Enclosure.MoveProcessor; the
        /// overload below also passes a target index.
        /// </summary>
        public void MoveProcessor(ProcessorModelView processorModelView)
        {
            Enclosure.MoveProcessor(processorModelView.Processor);
        }

        public void MoveProcessor(int index, ProcessorModelView processorModelView)
        {
            Enclosure.MoveProcessor(index, processorModelView.Processor);
        }

        /// <summary>
        /// Counts are deltas, so a negative value decrements. The same delta goes to this enclosure
        /// and to the area, and unlike the ballast updates a zero is still passed on.
        /// </summary>
        public void UpdateAssignedDevicesCount(int count)
        {
            this.NumberOfAssignedDevices += count;
            AreaModelView.UpdateTheNumberOfAssignedDevices(count);
        }

        public void UpdateActivatedDevicesCount(int count)
        {
            this.NumberOfActivatedDevices += count;
            AreaModelView.UpdateTheNumberOfActivatedDevices(count);
        }

        /// <summary>
        /// A zero delta is skipped, so neither this enclosure's count nor the area's count is
        /// touched.
        /// </summary>
        public void UpdateAssignedBallastsCount(int count)
        {
            if (count != 0)
            {
                this.NumberOfAssignedBallasts += count;
                AreaModelView.UpdateTheNumberOfAssignedBallasts(count);
            }
        }

        /// <summary>
        /// The ESN variant does not update the area directly; it passes the delta on to the link
        /// the device's power link node is assigned to.
        /// </summary>
        internal void UpdateAssignedBallastsCountForESN(int count, DeviceModelViewBase enclosureDeviceModelView)
        {
            // The local count changes only when the device has no controlling processor, or when
            // that processor sits under a different parent model view than the device.
            if (count != 0)
            {
                //EDU shows number of ballast which is assigned to processor. For PowerPanelAdapter, it just updates the area count.
                if (enclosureDeviceModelView.ControllingProcessor == null || 
                    enclosureDeviceModelView.ControllingProcessor.ParentModelView != enclosureDeviceModelView.ParentModelView)
                {
                    this.NumberOfAssignedBallasts += count;
                }

                // The power link node is the first link node whose LinkType passes
                // IsQSOrMyRoomPlusQSLink; if there is none, or it is not assigned to a link, the
                // delta is not forwarded.
                LinkNodeModelView linkNodeForPower =
                    enclosureDeviceModelView.LinkNodeModelViewCollection.Where(p => p.LinkType.IsQSOrMyRoomPlusQSLink()).FirstOrDefault();
                if (linkNodeForPower != null && linkNodeForPower.LinkAssignedTo != null)
                {
                    linkNodeForPower.LinkAssignedTo.UpdateAssignedBallastsCount(count);
                }
            }
        }

        public void UpdateActivatedBallastsCount(int count)
        {
            if (count != 0)
            {
                this.NumberOfActivatedBallasts += count;
                AreaModelView.UpdateTheNumberOfActivatedBallasts(count);
            }
        }

        /// <summary>
        /// Uses the same rule as UpdateAssignedBallastsCountForESN, applied to the activated
        /// ballast count, and forwards the delta to the assigned link's
        /// UpdateActivatedBallastsCount.
        /// </summary>
        internal void UpdateActivatedBallastsCountForESN(int count, EnclosureDeviceModelView enclosureDeviceModelView)
        {
            if (count != 0)
            {
                //EDU shows number of ballast which is assigned to processor. For PowerPanelAdapter, it just updates the area count.
                if (enclosureDeviceModelView.ControllingProcessor == null ||
                    enclosureDeviceModelView.ControllingProcessor.ParentModelView != enclosureDeviceModelView.ParentModelView)
                {
                    this.NumberOfActivatedBallasts += count;
                }

                LinkNodeModelView linkNodeForPower =
                    enclosureDeviceModelView.LinkNodeModelViewCollection.Where(p => p.LinkType.IsQSOrMyRoomPlusQSLink()).FirstOrDefault();
                if (linkNodeForPower != null && linkNodeForPower.LinkAssignedTo != null)
                {
                    linkNodeForPower.LinkAssignedTo.UpdateActivatedBallastsCount(count);
                }
            }
        }

        /// <summary>
        /// The count is added to this enclosure and then forwarded only when the main device's
        /// class is a QSM class. It goes to the link assigned to that device's first link node,
        /// never to the area; the ForProcessor variant below updates the area instead.
        /// </summary>
        public void UpdateTheNumberOfSensorsAssignedOnQSM(int count)
        {
            if (count != 0)
            {
                this.NumberOfSensorsAssignedOnQSM += count;
                EnclosureDeviceModelView enclosureDeviceModelView = (EnclosureDeviceModelView)this.DeviceModelViewCollection[0];
                if (enclosureDeviceModelView.DeviceClassType.IsDeviceClassForQSM())
                {
                    LinkNodeModelView linkNodeForPower =
                        enclosureDeviceModelView.LinkNodeModelViewCollection.FirstOrDefault();
                    if (linkNodeForPower != null && linkNodeForPower.LinkAssignedTo != null)
                    {
                        linkNodeForPower.LinkAssignedTo.UpdateTheNumberOfSensorsAssignedOnQSM(count);
                    }
                }
            }
        }

        /// <summary>
        /// Processor path: the delta goes straight to the area rather than through a link node.
        /// </summary>
        public void UpdateTheNumberOfSensorsAssignedOnQSMForProcessor(int count)
        {
            if (count != 0)
            {
                this.NumberOfSensorsAssignedOnQSM += count;
                AreaModelView.UpdateTheNumberOfSensorsAssignedOnQSM(count);
            }
        }

        /// <summary>
        /// Mirrors UpdateTheNumberOfSensorsAssignedOnQSM for activated sensors: the local count
        /// always changes, and the delta is forwarded only for a QSM-class main device whose first
        /// link node is assigned.
        /// </summary>
        public void UpdateTheNumberOfSensorsActivatedOnQSM(int count)
        {
            if (count != 0)
            {
                this.NumberOfSensorsActivatedOnQSM += count;
                EnclosureDeviceModelView enclosureDeviceModelView = (EnclosureDeviceModelView)this.DeviceModelViewCollection[0];
                if (enclosureDeviceModelView.DeviceClassType.IsDeviceClassForQSM())
                {
                    LinkNodeModelView linkNodeForPower =
                        enclosureDeviceModelView.LinkNodeModelViewCollection.FirstOrDefault();
                    if (linkNodeForPower != null && linkNodeForPower.LinkAssignedTo != null)
                    {
                        linkNodeForPower.LinkAssignedTo.UpdateTheNumberOfSensorsActivatedOnQSM(count);
                    }
                }
            }
        }

        /// <summary>
        /// Processor path for activated sensors: the local count and the area count both move by
        /// the same delta.
        /// </summary>
        public void UpdateTheNumberOfSensorsActivatedOnQSMForProcessor(int count)
        {
            if (count != 0)
            {
                this.NumberOfSensorsActivatedOnQSM += count;
                AreaModelView.UpdateTheNumberOfSensorsActivatedOnQSM(count);
            }
        }

        /// <summary>
        /// No shade count is kept on the enclosure; the delta goes only to the area.
        /// </summary>
        public void UpdateActivatedShadesCount(int count)
        {
            AreaModelView.UpdateTheNumberOfActivatedShades(count);
        }

        /// <summary>
        /// ActivateRuntime is called before each refresh so the runtime object is activated first;
        /// the cancellation token is passed through unchanged.
        /// </summary>
        public void RefreshDeviceStateWithoutBallasts(CancellationToken cancellationToken)
        {
            ActivateRuntime();
            EnclosureRuntimeDomainObject.RefreshDeviceStateWithoutBallasts(cancellationToken);
        }

        public void RefreshBallastState(CancellationToken cancellationToken)
        {
            ActivateRuntime();
            EnclosureRuntimeDomainObject.RefreshBallastState(cancellationToken);
        }

        /// <summary>
        /// Both status values are recomputed after the count changes and before the area is told,
        /// so the enclosure's own status reflects the new count first.
        /// </summary>
        public void UpdateNotInDatabaseDevicesCount(int updatedCount)
        {
            NotInDatabaseDevicesCount += updatedCount;
            UpdateStatus();
            UpdateStatusWithoutBallasts();
            AreaModelView.UpdateNotInDatabaseDevicesCount(updatedCount);
        }

        /// <summary>
        /// Matches assignments by reference to the given LinkModelView, not by link identity or
        /// number.
        /// </summary>
        public List<EnclosureAssignment> GetEnclosureAssignmentsOnLoop(LinkModelView linkAssigned)
        {
            return this.EnclosureAssignmentCollection.Where(t => t.LinkModelView == linkAssigned).ToList();
        }
        
        /// <summary>
        /// True for every PanelType other than MustangXLDS. For MustangXLDS it is true only while
        /// all five non-dimming module counts are zero; for example, one motor module makes it
        /// false.
        /// </summary>
        public bool CCPHavingDimmingModulesOnly
        {
            get
            {
                if (PanelType != PanelType.MustangXLDS)
                {
                    return true;
                }
                else
                {
                    if (MotorModuleCount > 0 || AdaptiveModuleCount > 0 || XPModuleCount > 0 || FanSpeedModuleCount > 0 || ELVModuleCount > 0)
                    {
                        //Atleast one module is assigned.
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

            }
        }

        /// <summary>
        /// A new collection is built on every read, ordered by OrderOnCommunicationLink. It keeps
        /// devices with at least one power-panel link node that is not the link owner, and every
        /// device must be an EnclosureDeviceModelView for the cast to succeed.
        /// </summary>
        public ObservableCollection<DeviceModelViewBase> LinkAssignableDevicesOnPowerPanelLink
        {
            get { return

                    new ObservableCollection<DeviceModelViewBase>(DeviceModelViewCollection.OrderBy(device => ((EnclosureDeviceModelView)device).OrderOnCommunicationLink)
                                                                  .Where(device => device.LinkNodeModelViewCollection.Any(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkType.IsPowerPanelLink())));
            }
        }

        /// <summary>
        /// Uses the first enclosure device of the domain Enclosure as the GP card and returns its
        /// rentable spaces.
        /// </summary>
        public IEnumerable<RentableSpace> GetRentableSpacesToDisableGPD()
        {
            var gpCard = Enclosure.GetEnclosureDevices().FirstOrDefault();
            return  gpCard.GetRentableSpacesToDisableGPD();
        }

        /// <summary>
        /// Returns the first device whose EnclosureDeviceInfo marks it as a GPCard or
        /// CircuitSelector, skipping devices without that info; the result is null when there is
        /// none.
        /// </summary>
        private EnclosureDeviceModelView GetGPCardOrCircuitSelector()
        {
            return (EnclosureDeviceModelView)deviceModelViewCollection.Where(eD => eD.ModelInfo.EnclosureDeviceInfo != null && (eD.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GPCard ||
                            eD.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CircuitSelector)).FirstOrDefault();
        }

        /// <summary>
        /// Acts only on the main device at index 0, creating and assigning a plugin power supply or
        /// deleting it.
        /// </summary>
        private void IncludePluginPowerSupply(bool includePowerSupply)
        {
            if (includePowerSupply)
                DeviceModelViewCollection[0].CreateAndAssignPowerSupplyToDevice();
            else DeviceModelViewCollection[0].DeletePluginPowerSupplyFromDevice();
        }

        /// <summary>
        /// Seeds the ballast counts from the current model. Only devices with a controlling
        /// processor are visited, and for each ballast link node the assigned count and the
        /// activated count are read from the link that node is assigned to.
        /// </summary>
        private void InitializeAssignedAndActivatedBallastsCount()
        {
            int totalAssignedBallasts = 0;
            foreach (DeviceModelViewBase device in this.DeviceModelViewCollection)
            {
                if (device.ControllingProcessor != null)
                {
                    foreach (LinkNodeModelView linkNode in device.LinkNodeModelViewCollection)
                    {
                        if (linkNode.IsLinkTypeBallast)
                        {
                            totalAssignedBallasts += linkNode.LinkAssignedTo.NumberOfAssignedBallasts.Value;
                            // A ballast counts as activated when its link node has a
                            // DeviceModelView that is a DeviceModelViewBase flagged IsBallast and
                            // the node is IsBallastAddressed; the as-check guards the cast that
                            // follows.
                            int totalActivatedBallasts = linkNode.LinkAssignedTo.LinkNodeModelViewCollection.Count(p => p.DeviceModelView != null && (p.DeviceModelView as DeviceModelViewBase != null && ((DeviceModelViewBase)p.DeviceModelView).IsBallast) && p.IsBallastAddressed);
                            linkNode.LinkAssignedTo.UpdateActivatedBallastsCount(totalActivatedBallasts);

                            // ESN devices also send the link's assigned ballast count through
                            // UpdateAssignedBallastsCountForESN, which applies the
                            // controlling-processor rule described there.
                            if (device.DeviceClassType.IsDeviceClassForESN())
                            {
                                UpdateAssignedBallastsCountForESN(linkNode.LinkAssignedTo.NumberOfAssignedBallasts.Value, device);
                            }
                        }
                    }
                    // For a ControlCard device, totalAssignedBallasts as accumulated so far is
                    // passed to the link on its controlling processor.
                    if (device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ControlCard)
                        device.LinkNodeOnControllingProcessor.LinkAssignedTo.UpdateAssignedBallastsCount(totalAssignedBallasts);
                }
            }
        }

        /// <summary>
        /// The loop argument is zero-based. For QuantumRack it selects the control card at that
        /// position (loop 1 means the second control card) and uses the link that card's first
        /// owner link node is assigned to. Otherwise it uses the SelectedComponent, and an empty
        /// list is returned when nothing matches.
        /// </summary>
        internal List<EnclosureAssignment> GetEnclosureAssignmentsOnLoop(int loop)
        {
            List<EnclosureAssignment> assignmentsByLoop = new List<EnclosureAssignment>();
            if (EnclosureType == EnclosureType.QuantumRack)
            {
                DeviceModelViewBase controlCard = DeviceModelViewCollection.Where(device => device.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ControlCard).ElementAtOrDefault(loop);
                if (controlCard != null)
                {
                    List<LinkNodeModelView> linkNodes = controlCard.LinkNodeModelViewCollection.Where(t=>t.IsLinkOwner).ToList();
                    if (linkNodes.Count > 0)
                    {
                        assignmentsByLoop = EnclosureAssignmentCollection.Where(t => t.LinkModelView == linkNodes[0].LinkAssignedTo).ToList();
                    }
                }
            }
            else
            {
                EnclosureDeviceModelView device = SelectedComponent as EnclosureDeviceModelView;
                if (device != null)
                {
                    assignmentsByLoop = GetEnclosureAssignmentsForDevices(loop, device);
                }
            }
            return assignmentsByLoop;
        }

        /// <summary>
        /// The loop argument indexes the device's owner link nodes in collection order. For
        /// example, with two owner nodes, loop 1 uses the second node's link, while loop 2 or a
        /// null device returns an empty list.
        /// </summary>
        public List<EnclosureAssignment> GetEnclosureAssignmentsForDevices(int loop, DeviceModelViewBase deviceModelViewBase)
        {

            List<LinkNodeModelView> linkNodes;
            List<EnclosureAssignment> assignmentsByLoop = new List<EnclosureAssignment>();

            if (deviceModelViewBase != null)
            {
                linkNodes = deviceModelViewBase.LinkNodeModelViewCollection.Where(t => t.IsLinkOwner).ToList();
                if (linkNodes.Count > loop)
                {
                    assignmentsByLoop = EnclosureAssignmentCollection.Where(t => t.LinkModelView == linkNodes[loop].LinkAssignedTo).ToList();
                }
            }
            return assignmentsByLoop;
        }

        /// <summary>
        /// Adds the TotalWattage of the zone behind every assignment that has an AssignedSwitchLeg;
        /// assignments without a switch leg add nothing.
        /// </summary>
        public uint TotalUtilizedWattage
        {
            get
            {
                uint totalUtilizedWattage = 0;

                var enclosureAssignmentCollection = EnclosureAssignmentCollection.Where(enclosureAssignment => enclosureAssignment.Assignment.AssignedSwitchLeg != null).ToList();

                enclosureAssignmentCollection.ForEach(enclosureAssignment =>
                {
                    // The sum is a uint in the default unchecked context, so a total past
                    // uint.MaxValue wraps around rather than throwing.
                    totalUtilizedWattage += enclosureAssignment.Assignment.AssignedSwitchLeg.AssociatedZone.TotalWattage;
                });

                return totalUtilizedWattage;
            }
        }

        /// <summary>
        /// Chooses the builder by EnclosureType, and any type not listed throws.
        /// </summary>
        private void CreateInputSensorConnections()
        {
            switch (EnclosureType)
            {
                case EnclosureType.HWIProcessor:
                case EnclosureType.HPQubit:
                case EnclosureType.QuantumRack:
                case EnclosureType.HWQsProcessor:
                case EnclosureType.MFQubit:
                case EnclosureType.eQubit:
                    CreateInputSensorConnectionsForProcessor();
                    break;
                case EnclosureType.DFC:
                    CreateInputSensorConnectionsForDFC();
                    break;
                case EnclosureType.VCRX:
                    CreateInputSensorConnectionsForVCRX();
                    break;
                case EnclosureType.IO8T:
                    CreateInputSensorConnectionsForIO();
                    break;
                case EnclosureType.BlueTooth:
                    CreateInputSensorConnectionsForHWICCI();
                    break;
                case EnclosureType.VectrexHub:
                case EnclosureType.Vivepro2:
                case EnclosureType.VectrexPro:
                case EnclosureType.SwitchInterface:
                case EnclosureType.EWSPro:
                    CreateInputSensorConnectionsForHighVoltageControl();
                    break;
                case EnclosureType.VectrexPRC:
                    CreateInputSensorConnectionsForViveHub();
                    break;
                // These types build nothing and leave inputSensorConnections exactly as it was; it
                // is not reset.
                case EnclosureType.PowerPanelAdapter:
                case EnclosureType.LFM04:
                case EnclosureType.PowerRouter:
                case EnclosureType.Bodega48AmpBase:
                    break;
                default:
                    throw new Exception("Input sensor connections cannot be generated for " + EnclosureType.ToString());
            }
        }


        /// <summary>
        /// Adds one pair per sensor association on the main device, numbered from 1. The int count
        /// is the key and its string form is the placeholder's label.
        /// </summary>
        private void CreateInputSensorConnectionsForViveHub()
        {
            this.inputSensorConnections = new SortableObservableCollection<KeyValuePair<object, WiredDevicePlaceholder>>();
            int count = 1;
            foreach (DeviceSensorAssociationModelView deviceSensorAssociationModelView in this.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection)
            {
                KeyValuePair<object, WiredDevicePlaceholder> inputSensorPair1 = new KeyValuePair<object, WiredDevicePlaceholder>(count, new WiredDevicePlaceholder(null, deviceSensorAssociationModelView, count.ToString()));
                this.inputSensorConnections.Add(inputSensorPair1);

                count++;
            }
        }

        /// <summary>
        /// Visits every device, and the foreach cast requires each to be an
        /// EnclosureDeviceModelView; device types other than the three handled add nothing.
        /// </summary>
        private void CreateInputSensorConnectionsForHighVoltageControl()
        {
            int indexNumber = -1;
            this.inputSensorConnections = new SortableObservableCollection<KeyValuePair<object, WiredDevicePlaceholder>>();
            foreach (EnclosureDeviceModelView deviceModelView in this.DeviceModelViewCollection)
            {
                switch(deviceModelView.EnclosureDeviceType)
                {
                    case EnclosureDeviceType.HRACard:
                        // The DFC builder assigns a new collection built from
                        // DeviceModelViewCollection[0], so any pairs added before this point are
                        // replaced.
                        CreateInputSensorConnectionsForDFC();
                        break;
                    case EnclosureDeviceType.ViveProActivation:
                    case EnclosureDeviceType.VectrexProSpace:
                        foreach (SensorConnectionModelViewBase item in deviceModelView.SensorConnectionModelViewCollection)
                        {
                            // Keys combine the device Position with a 1-based connection index;
                            // for example, the third connection on the device at position 2 gets
                            // the key "2-3".
                            indexNumber = deviceModelView.SensorConnectionModelViewCollection.IndexOf(item) + 1;
                            KeyValuePair<object, WiredDevicePlaceholder> inputSensorPair1 = new KeyValuePair<object, WiredDevicePlaceholder>(deviceModelView.Position.ToString() + "-" + indexNumber.ToString(), new WiredDevicePlaceholder(item, null));
                            this.inputSensorConnections.Add(inputSensorPair1);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sorts the main device's sensor connections into buckets by sensor type. AdaptiveReceiver
        /// and LEDOutput share the adaptive bucket, and other types are ignored.
        /// </summary>
        private void CreateInputSensorConnectionsForDFC()
        {
            this.inputSensorConnections = new SortableObservableCollection<KeyValuePair<object, WiredDevicePlaceholder>>();
            List<WiredDevicePlaceholder> contactInputSensorConnections = new List<WiredDevicePlaceholder>();
            List<WiredDevicePlaceholder> esnInputSensorConnections = new List<WiredDevicePlaceholder>();
            List<WiredDevicePlaceholder> adaptiveInputSensorConnections = new List<WiredDevicePlaceholder>();
            List<WiredDevicePlaceholder> oneRiverInputSensorConnections = new List<WiredDevicePlaceholder>();

            foreach (SensorConnectionModelViewBase sensorConnectionModelView in this.DeviceModelViewCollection[0].SensorConnectionModelViewCollection)
            {
                switch (sensorConnectionModelView.SensorConnectionDetailInfo.SensorTypes)
                {
                    case SensorTypes.PicoRemote2B:
                        esnInputSensorConnections.Add(new WiredDevicePlaceholder(sensorConnectionModelView, null));
                        break;
                    case SensorTypes.ContactClosureInput:
                        contactInputSensorConnections.Add(new WiredDevicePlaceholder(sensorConnectionModelView, null));
                        break;
                    case SensorTypes.AdaptiveReceiver:
                        adaptiveInputSensorConnections.Add(new WiredDevicePlaceholder(sensorConnectionModelView, null));
                        break;
                    case SensorTypes.LEDOutput:
                        adaptiveInputSensorConnections.Add(new WiredDevicePlaceholder(sensorConnectionModelView, null));
                        break;
                }
            }

            // The number of rows is the smallest of the three bucket sizes; for example, 4
            // contact, 4 ESN and 3 adaptive connections give 3 rows, and extra entries in larger
            // buckets are not shown.
            int countInputSensorConnections = Math.Min(Math.Min(contactInputSensorConnections.Count,
                                                                esnInputSensorConnections.Count),
                                                                adaptiveInputSensorConnections.Count);

            //Smart Pico scenario, where we need to show ESN and Adaptive receiver contiguously
            for (int index = 0; index < countInputSensorConnections; index++)
            {
                // Outside QuantumResi and RadioRa3, each row adds three pairs in order: the
                // contact connection keyed by its 1-based row number, then the ESN and adaptive
                // connections with empty-string keys so they follow under that number.
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    KeyValuePair<object, WiredDevicePlaceholder> inputSensorPair = new KeyValuePair<object, WiredDevicePlaceholder>(index + 1, contactInputSensorConnections[index]);
                    this.inputSensorConnections.Add(inputSensorPair);

                    inputSensorPair = new KeyValuePair<object, WiredDevicePlaceholder>(string.Empty, esnInputSensorConnections[index]);
                    this.inputSensorConnections.Add(inputSensorPair);

                    inputSensorPair = new KeyValuePair<object, WiredDevicePlaceholder>(string.Empty, adaptiveInputSensorConnections[index]);
                    this.inputSensorConnections.Add(inputSensorPair);
                }
                else
                {
                    // For QuantumResi and RadioRa3 only the adaptive connection is listed, keyed
                    // by its 1-based row number.
                    KeyValuePair<object, WiredDevicePlaceholder> inputSensorPair = new KeyValuePair<object, WiredDevicePlaceholder>(index + 1, adaptiveInputSensorConnections[index]);
                    this.inputSensorConnections.Add(inputSensorPair);
                }
            }
            
            // For ROAIO, the main device's association with the SensorTypes value checked below is
            // appended, keyed one past the last row number; SingleOrDefault throws if more than
            // one association matches.
            if (GulliverConfiguration.Instance.ProductType == ProductType.ROAIO)
            {
                DeviceSensorAssociationModelView deviceSensorAssociationModelView = this.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection.SingleOrDefault(p => (int)p.DeviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes == 8192);
                if (deviceSensorAssociationModelView != null)
                {
                    oneRiverInputSensorConnections.Add(new WiredDevicePlaceholder(null, deviceSensorAssociationModelView));
                    KeyValuePair<object, WiredDevicePlaceholder> inputSensorPair1 = new KeyValuePair<object, WiredDevicePlaceholder>(++countInputSensorConnections, oneRiverInputSensorConnections[0]);
                    this.inputSensorConnections.Add(inputSensorPair1);
                }
            }
        }

        /// <summary>
        /// Keys each pair by the EnclosureAssignment itself, and every sensor connection of the
        /// assignment's parent device gets its own pair.
        /// </summary>
        private void CreateInputSensorConnectionsForProcessor()
        {
            this.inputSensorConnections = new SortableObservableCollection<KeyValuePair<object, WiredDevicePlaceholder>>();

            foreach (EnclosureAssignment assignment in this.EnclosureAssignmentCollection)
            {
                // The handler is attached to every assignment, including those whose Assignment is
                // null, which add no pairs.
                assignment.PropertyChanged += EnclosureAssignment_PropertyChanged;
                if (assignment.Assignment != null)
                {
                    foreach (SensorConnectionModelViewBase sensorConnectionModelView in ((EnclosureDeviceModelView)assignment.Assignment.ParentModelView).SensorConnectionModelViewCollection)
                    {
                        // use the enclosure assignment as key, instead of loop-channel
                        KeyValuePair<object, WiredDevicePlaceholder> inputSensorPair = new KeyValuePair<object, WiredDevicePlaceholder>(assignment, new WiredDevicePlaceholder(sensorConnectionModelView, null));
                        this.inputSensorConnections.Add(inputSensorPair);
                    }
                }
            }
        }

        /// <summary>
        /// All assignments must belong to the same parent device, whose connections are then listed
        /// with 1-based string keys.
        /// </summary>
        private void CreateInputSensorConnectionsForVCRX()
        {
            EnclosureDeviceModelView vcrxDevice = (EnclosureDeviceModelView)this.EnclosureAssignmentCollection[0].Assignment.ParentModelView;

            foreach (EnclosureAssignment assignment in this.EnclosureAssignmentCollection)
            {
                // If any assignment has a different parent device, an exception is thrown before
                // the collection is replaced.
                if (vcrxDevice != (EnclosureDeviceModelView)assignment.Assignment.ParentModelView)
                    throw new Exception("All SWL Controllers in EnclosureAssignmentCollection does not have same ParentModelView.");
            }

            this.inputSensorConnections = new SortableObservableCollection<KeyValuePair<object, WiredDevicePlaceholder>>();
            SensorConnectionModelViewBase scrCon = null;
            int count = 1;
            foreach (SensorConnectionModelViewBase sensorConnectionModelView in vcrxDevice.SensorConnectionModelViewCollection)
            {
                // The SCR connection is held back and placed last. For example, connections A,
                // SCR, B become "1" A, "2" B, "3" SCR.
                if(sensorConnectionModelView.SensorConnectionDetailInfo.DefaultSensorType == SensorTypes.SCR)
                {
                    scrCon = sensorConnectionModelView;
                }
                else
                {
                    KeyValuePair<object, WiredDevicePlaceholder> inputSensorPair1 = new KeyValuePair<object, WiredDevicePlaceholder>(count.ToString(), new WiredDevicePlaceholder(sensorConnectionModelView, null));
                    this.inputSensorConnections.Add(inputSensorPair1);
                    count++;
                }
            }
            if(scrCon != null)
            {
                this.inputSensorConnections.Add(new KeyValuePair<object, WiredDevicePlaceholder>(count.ToString(), new WiredDevicePlaceholder(scrCon, null)));
            }
        }
        #endregion Methods
    }
}
