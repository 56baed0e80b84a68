/*
 * Gives a processor's model view its counts of repeaters and temperature sensors, a network
 * reachability check, and thin methods that turn UI actions on links, devices, zones and presets
 * into requests to the communication managers. Most commands pass this.Processor plus the
 * LinkNumber taken from a LinkNodeModelView. The ballast and ESN commands instead fetch a per-link
 * communicator with GetBallastAddressingCommunicator(link.LinkNode) and pass no Processor. Pegasus
 * link types are sent to the AddressCommunicationsProcessorManager singleton instead of
 * QSAddressingCommunicationsManager. The Update...Count methods add a signed delta to this
 * processor's totals, and most pass the same delta on to the EnclosureModelView, so both levels
 * move together.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Controls;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// ModelView for Processor Devices
    /// </summary>
    public partial class ProcessorModelView : EnclosureDeviceModelView, IFirmwareUpgradeSupport, IPoEPortConnectableModelView
    {
        /// <summary>
        /// Gets the Number of Auxilary Repeaters Assigned
        /// </summary>
        public int AssignedAuxRepeatersCount
        {
            get
            {
                // The count is rebuilt on every read by walking every device of every associated
                // area, and nothing is cached. The value therefore reflects the current
                // collections, but each read costs a full scan of all areas.
                int internalRepeaterCount = 0;

                foreach (AreaModelView areaModelView in AssociatedAreaModelViewCollection)
                {
                    foreach (DeviceModelViewBase deviceModelView in areaModelView.DeviceModelViewCollection)
                    {
                        // A device counts only when both tests pass: its DeviceProductType is one
                        // of the two DeviceProduct values named here, and its DeviceFamilyType is
                        // Repeater. A repeater of any other product type adds nothing. For
                        // example, two qualifying repeaters plus one repeater of another product
                        // gives 2.
                        if (deviceModelView.DeviceProductType == DeviceProduct.RadioRa2Qs || deviceModelView.DeviceProductType == DeviceProduct.RadioRa3Qs)
                        {
                            if (deviceModelView.DeviceFamilyType == DeviceFamily.Repeater)
                            {
                                internalRepeaterCount++;
                            }
                        }
                    }
                }

                // Zero when AssociatedAreaModelViewCollection is empty or when no device
                // qualifies.
                return internalRepeaterCount;
            }
        }

        /// <summary>
        /// Gets the Number of Assigned Temperature Sensors Belonging to this Processor
        /// </summary>
        public int AssignedTempSensorsCount
        {
            get
            {
                // This uses the same full walk as AssignedAuxRepeatersCount, but it tests the
                // device's ControlStationDeviceInfo rather than its product and family.
                int tempSensorCount = 0;

                foreach (AreaModelView areaModelView in AssociatedAreaModelViewCollection)
                {
                    foreach (DeviceModelViewBase deviceModelView in areaModelView.DeviceModelViewCollection)
                    {
                        // The null check comes first because && short-circuits, so
                        // ControlStationDeviceType is read only when the info exists. Devices
                        // without ControlStationDeviceInfo are skipped. Only the QsmTempSensor
                        // type counts here; QsmRemoteTempSensor devices are examined by
                        // AttachedTempSensorsOnADifferentProcessorCount instead.
                        if (deviceModelView.ModelInfo.ControlStationDeviceInfo != null &&
                            deviceModelView.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QsmTempSensor)
                        {
                            tempSensorCount++;
                        }
                    }
                }

                return tempSensorCount;
            }
        }

        /// <summary>
        /// Gets the Number of Temperature Sensors that have been attached to assigned QSM's in the project that belong to other Processors
        /// </summary>
        public int AttachedTempSensorsOnADifferentProcessorCount
        {
            get
            {
                // This counts sensor associations, not devices. One remote-sensor device with
                // three associations whose sensors sit under other processors adds 3, and an
                // association with no sensor adds nothing.
                int remoteTempSensorCount = 0;

                foreach (AreaModelView areaModelView in AssociatedAreaModelViewCollection)
                {
                    foreach (DeviceModelViewBase deviceModelView in areaModelView.DeviceModelViewCollection)
                    {
                        if (deviceModelView.ModelInfo.ControlStationDeviceInfo != null)
                        {
                            // Only QsmRemoteTempSensor devices are examined. They are read through
                            // ControlStationDeviceModelView to reach their
                            // DeviceSensorAssociationModelViewCollection.
                            if (deviceModelView.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QsmRemoteTempSensor)
                            {
                                foreach (DeviceSensorAssociationModelView sensAssociationModelView in (deviceModelView as ControlStationDeviceModelView).DeviceSensorAssociationModelViewCollection)
                                {
                                    // An association is skipped when AssociatedSensor is null; the
                                    // && stops before the parent is touched. Otherwise the
                                    // sensor's ParentModelView is read as a DeviceModelViewBase
                                    // and followed through LinkToCommunicationsMasterDevice to its
                                    // ProcessorModelView. The association counts only when that
                                    // processor is not this one.
                                    if (sensAssociationModelView.AssociatedSensor != null && (sensAssociationModelView.AssociatedSensor.ParentModelView as DeviceModelViewBase).LinkToCommunicationsMasterDevice.ProcessorModelView != this)
                                    {
                                        remoteTempSensorCount++;
                                    }
                                }
                            }
                        }
                    }
                }

                return remoteTempSensorCount;
            }
        }

        /// <summary>
        /// Whether this processor is reachable or not via IP Address
        /// </summary>
        /// <returns></returns>
        public bool IPPing()
        {
            try
            {
                // Ping.Send is synchronous, so the caller waits until a reply arrives or the ping
                // times out. Any status other than IPStatus.Success, such as TimedOut, yields
                // false. The ternary returns the same bool as the condition.
                using (Ping ping = new Ping())
                {
                    return ((IPAddress != null) && !(IPAddress.ToString().Contains("0.0.0.0")) && (ping.Send(IPAddress).Status == IPStatus.Success)) ? true : false;
                }
            }
            catch (Exception ex)
            {
                // An exception is not rethrown. The report is posted with BeginInvoke at Send
                // priority, and because BeginInvoke does not wait, the method returns false before
                // ExceptionProcessor runs on the dispatcher's thread.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new System.Threading.SendOrPostCallback(delegate
                {
                    ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Fatal);
                }), null);
                return false;
            }
        }

        /// <summary>
        /// To get activated repeaters count
        /// </summary>
        /// <returns></returns>
        public int GetActivedRepeatersCountOnJanusProcessor()
        {
            // The result is only ever 0 or 1. An activated processor of the Janus
            // EnclosureDeviceType tested below counts as one repeater; every other type, or a
            // Janus processor that is not activated, gives 0. No child device is inspected.
            int repeaterCount = 0;

            //for Janus the processors in hierarchy have qs repeaters, for others the devices might be anything, hence checking specifically
            if (DeviceType.Equals(EnclosureDeviceType.JanusBelridorProcessor1) && IsActivated)
            {
                repeaterCount = 1;
            }

            return repeaterCount;
        }


        /// <summary>
        /// Method used to Address a QS Device.
        /// 
        /// </summary>
        /// <param name="link">Link on which the device we are going to assign will be.  Used to grab the link number</param>
        /// <param name="serialNumber">Serial Number of Device being assigned</param>
        /// <param name="deviceModelView">Used to get the Domain Object of the device being assigned</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool AddressQSDevice(LinkNodeModelView link, uint serialNumber, DeviceModelViewBase deviceModelView, ICommandReceiver callingDisplay)
        {
            // Only LinkNumber is taken from the link and only Device from the model view;
            // serialNumber is passed through unchanged. Unlike AddressDevice, this always sends
            // the QS assignment whatever the link type is. The returned bool comes straight from
            // the manager.
            return QSAddressingCommunicationsManager.AssignQSDevice(this.Processor, link.LinkNumber, serialNumber, deviceModelView.Device, callingDisplay);//returns true if command initiation is successful
        }


        /// <summary>
        /// Method used to Address a Q Device.
        /// 
        /// </summary>
        /// <param name="link">Link on which the device we are going to assign will be.  Used to grab the link number</param>
        /// <param name="serialNumber">Serial Number of Device being assigned</param>
        /// <param name="deviceModelView">Used to get the Domain Object of the device being assigned</param>
        /// <param name="linkAddress">Link Address of the denm device being assigned</param>
        /// <param name="interfaceAddress">Interface Address of the denm device being assigned</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool AddressDevice(LinkNodeModelView link, uint serialNumber, DeviceModelViewBase deviceModelView, byte linkAddress, byte interfaceAddress, ICommandReceiver callingDisplay)
        {
            // The command depends on the link kind. An H48 link also needs linkAddress and
            // interfaceAddress. Any other link falls back to the QS assignment, which takes
            // neither byte, so both are ignored on that path. This method has no separate Pegasus
            // branch, unlike UnaddressQSDevice.
            if (link.IsH48Link)//H48 device
                return QSAddressingCommunicationsManager.AssignH48Device(this.Processor, link.LinkNumber, serialNumber, deviceModelView.Device, linkAddress, interfaceAddress, callingDisplay);
            else
                return QSAddressingCommunicationsManager.AssignQSDevice(this.Processor, link.LinkNumber, serialNumber, deviceModelView.Device, callingDisplay);
        }

        /// <summary>
        /// Method used to Unaddress a QS Device
        /// </summary>
        /// <param name="qsLink">Link on which the device we are going to unassign will be.  Used to grab the link number</param>
        /// <param name="serialNumber">Serial Number of Device being unassigned</param>
        /// <param name="deviceModelView">Used to get the Domain Object and the ISerialNumberAndLinkNumberRequired for the device being unassigned</param>
        /// <param name="interfaceAddress">Interface Address of the Device being Unaddressed</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool UnaddressQSDevice(LinkNodeModelView qsLink, uint serialNumber, IActivatableObjectModelView deviceModelView, byte interfaceAddress, ICommandReceiver callingDisplay)
        {
            // Three paths are checked in this order. Pegasus link types go to the
            // AddressCommunicationsProcessorManager singleton with ActivatableDevice. H48 links go
            // to the H48 unassign with interfaceAddress. Every other link uses the QS unassign.
            // Because the Pegasus test runs first, it wins over the H48 test.
            if (qsLink.LinkType.IsPegasus())
            {
                return Singleton<AddressCommunicationsProcessorManager>.Instance.DeactivateDevice(this.Processor, qsLink.LinkNumber, serialNumber, deviceModelView.ActivatableDevice, callingDisplay);
            }
            else if (qsLink.IsH48Link)
            {
                // The H48 and QS paths reach Device by casting deviceModelView to
                // DeviceModelViewBase, so on these paths the argument has to be that class. Only
                // the Pegasus path works from the IActivatableObjectModelView interface alone.
                return QSAddressingCommunicationsManager.UnassignH48Device(this.Processor, qsLink.LinkNumber, serialNumber, (deviceModelView as DeviceModelViewBase).Device, interfaceAddress, callingDisplay);
            }
            else
            {
                return QSAddressingCommunicationsManager.UnassignQSDevice(this.Processor, qsLink.LinkNumber, serialNumber, (deviceModelView as DeviceModelViewBase).Device, callingDisplay);
            }
        }

        /// <summary>
        /// Method used to Request the Device Info any of the Devices connected to the specified link.
        /// 
        /// </summary>
        /// <param name="qsLink">Link on which the device we are going to unassign will be.  Used to grab the link number</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool RequestDeviceInfoOfAllDeviceOnLink(LinkNodeModelView qsLink, ICommandReceiver callingDisplay)
        {

            // One request covers every device on the link, identified only by Processor and link
            // number. The bool is the manager's return for sending the request; it carries no
            // device information.
            return QSAddressingCommunicationsManager.RequestDeviceInfoOfAllDeviceOnLink(this.Processor, qsLink.LinkNumber, callingDisplay);
        }

        /// <summary>
        /// Method used to wiggle next Pico device
        /// 
        /// </summary>
        /// <param name="qsLink">Link on which the Pico device we are going to unassign will be.  Used to grab the link number</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <param name="interfaceNumber"> Interface Number to Wiggle</param>
        /// <returns></returns>
        public bool RequestNextQ96DevicePresent(LinkNodeModelView qsLink, byte interfaceNumber, ICommandReceiver callingDisplay)
        {
            // RequestNextQ96DevicePresent, RequestPreviousQ96DevicePresent and
            // RequestStopQ96DeviceWiggling all take the same link number and interfaceNumber. The
            // manager receives callingDisplay before interfaceNumber, which is the reverse of this
            // method's own parameter order.
            return QSAddressingCommunicationsManager.RequestNextQ96DeviceCommand(this.Processor, qsLink.LinkNumber, callingDisplay, interfaceNumber);
        }

        /// <summary>
        /// Method used to wiggle Previous Pico Device
        /// </summary>
        /// <param name="qsLink">Link on which the pico device we are going to unassign will be.  Used to grab the link number</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <param name="interfaceNumber"> Interface Number to Wiggle</param>           
        /// <returns></returns>
        public bool RequestPreviousQ96DevicePresent(LinkNodeModelView qsLink, byte interfaceNumber, ICommandReceiver callingDisplay)
        {
            // Same shape as RequestNextQ96DevicePresent, calling the previous-device command on
            // the same link and interface.
            return QSAddressingCommunicationsManager.RequestPreviousQ96DeviceCommand(this.Processor, qsLink.LinkNumber, callingDisplay, interfaceNumber);
        }

        /// <summary>
        /// Method used to stop wiggling of Pico Device
        /// </summary>
        /// <param name="qsLink">Link on which the pico device we are going to unassign will be.  Used to grab the link number</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <param name="interfaceNumber"> Interface Number to Wiggle</param>           
        /// <returns></returns>
        public bool RequestStopQ96DeviceWiggling(LinkNodeModelView qsLink, byte interfaceNumber, ICommandReceiver callingDisplay)
        {
            // Sends the stop for the given link number and interfaceNumber only.
            return QSAddressingCommunicationsManager.RequestStopWigglingQ96DeviceCommand(this.Processor, qsLink.LinkNumber, callingDisplay, interfaceNumber);
        }

        /// <summary>
        /// Method called by the AreaModelView to handle Assignnment at the AreaLevel
        /// </summary>
        /// <param name="areaModelView"></param>
        public void AssignArea(AreaModelView areaModelView)
        {
            // Assignment is done on the domain objects: the area's Area is handed to Processor.
            // This method raises no property change and touches none of the counters below.
            this.Processor.AssignArea(areaModelView.Area);
        }

        /// <summary>
        /// Method called by the AreaModelView to handle Unassignment at the AreaLevel
        /// </summary>
        /// <param name="areaModelView"></param>
        public void UnassignArea(AreaModelView areaModelView)
        {
            // Mirror of AssignArea; it likewise changes no counter and raises no notification.
            this.Processor.UnassignArea(areaModelView.Area);
        }

        /// <summary>
        /// Update the number of assigned devices on the processor and the QSM
        /// </summary>        
        /// <param name="count">Determines if an increment or decrement is done on the number</param>
        public void UpdateAssignedDevicesCount(int count)
        {
            // count is a signed delta added to the running total; for example, 5 with -2 gives 3.
            // No bound is applied, so the total only stays accurate when increments and decrements
            // pair up.
            this.NumberOfAssignedDevices = this.NumberOfAssignedDevices + count;

            // The same delta goes to the EnclosureModelView so the enclosure total moves in step
            // with this one. Without this call the two totals would drift apart.
            this.EnclosureModelView.UpdateAssignedDevicesCount(count);
        }

        /// <summary>
        /// Update the number of assigned devices needs activation on the processor 
        /// </summary>        
        /// <param name="count">Determines if an increment or decrement is done on the number</param>
        public void UpdateAssignedDevicesNeedsActivationCount(int count)
        {
            // Unlike the other counters, this total is kept only on the processor; nothing is
            // forwarded to EnclosureModelView.
            this.NumberOfAssignedDevicesNeedsActivation = this.NumberOfAssignedDevicesNeedsActivation + count;
        }

        /// <summary>
        /// Update the number of activated devices given a count, at both the processor level and the QSM level.
        /// </summary>
        /// <param name="count">Determines if an increment or decrement is done on the number</param>
        public void UpdateActivatedDevicesCount(int count)
        {
            // Same delta rule as UpdateAssignedDevicesCount: add to the local total first, then
            // pass the same count upward.
            NumberOfActivatedDevices = NumberOfActivatedDevices + count;

            this.EnclosureModelView.UpdateActivatedDevicesCount(count);
        }

        /// <summary>
        /// Update assigned ballast count to processor and QSM
        /// </summary>
        /// <param name="count"></param>
        public void UpdateAssignedBallastsCount(int count)
        {
            // Ballast totals are kept apart from device totals. This method changes neither
            // NumberOfAssignedDevices nor NumberOfActivatedDevices.
            NumberOfAssignedBallasts = NumberOfAssignedBallasts + count;
            EnclosureModelView.UpdateAssignedBallastsCount(count);
        }

        /// <summary>
        /// Update activated ballast count to processor and QSM
        /// </summary>
        /// <param name="count"></param>
        public void UpdateActivatedBallastsCount(int count)
        {
            // Same pattern for activated ballasts: local total first, then the same delta to the
            // enclosure.
            NumberOfActivatedBallasts = NumberOfActivatedBallasts + count;
            EnclosureModelView.UpdateActivatedBallastsCount(count);
        }

        /// <summary>
        /// Updated the count of assigned sensors on QSM and processor.
        /// </summary>
        /// <param name="count"></param>
        public void UpdateTheNumberOfSensorsAssignedOnQSM(int count)
        {
            // The enclosure method called here has its own name,
            // UpdateTheNumberOfSensorsAssignedOnQSMForProcessor, but it receives the same count.
            NumberOfSensorsAssignedOnQSM = NumberOfSensorsAssignedOnQSM + count;
            this.EnclosureModelView.UpdateTheNumberOfSensorsAssignedOnQSMForProcessor(count);
        }

        /// <summary>
        /// Updates the count of activated sensors on the QSM and processor
        /// </summary>
        /// <param name="count"></param>
        public void UpdateTheNumberOfSensorsActivatedOnQSM(int count)
        {
            // Mirror of the assigned-sensor update, forwarding to
            // UpdateTheNumberOfSensorsActivatedOnQSMForProcessor.
            NumberOfSensorsActivatedOnQSM = NumberOfSensorsActivatedOnQSM + count;
            this.EnclosureModelView.UpdateTheNumberOfSensorsActivatedOnQSMForProcessor(count);
        }

        /// <summary>
        /// called when the number of links has changed
        /// </summary>
        public void RaiseLinkNodeCollectionChanged()
        {
            // The change is raised by a string property name, which must match
            // LinkNodeMVCollectionFilteredOnLinkType exactly for WPF bindings to refresh. The
            // parent is then asked to refresh its processor collection. ParentModelView is cast
            // directly, so a parent that is not an EnclosureModelView throws InvalidCastException.
            OnPropertyChanged("LinkNodeMVCollectionFilteredOnLinkType");
            ((EnclosureModelView)ParentModelView).RaiseProcessorModelViewCollectionChanged();
        }

        /// <summary>
        /// Method used to Set the Addressing Mode at Link[from 1 to 4] level for specified Qs-Link.
        /// </summary>
        /// <param name="qsLink">Link on which the device we are going to send the command to.  Used to grab the link number</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool EnterAddressingModeOnLink(LinkNodeModelView qsLink, ICommandReceiver callingDisplay)
        {
            // Delegates to the three-argument overload with isRFLink set to false.
            return this.EnterAddressingModeOnLink(qsLink, callingDisplay, false);
        }

        /// <summary>
        /// Pegasus link types go to the AddressCommunicationsProcessorManager singleton, whose call
        /// takes no isRFLink, so the flag has an effect only on the QS path.
        /// </summary>
        public bool EnterAddressingModeOnLink(LinkNodeModelView qsLink, ICommandReceiver callingDisplay, bool isRFLink)
        {
            if (qsLink.LinkType.IsPegasus())
            {
                return Singleton<AddressCommunicationsProcessorManager>.Instance.RequestEnterOrExitAddressingModeCommand(this.Processor, qsLink.LinkNumber, DeviceLinkAddressingModeCommand.AddressingModeState.EnterMode, callingDisplay);
            }
            else
            {
                return QSAddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand(this.Processor, qsLink.LinkNumber, DeviceLinkAddressingModeCommand.AddressingModeState.EnterMode, callingDisplay, isRFLink);
            }
        }

        /// <summary>
        /// This overload always uses the QS manager, even for a Pegasus link type, because it does
        /// not make the Pegasus test. It passes isRFLink and powerCyclesRequired straight through.
        /// </summary>
        public bool EnterAddressingModeOnLink(LinkNodeModelView qsLink, ICommandReceiver callingDisplay, bool isRFLink, byte powerCyclesRequired)
        {
            return QSAddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand(this.Processor, qsLink.LinkNumber, DeviceLinkAddressingModeCommand.AddressingModeState.EnterMode, callingDisplay, isRFLink, powerCyclesRequired);
        }

        /// <summary>
        /// Method used to Set the Exit Addressing Mode at Link[from 1 to 4] level for specified Qs-Link.
        /// </summary>
        /// <param name="qsLink">Link on which the device we are going to send the command to. Used to grab the link number</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool ExitAddressingModeOnLink(LinkNodeModelView qsLink, ICommandReceiver callingDisplay)
        {
            // Delegates with isRFLink set to false, like the two-argument
            // EnterAddressingModeOnLink.
            return ExitAddressingModeOnLink(qsLink, callingDisplay, false);
        }

        /// <summary>
        /// Uses the same Pegasus test as the three-argument enter overload, so for a given link
        /// type the enter and the exit requests go to the same manager.
        /// </summary>
        public bool ExitAddressingModeOnLink(LinkNodeModelView qsLink, ICommandReceiver callingDisplay, bool isRFLink)
        {
            if (qsLink.LinkType.IsPegasus())
            {
                return Singleton<AddressCommunicationsProcessorManager>.Instance.RequestEnterOrExitAddressingModeCommand(this.Processor, qsLink.LinkNumber, DeviceLinkAddressingModeCommand.AddressingModeState.ExitMode, callingDisplay);
            }
            else
            {
                return QSAddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand(this.Processor, qsLink.LinkNumber, DeviceLinkAddressingModeCommand.AddressingModeState.ExitMode, callingDisplay, isRFLink);
            }
        }

        /// <summary>
        /// Method to Request Enter Addressing Mode Command for ESN
        /// </summary>
        /// <param name="linkNodeOnDevice"></param>
        /// <param name="callingDisplay"></param>
        /// <returns></returns>
        public bool EnterAddressingModeCommandForESN(LinkNodeModelView linkNodeOnDevice, IBallastAddressingCallback callingDisplay)
        {
            // ESN addressing works per link: GetBallastAddressingCommunicator picks the
            // communicator for this LinkNode. The request takes an IBallastAddressingCallback
            // instead of an ICommandReceiver, and no Processor is passed, so the link node alone
            // selects the target.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(linkNodeOnDevice.LinkNode).RequestEnterOrExitAddressingModeCommand(DeviceLinkAddressingModeCommand.AddressingModeState.EnterMode, callingDisplay);
        }

        /// <summary>
        /// Method to Request Exit Addressing Mode Command for ESN
        /// </summary>
        /// <param name="linkNodeOnDevice"></param>
        /// <param name="callingDisplay"></param>
        /// <returns></returns>
        public bool ExitAddressingModeCommandForESN(LinkNodeModelView linkNodeOnDevice, IBallastAddressingCallback callingDisplay)
        {
            // Exit counterpart of EnterAddressingModeCommandForESN; the communicator is again
            // chosen from the link's LinkNode.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(linkNodeOnDevice.LinkNode).RequestEnterOrExitAddressingModeCommand(DeviceLinkAddressingModeCommand.AddressingModeState.ExitMode, callingDisplay);
        }

        /// <summary>
        /// Method used to Set the RF Channel Number for QSM Devices.
        /// </summary>
        /// <param name="qsLink">Link on which the device we are going to send the command to.  Used to grab the link number</param>
        /// <param name="serialNumber">Serial Number of Device being assigned</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool SetRFChannelNumberCommandForQSM(LinkNodeModelView qsLink, byte rfChannelNumber, uint serialNumber, ushort componentNumber, ICommandReceiver callingDisplay)
        {
            // The arguments are reordered for the manager as rfChannelNumber, then
            // componentNumber, then serialNumber. Since byte widens implicitly to ushort and uint,
            // swapping these arguments could still compile and would send wrong values.
            return QSAddressingCommunicationsManager.RequestDeviceLinkSetConfigPropertyCommand(this.Processor, qsLink.LinkNumber, rfChannelNumber, componentNumber, serialNumber, callingDisplay);
        }

        /// <summary>
        /// Method used to Enter Addressing Mode for QSM Devices.
        /// 
        /// </summary>
        /// <param name="qsLink">Link on which the device we are going to send the command to.  Used to grab the link number</param>
        /// <param name="serialNumber">Serial Number of Device being assigned</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool EnterAddressingModeCommandForQSM(LinkNodeModelView qsLink, uint serialNumber, ICommandReceiver callingDisplay)
        {
            // Targets one device by serialNumber instead of a whole link, through the
            // serial-number overload of RequestEnterOrExitAddressingModeCommand. No Pegasus or RF
            // check is made here.
            return QSAddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand(this.Processor, qsLink.LinkNumber, serialNumber, DeviceLinkAddressingModeCommand.AddressingModeState.EnterMode, callingDisplay);
        }

        /// <summary>
        /// Method used to Exit Addressing Mode for QSM Devices.
        /// 
        /// </summary>
        /// <param name="qsLink">Link on which the device we are going to send the command to.  Used to grab the link number</param>
        /// <param name="serialNumber">Serial Number of Device being assigned</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool ExitAddressingModeCommandForQSM(LinkNodeModelView qsLink, uint serialNumber, ICommandReceiver callingDisplay)
        {
            // Exit form of the serial-number request; it uses the same arguments with
            // ExitAddressingMode.
            return QSAddressingCommunicationsManager.RequestEnterOrExitAddressingModeCommand(this.Processor, qsLink.LinkNumber, serialNumber, DeviceLinkAddressingModeCommand.AddressingModeState.ExitMode, callingDisplay);
        }

        /// <summary>
        /// Method used to Set a QS device's level. 
        /// Send a "goto a level" command to the shade
        /// </summary>
        /// <param name="shade"></param>
        /// <param name="level">value from [0 100]</param>
        /// <returns></returns>
        public bool GoToLevel(DeviceModelViewBase shade, double level)
        {
            // The device is resolved through shade.GetDevice(). No Processor or link number is
            // passed, so the manager works from the device alone.
            return QSAddressingCommunicationsManager.RequestGoToLevelCommand(shade.GetDevice(), level);
        }

        /// <summary>
        /// Method used to Set a QS device's level.
        /// Send a "goto a level command to the device
        /// </summary>
        /// <param name="deviceModelView"></param>
        /// <param name="linkNumber"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public virtual bool GoToLevel(DomainObjectModelViewBase deviceModelView, byte linkNumber, double level)
        {
            // This is the only virtual GoToLevel overload, and it goes to the
            // AddressCommunicationsProcessorManager singleton with an explicit linkNumber. When
            // DomainObject is not a ProjectDomainObjectBase, the as-cast gives null and the method
            // returns false without sending anything, because && stops before the manager is
            // called.
            ProjectDomainObjectBase dobject = deviceModelView.DomainObject as ProjectDomainObjectBase;
            return dobject != null && Singleton<AddressCommunicationsProcessorManager>.Instance.RequestGoToLevelCommand(this.Processor, linkNumber, dobject, level);
        }

        /// <summary>
        /// Method used to Set a QS device's level.
        /// Send a "goto a level" command to the zone
        /// </summary>
        /// <param name="zoneModelView"></param>
        /// <param name="level">value from [0 100]</param>
        /// <returns></returns>
        public bool GoToLevel(ZoneModelView zoneModelView, double level)
        {
            // Sends to the zone's Zone domain object rather than to a single device.
            return QSAddressingCommunicationsManager.RequestGoToLevelCommand(zoneModelView.Zone, level);
        }

        /// <summary>
        /// Method used to Set a QS device's level.
        /// Send a "goto a level" command to the preset
        /// </summary>
        /// <param name="preset"></param>
        /// <param name="level">value from [0 100]</param>
        /// <returns></returns>
        public bool GoToLevel(PresetModelView preset, double level)
        {
            // Sends to the preset's Preset domain object with no processor given.
            return QSAddressingCommunicationsManager.RequestGoToLevelCommand(preset.Preset, level);
        }

        /// <summary>
        /// Method used to Set a QS device's level.
        /// Send a "goto a level" command to the preset for a processor
        /// </summary>
        /// <param name="preset"></param>
        /// <param name="level">value from [0 100]</param>
        /// <returns></returns>
        public bool GoToLevelOnProcessor(PresetModelView preset, double level)
        {
            // Same as the preset GoToLevel, but it also passes this.Id to tie the request to this
            // processor.
            return QSAddressingCommunicationsManager.RequestGoToLevelCommand(preset.Preset, level, this.Id);
        }

        /// <summary>
        /// Uses RequestPresetGoToLiftAndTiltLevelsCommand. isLift is passed ahead of level,
        /// although this overload's own parameters put level first.
        /// </summary>
        public bool GoToLevel(DeviceModelViewBase shade, double level, bool isLift)
        {
            return QSAddressingCommunicationsManager.RequestPresetGoToLiftAndTiltLevelsCommand(shade.GetDevice(), isLift, level);
        }

        /// <summary>
        /// Method used to Ping a QS device on a link.
        /// </summary>
        /// <param name="link">Link associated with shade device we ping on</param>
        /// <param name="shade">Device to ping</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool PingShadeOnLink(LinkNodeModelView link, DeviceModelViewBase shade, ICommandReceiver callingDisplay)
        {
            // The link number comes from the link argument, not from the shade. The device is
            // resolved through shade.GetDevice().
            return QSAddressingCommunicationsManager.RequestPingLinkDeviceCommand(Processor, link.LinkNumber, shade.GetDevice(), callingDisplay);
        }

        /// <summary>
        /// Method used to start the identifying of a specific Q-Sys device.
        /// </summary>
        /// <param name="deviceModelView">device to identify (bring forward status lights and turn on LEDs)</param>
        /// <param name="componentnumber">QSE-IO Decora surface component number between 1 to 16</param>
        /// <returns></returns>
        public bool StartDeviceIdentify(DeviceModelViewBase deviceModelView, ushort componentnumber)
        {
            // The link and serial number come from the model view itself, through
            // LinkNodeOnControllingProcessor.LinkNumber and SerialNumber. componentnumber is
            // passed as the fourth argument. No callingDisplay is passed in this overload.
            return QSAddressingCommunicationsManager.StartIdentifyingQSDevice(this.Processor, deviceModelView.LinkNodeOnControllingProcessor.LinkNumber, deviceModelView.SerialNumber, componentnumber);
        }

        /// <summary>
        /// Method used to stop the identifying of a specific Q-Sys device.
        /// </summary>
        /// <param name="deviceModelView">device to stop identifying</param>
        /// <param name="componentnumber">QSE-IO Decora surface component number between 1 to 16</param>
        /// <returns></returns>
        public bool StopDeviceIdentify(DeviceModelViewBase deviceModelView, ushort componentnumber)
        {
            // Reads the link and serial number from the device in the same way as the
            // component-number StartDeviceIdentify.
            return QSAddressingCommunicationsManager.StopIdentifyingQSDevice(this.Processor, deviceModelView.LinkNodeOnControllingProcessor.LinkNumber, deviceModelView.SerialNumber, componentnumber);
        }

        public bool StartFlashingDevice(IActivatableObjectModelView device, byte linkNumber)
        {
            // Flashing goes to the AddressCommunicationsProcessorManager singleton with a
            // caller-supplied linkNumber and the device's SerialNumber; no callback is given. The
            // device's own link is not consulted.
            return Singleton<AddressCommunicationsProcessorManager>.Instance.StartFlashingDevice(Processor, linkNumber, device.SerialNumber);
        }

        public bool StopFlashingDevice(IActivatableObjectModelView device, byte linkNumber)
        {
            // Mirror of StartFlashingDevice with the same linkNumber and SerialNumber.
            return Singleton<AddressCommunicationsProcessorManager>.Instance.StopFlashingDevice(Processor, linkNumber, device.SerialNumber);
        }

        /// <summary>
        /// Method used to start the identifying of a specific Q-Sys device using the component number (QSE)
        /// </summary>
        /// <param name="linkNumber">Link on which the device is connected</param>
        /// <param name="serialNumber">Serial Number of Device</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool StartDeviceIdentify(byte linkNumber, uint serialNumber, ICommandReceiver callingDisplay)
        {
            // Overload for callers that already hold linkNumber and serialNumber. It passes
            // callingDisplay and no component number.
            return QSAddressingCommunicationsManager.StartIdentifyingQSDevice(Processor, linkNumber, serialNumber, callingDisplay);
        }

        /// <summary>
        /// Method used to stop the identifying of a specific Q-Sys device using the component number (QSE)
        /// </summary>
        /// <param name="linkNumber">Link on which the device is connected</param>
        /// <param name="serialNumber">Serial Number of Device</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        public bool StopDeviceIdentify(byte linkNumber, uint serialNumber, ICommandReceiver callingDisplay)
        {
            // Stop counterpart taking the same linkNumber, serialNumber and callingDisplay.
            return QSAddressingCommunicationsManager.StopIdentifyingQSDevice(Processor, linkNumber, serialNumber, callingDisplay);
        }

        /// <summary>
        /// Send ballasts to high-end
        /// </summary>
        /// <param name="selectedLoop">Link on which the device is connected</param>
        /// <returns></returns>
        public bool SendBallastsToHighEnd(LinkNodeModelView selectedLoop)
        {
            // Every ballast command below follows one pattern: get the communicator for
            // selectedLoop.LinkNode, then call it and return its bool. The overloads that take
            // componentNumber pass it on; the others call the communicator method without it.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(selectedLoop.LinkNode).SendBallastsToHighEnd();
        }

        /// <summary>
        /// Send component ballast to high-end
        /// </summary>
        /// <param name="selectedLoop">Link on which the device is connected</param>
        /// <param name="componentNumber">Component number to send ballast at</param>
        /// <returns></returns>
        public bool SendBallastsToHighEnd(LinkNodeModelView selectedLoop, ushort componentNumber)
        {
            // Component form, which passes componentNumber to the communicator's
            // SendBallastsToHighEnd.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(selectedLoop.LinkNode).SendBallastsToHighEnd(componentNumber);
        }

        /// <summary>
        /// Send ballasts to low-end
        /// </summary>
        /// <param name="selectedLoop">Link on which the device is connected</param>
        /// <returns></returns>
        public bool SendBallastsToLowEnd(LinkNodeModelView selectedLoop)
        {
            // Low-end counterpart of the link-only SendBallastsToHighEnd.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(selectedLoop.LinkNode).SendBallastsToLowEnd();
        }

        /// <summary>
        /// Send ballasts to low-end
        /// </summary>
        /// <param name="selectedLoop">Link on which the device is connected</param>
        /// <param name="componentNumber">Component number to send ballast at</param>
        /// <returns></returns>
        public bool SendBallastsToLowEnd(LinkNodeModelView selectedLoop, ushort componentNumber)
        {
            // Component form of the low-end command.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(selectedLoop.LinkNode).SendBallastsToLowEnd(componentNumber);
        }

        /// <summary>
        /// Send ballasts To Off
        /// </summary>
        /// <param name="selectedLoop">Link on which the device is connected</param>
        /// <returns></returns>
        public bool SendBallastsToOff(LinkNodeModelView selectedLoop)
        {
            // Off command without a component number.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(selectedLoop.LinkNode).SendBallastsToOff();
        }

        /// <summary>
        /// Send ballasts to a level
        /// </summary>
        /// <param name="selectedLoop">Link on which the device is connected</param>
        /// <param name="componentNumber">Component number to send ballast at</param>
        /// <param name="levelValue">Level for ballast command</param>
        /// <returns></returns>
        public bool SendBallastsToLevel(LinkNodeModelView selectedLoop, ushort componentNumber, ushort levelValue)
        {
            // The communicator takes levelValue first and componentNumber second. Both are ushort,
            // so passing them the other way round would compile and send the wrong values.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(selectedLoop.LinkNode).SendBallastsToLevel(levelValue, componentNumber);
        }

        /// <summary>
        /// Send ballasts To Off
        /// </summary>
        /// <param name="selectedLoop">Link on which the device is connected</param>
        /// <param name="componentNumber">Component number to send ballast at</param>
        /// <returns></returns>
        public bool SendBallastsToOff(LinkNodeModelView selectedLoop, ushort componentNumber)
        {
            // Component form of the off command.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(selectedLoop.LinkNode).SendBallastsToOff(componentNumber);
        }

        /// <summary>
        /// Send ballasts to a level
        /// </summary>
        /// <param name="selectedLoop">Link on which the device is connected</param>
        /// <param name="levelValue">Level for ballast command</param>
        /// <returns></returns>
        public bool SendBallastsToLevel(LinkNodeModelView selectedLoop, ushort levelValue)
        {
            // Without a component number this calls SendDaliLoopToLevel, a differently named
            // method from the SendBallastsToLevel used by the component form.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(selectedLoop.LinkNode).SendDaliLoopToLevel(levelValue);
        }

        /// <summary>
        /// Ballast start flashing
        /// </summary>
        /// <param name="qsLink">Link on which the device is connected</param>
        /// <returns></returns>
        public bool BallastStartFlashing(LinkNodeModelView qsLink)
        {
            // Starts flashing through the link's communicator with no component number.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).BallastStartFlashing();
        }

        /// <summary>
        /// Ballast start flashing of a particular component 
        /// </summary>
        /// <param name="qsLink">Link on which the device is connected</param>
        /// <param name="componentNumber">Ballast component number to start flashing</param>
        /// <returns></returns>
        public bool BallastStartFlashing(LinkNodeModelView qsLink, ushort componentNumber)
        {
            // Component form of BallastStartFlashing.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).BallastStartFlashing(componentNumber);
        }

        /// <summary>
        /// Query ballast property 
        /// </summary>
        /// <param name="qsLink">Link on which the device is connected</param>
        /// <param name="commandCode">Ballast command code to query</param>
        /// <returns></returns>
        public bool QueryBallastProperty(LinkNodeModelView qsLink, ushort commandCode)
        {
            // This form takes a raw commandCode. The other overload takes componentNumber and a
            // typed BallastCommandType.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).QueryBallastProperty(commandCode);
        }

        /// <summary>
        /// Query ballast property
        /// </summary>
        /// <param name="qsLink">Link on which the device is connected</param>
        /// <param name="componentNumber">Ballast component nuymber to query</param>
        /// <param name="ballastCommandType">Ballast command that needs to be queried</param>
        /// <returns></returns>
        public bool QueryBallastProperty(LinkNodeModelView qsLink, ushort componentNumber, BallastCommandType ballastCommandType)
        {
            // Typed query: componentNumber then BallastCommandType, in the same order as the
            // communicator call.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).QueryBallastProperty(componentNumber, ballastCommandType);
        }

        /// <summary>
        /// Set ballast property
        /// </summary>
        /// <param name="qsLink">Link on which the device is connected</param>
        /// <param name="ballastCommandCode">Ballast command code that needs change</param>
        /// <param name="commandFrequency">Frequency for the Ballast</param>
        /// <returns></returns>
        public bool SetBallastProperty(LinkNodeModelView qsLink, ushort ballastCommandCode, byte commandFrequency)
        {
            // Raw-code form: ballastCommandCode plus a single byte commandFrequency, passed in
            // that order.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).SetBallastProperty(ballastCommandCode, commandFrequency);
        }

        /// <summary>
        /// Set ballast property
        /// </summary>
        /// <param name="qsLink">Link on which the device is connected</param>
        /// <param name="componentNumber">Compoonent number of ballast</param>
        /// <param name="commandType">Command type to change of the ballast</param>
        /// <param name="propertyValue">Ballast command value</param>
        /// <returns></returns>
        public bool SetBallastProperty(LinkNodeModelView qsLink, ushort componentNumber, BallastCommandType commandType, ushort propertyValue)
        {
            // Typed form: componentNumber, BallastCommandType and a ushort propertyValue, in the
            // same order as the communicator call.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).SetBallastProperty(componentNumber, commandType, propertyValue);
        }

        /// <summary>
        /// Ballast stop flashing
        /// </summary>
        /// <param name="qsLink">Link on which the device is connected</param>
        /// <returns></returns>
        public bool BallastStopFlashing(LinkNodeModelView qsLink)
        {
            // Stops flashing with no component number.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).BallastStopFlashing();
        }

        /// <summary>
        /// Ballast stop flashing
        /// </summary>
        /// <param name="qsLink">Link on which the device is connected</param>
        /// <param name="componentNumber">Component number to sent the command at</param>
        /// <returns></returns>
        public bool BallastStopFlashing(LinkNodeModelView qsLink, ushort componentNumber)
        {
            // Component form of BallastStopFlashing.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).BallastStopFlashing(componentNumber);
        }

        /// <summary>
        /// Initialize Addressing Mode on Loop Command
        /// </summary>
        /// <param name="selectedLoop">Loop/Link on which the command is requested</param>
        /// <param name="currentState">Current state of the this link's initialization state</param>
        /// <returns></returns>
        public bool InitializeAddressingModeCommand(LinkNodeModelView selectedLoop, DevOrLinkInitializeCommand.InitializeState currentState)
        {
            // currentState is passed straight through. This class keeps no initialization state,
            // so the caller supplies the InitializeState to send.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(selectedLoop.LinkNode).RequestInitializeAddressingModeCommand(currentState);
        }

        /// <summary>
        /// Get Number of Addressed And Unaddressed Devices Command
        /// </summary>
        /// <param name="selectedLoop">Loop/Link on which the command is requested</param>
        /// <returns></returns>
        public bool GetNumberOfAddressedAndUnaddressedDevices(LinkNodeModelView selectedLoop)
        {
            // The bool is the communicator's return for the request, not a count of devices.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(selectedLoop.LinkNode).RequestNumberOfAddressedAndUnaddressedDevices();
        }

        /// <summary>
        /// Method to Request Change Component Number of Device in Addressing Mode for Io Device
        /// </summary>
        /// <param name="qsLink">Link node on the device</param>
        /// <param name="currentComponentNumber">current component number of the device whose component number will be changed</param>
        /// <param name="newComponentNumber">new component number that will be assigned to the device</param>        
        /// <returns>Command Sent Status</returns>
        public bool ChangeComponentNumberOfDevice(LinkNodeModelView qsLink, ushort currentComponentNumber, ushort newComponentNumber)
        {
            // The third argument is always false; this wrapper gives callers no way to set it.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).RequestChangeComponentNumberOfDevice(currentComponentNumber, newComponentNumber, false);
        }

        /// <summary>
        /// Method to Request Finalize Addressing Mode Command for ESN
        /// </summary>
        /// <param name="qsLink">Qs Link on which the command will be sent</param>        
        /// <returns></returns>
        public bool FinalizeAddressingModeCommand(LinkNodeModelView qsLink)
        {
            // Sent to the communicator for this link; no Processor or callback is passed.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).RequestFinalizeAddressingModeCommand();
        }

        /// <summary>
        /// Method to Request Reset Ballast To Factory Defaults
        /// </summary>
        /// <param name="qsLink">Loop/Link on which the command is requested</param>
        /// <returns></returns>
        public bool ResetBallastToFactoryDefaults(LinkNodeModelView qsLink)
        {
            // Reset request sent to the link's communicator with no component number.
            return BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(qsLink.LinkNode).ResetBallastToFactoryDefaults();
        }

        /// <summary>
        ///  Method to Start Identifying Entire Link
        /// </summary> 
        /// <param name="qsLink">LinkNode object on which the devices are to be identified</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        /// 
        public bool StartIdentifyingDevicesOnQSLink(LinkNodeModelView qsLink, ICommandReceiver callingDisplay)
        {
            // Targets every device on the link by Processor and link number, unlike
            // StartDeviceIdentify, which names one serial number.
            return QSAddressingCommunicationsManager.StartIdentifyingEntireLink(this.Processor, qsLink.LinkNumber, callingDisplay);
        }

        /// <summary>
        ///  Method to Stop Identifying Entire Link
        /// </summary> 
        /// <param name="qsLink">LinkNode object on which the identifying is to be stopped</param>
        /// <param name="callingDisplay">Display that will process notifications from CM</param>
        /// <returns></returns>
        /// 
        public bool StopIdentifyingDevicesOnQSLink(LinkNodeModelView qsLink, ICommandReceiver callingDisplay)
        {
            // Stop counterpart, with the same Processor, link number and callingDisplay.
            return QSAddressingCommunicationsManager.StopIdentifyingEntireLink(this.Processor, qsLink.LinkNumber, callingDisplay);
        }

        private static void InitializeStringToPercentMap()
        {
            // A new Dictionary replaces any earlier map on each call, so calling this again resets
            // the map rather than adding entries twice. Within one call, Add throws
            // ArgumentException on a repeated key, so every message text must be unique.
            stringToPercentMap = new Dictionary<string, int>();
            stringToPercentMap.Add("Firmware file header successfully checked", 22);
            stringToPercentMap.Add("Erasing OS FLASH Space", 23);
            stringToPercentMap.Add("OS Flash Erased", 24);
            stringToPercentMap.Add("Attempting to reprogram BOOT firmware", 25);
            // Two messages map to the same value, 25: values may repeat even though keys may not.
            // Keys use the default comparer, so a lookup matches only the exact text, including
            // case, punctuation and the trailing dots.
            stringToPercentMap.Add("Starting to program the OS, please wait...", 25);
            stringToPercentMap.Add("Successfully Programmed the Boot System", 33);
            stringToPercentMap.Add("Successfully Programmed the Operating System", 34);
        }
    }
}
