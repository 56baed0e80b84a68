/*
 * Keeps a processor's view model in step with its domain object and with the physical unit. Two
 * counting passes walk this processor's link nodes, skip infrastructure link types, and tally the
 * devices on each assigned link, then publish the assigned, needs-activation and activated totals.
 * Linked processors and shade logic interface modules are counted through their own owned links.
 * Ethernet assignment forwards third-party and phantom keypad devices to the Processor domain
 * object. Claiming runs on a background task that opens a LAP connection to a discovered unit,
 * claims it directly or first pushes network settings over multicast and reconnects, then pushes
 * settings over LEAP; discoveredProcessorForClaiming is shared state set only for the life of that
 * task. A separate check reads the unit's IPL, IPv4, HTTPS proxy and NTP settings back in that
 * order and stops at the first one that does not match.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents a processor
    /// </summary>
    public partial class ProcessorModelView : EnclosureDeviceModelView, IFirmwareUpgradeSupport, IPoEPortConnectableModelView
    {        
        /// <summary>
        /// Counts activated devices behind every non-ignored link of this processor and hands the
        /// total to UpdateActivatedDevicesCount at the end. For each shade it finds, it also calls
        /// UpdateTheNumberOfActivatedShades(1) on that shade's area.
        /// </summary>
        private void InitializeActivatedDevicesCount()
        {
            int activatedDevicesCount = 0;

            foreach (var linkNodeModelView in LinkNodeModelViewCollection)
            {
                // Link types accepted by IgnoreLinkType are skipped, as are link nodes not yet
                // assigned to a link.
                if (!IgnoreLinkType(linkNodeModelView.LinkNode.LinkType) && (linkNodeModelView.LinkAssignedTo != null))
                {                    
                    foreach (var connectedNode in linkNodeModelView.LinkAssignedTo.LinkNodeModelViewCollection)
                    {
                        // Owner nodes are skipped, so only the non-owner ends of each link add to
                        // the count.
                        if (!connectedNode.IsLinkOwner)
                        {
                            var enclosureDevice = (connectedNode.DeviceModelView as EnclosureDeviceModelView);
                             
                            // A device inside a HomeworksProcessor enclosure, or a shade logic
                            // interface module, is not counted itself. The direct cast requires
                            // its ParentModelView to be an EnclosureModelView and throws
                            // InvalidCastException otherwise.
                            if ((enclosureDevice != null) && ((((EnclosureModelView)enclosureDevice.ParentModelView).EnclosureType == EnclosureType.HomeworksProcessor) || (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.RegressiveShadeLogicInterfaceModule)))
                            {                               
                                // Only owned links with more than one node reach another device.
                                // Example: an owned link with nodes A (owner), B and C, where A
                                // and C sit on activated devices, gives a count of 1, because the
                                // next filter drops owner nodes and keeps activated ones.
                                List<LinkNodeModelView> offlineLinkOwners = enclosureDevice.LinkNodeModelViewCollection.Where(p => p.IsLinkOwner && (p.LinkAssignedTo.LinkNodeModelViewCollection.Count > 1)).ToList();
                                var linkedProcessors = offlineLinkOwners.SelectMany(p => p.LinkAssignedTo.LinkNodeModelViewCollection).Where(p => !p.IsLinkOwner && p.DeviceModelView.IsActivated).ToList();
                                var processorCount = linkedProcessors.Count();
                                activatedDevicesCount += processorCount;
                                
                                // For a processor enclosure the count is enough. For a shade logic
                                // interface module, each activated node found also adds one
                                // activated shade to its own device's area.
                                if (enclosureDevice.EnclosureDeviceType != EnclosureDeviceType.RegressiveShadeLogicInterfaceModule)
                                {
                                    continue;
                                }

                                foreach (var linkedProcessor in linkedProcessors)
                                {
                                    linkedProcessor.DeviceModelView.AreaModelView.UpdateTheNumberOfActivatedShades(1);
                                }                                

                                continue;
                            }

                            // An ordinary device counts once when its activatable parent is
                            // activated. A null parent means the node is neither counted nor
                            // checked for shades.
                            if ((connectedNode.ActivatableParentModelView != null) && connectedNode.ActivatableParentModelView.IsActivated)
                            { 
                                activatedDevicesCount++;

                                if ((connectedNode.DeviceModelView != null))
                                {
                                    // The as-cast yields null for devices that are not
                                    // DeviceModelViewBase, and those skip the shade update.
                                    var deviceModelView = connectedNode.DeviceModelView as DeviceModelViewBase;
                                    if ((deviceModelView != null) && deviceModelView.IsShade)
                                    {
                                        deviceModelView.AreaModelView.UpdateTheNumberOfActivatedShades(1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            UpdateActivatedDevicesCount(activatedDevicesCount);
        }

        /// <summary>
        /// Returns true for the eight Ethernet, enclosure, contact-closure, open-protocol,
        /// shade-logic and PoE link types that both counting passes skip; any other LinkType value
        /// returns false and is counted.
        /// </summary>
        public static bool IgnoreLinkType(LinkType linkType)
        {
            var isIgnorableLink = false;
            switch (linkType)
            {
                case LinkType.EnclosureEthernet:
                case LinkType.HomeworksProcessorEthernet:
                case LinkType.EnclosureProcessor:
                case LinkType.EnclosureContactClosureInput:
                case LinkType.ContactClosureControlStationEthernet:
                case LinkType.BelridorOpenProtocolEthernet:
                case LinkType.EnclosureShadeLogicEthernet:
                case LinkType.EnclosurePoEPhysicalLink:
                    isIgnorableLink = true;
                    break;
            }

            return isIgnorableLink;
        }

        /// <summary>
        /// Counts the devices on each assigned, non-ignored link and how many of them need
        /// activation, then publishes both totals. Unlike the activated pass, it filters out links
        /// without LinkAssignedTo first and reads ownership from LinkNodeInfo.
        /// </summary>
        private void InitializeAssignedDevicesCount()
        {
    
            int devicesCount = 0;
            int needsActivationDevicesCount = 0;

            foreach (var linkNodeNode in LinkNodeModelViewCollection.Where(node => node.LinkAssignedTo != null))
            {
                if (!IgnoreLinkType(linkNodeNode.LinkType))
                {                    
                    foreach (var connectedNode in linkNodeNode.LinkAssignedTo.LinkNodeModelViewCollection)
                    {
                        if (!connectedNode.LinkNodeInfo.IsLinkOwner)
                        {
                            var enclosureDevice = (connectedNode.DeviceModelView as EnclosureDeviceModelView);
                            EnclosureType enclosureType = EnclosureType.None;
                            if (enclosureDevice != null)
                            {
                                // Here the enclosure type comes from the parent's ModelInfo. The
                                // cast to EnclosureModelView throws InvalidCastException for
                                // another parent type, and nodes that are not enclosure devices
                                // keep EnclosureType.None.
                                enclosureType = ((EnclosureModelView)enclosureDevice.ParentModelView).ModelInfo.EnclosureInfo.EnclosureType;
                            }

                            if ((enclosureType == EnclosureType.HomeworksProcessor) || (enclosureType == EnclosureType.RegressiveShadeLogicInterfaceModule))
                            {
                                // Counts the non-owner nodes on every owned link that has more
                                // than one node, whether activated or not, and adds each one to
                                // the needs-activation total as well. Example: one owned link of
                                // three nodes (one owner, two others) adds 2 to both totals.
                                int processorCount = enclosureDevice.LinkNodeModelViewCollection.Where(p => p.LinkNodeInfo.IsLinkOwner && (p.LinkAssignedTo.LinkNodeModelViewCollection.Count > 1)).SelectMany(p => p.LinkAssignedTo.LinkNodeModelViewCollection.Where(processor => processor.LinkNodeInfo.IsLinkOwner == false)).ToList().Count;
                                devicesCount += processorCount;
                                needsActivationDevicesCount += processorCount;
                                continue;
                            }

                            devicesCount++;

                            // A node without an activatable parent is counted but does not raise
                            // the needs-activation total. Only activation-capable
                            // devices raise the needs-activation total.
                            if ((connectedNode.ActivatableParentModelView != null) && connectedNode.ActivatableParentModelView.IsActivationSupported)
                            {
                                needsActivationDevicesCount++;
                            }
                        }
                    }
                }
            }

            UpdateAssignedDevicesCount(devicesCount);
            UpdateAssignedDevicesNeedsActivationCount(needsActivationDevicesCount);
        }              

        /// <summary>
        /// Determines whether [is processor in safe mode].
        /// </summary>
        /// <returns></returns>
        public bool IsProcessorInSafeMode()
        {
            return ProcessorRuntimeDomainObject.IsProcessorInSafeMode;
        }

        /// <summary>
        /// Assigns to processor system.
        /// </summary>
        /// <param name="processorSystemModelView">The processor system model view.</param>
        public void AssignToProcessorSystem(ProcessorSystemModelView processorSystemModelView)
        {
            // Picks this processor's address before handing it to the system. The first processor
            // in an empty system gets 1.
            if (processorSystemModelView.ProcessorModelViewCollection.Count > 0)
            {
                // currentSerialNo moves forward only when a processor already holds it, and each
                // step skips numbers held by earlier processors. Example: for addresses 1, 3, 2,
                // the first gives 2, 3 leaves it at 2, and 2 moves it to 3, which is in the list,
                // so it ends at 4.
                UInt32 currentSerialNo = 1;
                List<UInt32> serialNoList = new List<UInt32>();

                for (int count = 0; count < processorSystemModelView.ProcessorModelViewCollection.Count; count++)
                {
                    if (processorSystemModelView.ProcessorModelViewCollection[count].AddressOfProcessorInSystemOneBased == currentSerialNo)
                    {
                        do
                        {
                            currentSerialNo++;
                        } while (serialNoList.Contains(currentSerialNo));
                    }

                    // Each address is recorded after the comparison, so the do-while only sees the
                    // addresses of processors earlier in the collection.
                    serialNoList.Add(processorSystemModelView.ProcessorModelViewCollection[count].AddressOfProcessorInSystemOneBased);
                }

                this.AddressOfProcessorInSystemOneBased = currentSerialNo;
            }
            else
            {
                this.AddressOfProcessorInSystemOneBased = 1;  //Primary Processor
            }

            // The address is set before AssignProcessor, so the system receives the processor
            // already numbered.
            processorSystemModelView.AssignProcessor(this);
        }     

        /// <summary>
        /// Assigns the ethernet device.
        /// </summary>
        /// <param name="deviceModelView">The device model view.</param>
        public void AssignEthernetDevice(DeviceModelViewBase deviceModelView)
        {
            // Only third-party and phantom keypad devices are forwarded to the domain object; any
            // other device type is ignored without error.
            if (deviceModelView is ThirdPartyDeviceModelView thirdPartyModelView)
            {
                Processor.AssignEthernetDevice(thirdPartyModelView.ThirdPartyDevice);
            }
            else if (deviceModelView is PhantomKeypadDeviceModelView phantomKeypadModelView)
            {
                Processor.AssignEthernetDevice(phantomKeypadModelView.PhantomKeypadDevice);
            }
        }

        /// <summary>
        /// Unassigns the ethernet device.
        /// </summary>
        /// <param name="deviceModelView"></param>
        public void UnassignEthernetDevice(DeviceModelViewBase deviceModelView)
        {
            // Handles the same two device types as AssignEthernetDevice, in reverse; other types
            // are ignored.
            if (deviceModelView is ThirdPartyDeviceModelView thirdPartyModelView)
            {
                Processor.UnassignEthernetDevice(thirdPartyModelView.ThirdPartyDevice);
            }
            else if (deviceModelView is PhantomKeypadDeviceModelView phantomKeypadModelView)
            {
                Processor.UnassignEthernetDevice(phantomKeypadModelView.PhantomKeypadDevice);
            }
        }

        /// <summary>
        /// Gets the ethernet node.
        /// </summary>
        /// <value>
        /// The ethernet node.
        /// </value>      
        public EthernetModelView EthernetNode
        {
            get
            {
                // Returns the first EthernetModelView in the combined collection, or null when
                // there is none.
                return EthernetAndLinkNodeModelViewCollection.FirstOrDefault(node => node is EthernetModelView) as EthernetModelView;
            }
        }

        /// <summary>
        /// Unassigns the extra ethernet devices.
        /// </summary>
        /// <param name="maxNumberOfEthernetDevicesCanBeAssigned">The max number of ethernet devices can be assigned.</param>
        public void UnassignExtraEthernetDevices(uint maxNumberOfEthernetDevicesCanBeAssigned)
        {
            // An int minus a uint is computed as a long, so when fewer devices are assigned than
            // the maximum the result is negative and the loop does not run. Example: 5 assigned
            // with a maximum of 3 gives 2 passes.
            var extraEthernetDevicesCount = AssignedThirdPartyDevices.Count - maxNumberOfEthernetDevicesCanBeAssigned;

            for (long i = extraEthernetDevicesCount; i > 0; i--)//Unassign all the previous extra Ethernet devices
            {
                // Each pass unassigns whichever device is first at that moment instead of
                // indexing. The extra devices are only all removed if unassigning takes the device
                // out of AssignedThirdPartyDevices.
                EthernetModelView.UnassignEthernetDevice(AssignedThirdPartyDevices.First());
            }
        }

        /// <summary>
        /// Gets the adjacent processor.
        /// </summary>
        /// <value>
        /// The adjacent processor.
        /// </value>
        public ProcessorModelView AdjacentProcessor
        {
            get
            {
                // Maps the adjacent domain processor to its cached model view. The result is null
                // when the domain object reports no adjacent processor.
                var adjacentProcessor = Processor.GetAdjacentProcessor();

                ProcessorModelView adjacentProcessorModelView = null;
                if (adjacentProcessor != null)
                {
                    adjacentProcessorModelView = ModelViewCache.GetModelView<ProcessorModelView>(adjacentProcessor);
                }

                return adjacentProcessorModelView;
            }
        }

        /// <summary>
        /// Gets or sets the processor certificate.
        /// </summary>
        /// <value>
        /// The processor certificate.
        /// </value>
        public X509Certificate2 ProcessorCertificate
        {
            get
            {
                return Processor.ProcessorCertificate;
            }
            set
            {
                Processor.ProcessorCertificate = value;
            }
        }

        /// <summary>
        /// Determines whether [is claiming in progress with mac address] [the specified mac address].
        /// </summary>
        /// <returns></returns>
        public bool IsClaimingInProgressWithMacAddress(string macAddress)
        {
            // True only while a claim task is running for that MAC, because the field is set
            // inside the task and cleared in its finally block. The comparison is ordinal and
            // case-sensitive.
            var processorForClaiming = discoveredProcessorForClaiming;
            return processorForClaiming != null && processorForClaiming.MacAddress.Equals(macAddress);
        }       

        /// <summary>
        /// Sets the discovered processor for claiming.
        /// </summary>
        /// <param name="newDiscoveredProcessor">The new discovered processor.</param>
        public void SetDiscoveredProcessorForClaiming(DiscoveredProcessorModelView newDiscoveredProcessor)
        {
            // Replaces the discovered processor only when a claim has already set one; with no
            // claim in progress the call does nothing.
            if (discoveredProcessorForClaiming != null)
            {
                discoveredProcessorForClaiming = newDiscoveredProcessor;
            }
        }

        /// <summary>
        /// Determines whether [is root certificate installed].
        /// </summary>
        /// <returns></returns>
        public static bool IsRootCertificateInstalled()
        {
            // Inverts LapConnectionHelper.IsRootCertificateMising, so callers get true when the
            // root certificate is present.
            bool rootCertificateStatus = true;

            if (LapConnectionHelper.IsRootCertificateMising())
            {
                rootCertificateStatus = false;
            }

            return rootCertificateStatus;
        }

        /// <summary>
        /// Claims the processor.
        /// </summary>
        /// <param name="discoveredProcessorModelView">The discovered processor model view.</param>
        /// <param name="cancellationTokenSource">The cancellation token source.</param>
        public Task<ProcessorStatus> ClaimProcessor(DiscoveredProcessorModelView discoveredProcessorModelView, CancellationTokenSource cancellationTokenSource)
        {
            // Returned unchanged when no discovered processor is given, so a null argument yields
            // an already-completed Failed task with no status update.
            Task<ProcessorStatus> claimingTask = Task.FromResult(ProcessorStatus.Failed);

            if (discoveredProcessorModelView != null)
            {
                // Set to true before connecting and not reset anywhere in this method, even when
                // the claim fails.
                IsUsingV2Certificate = true;

                UpdateProcessorStatus(ProcessorStatus.Updating, discoveredProcessorModelView);      
                // Installs a plain SynchronizationContext on the calling thread, and it stays
                // there after this method returns. The base context posts work to the thread pool,
                // so the continuations scheduled below run on pool threads, not on the dispatcher.
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                // If cancellation was already requested, this throws synchronously to the caller
                // after the status has been set to Updating.
                cancellationTokenSource.Token.ThrowIfCancellationRequested();

                var scheduler = TaskScheduler.FromCurrentSynchronizationContext();

                // Runs the claim off the calling thread. Every exception is caught inside and
                // turned into Failed, so the body returns a status instead of letting an exception
                // escape.
                claimingTask = Task.Run(() =>
                {
                    discoveredProcessorModelView.StopIdentifyDevice();

                    // Cancelling is disabled for the whole claim; the continuations set it back to
                    // true.
                    CanUpdateBeCancelled = false;

                    var claimStatus = ProcessorStatus.Failed;
                    try
                    {
                        // Shared with OnClaimingSucceeded and ClaimProcessorOnMulticast, which
                        // read the IP and MAC from it. The finally block clears it on every exit
                        // path.
                        discoveredProcessorForClaiming = discoveredProcessorModelView;
                        // The LAP connection is disposed when the task body ends, including after
                        // the multicast path, which opens a second connection of its own.
                        using var lapClient = LapConnectionHelper.CreateLAPConnection(discoveredProcessorModelView.IPAddress, VerifyLAPConnection, cancellationTokenSource.Token);

                        if ((lapClient != null) && !cancellationTokenSource.IsCancellationRequested)
                        {
                            // A unit that only offers services over multicast first receives
                            // network settings that way; any other connection state goes straight
                            // to the LAP claim.
                            if (lapClient.SSLConnectionStatus == SSLConnectionStatusTypes.ServicesOverMulticast)
                            {
                                claimStatus = ClaimProcessorOnMulticast(cancellationTokenSource.Token);
                            }
                            else
                            {
                                claimStatus = ClaimProcessorOnLap(lapClient, cancellationTokenSource.Token);
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        claimStatus = ProcessorStatus.Failed;
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "An Exception occurred while claiming processor ({IPAddress})", discoveredProcessorModelView.IPAddress);
                        claimStatus = ProcessorStatus.Failed;
                    }
                    finally
                    {
                        discoveredProcessorForClaiming = null;
                    }   
                    
                    return claimStatus;
                }, cancellationTokenSource.GetCancellationToken());

                // Runs only when the body completed. It publishes the final status and, on Failed,
                // discards the communication certificates and logs the failure.
                claimingTask.ContinueWith((status) =>
                {
                    CanUpdateBeCancelled = true;
                    UpdateProcessorStatus(status.Result, discoveredProcessorModelView);
                    if(status.Result == ProcessorStatus.Failed)
                    {
                        DiscardCommunicationCertificates();
                        Log.LogError("An error occurred while claiming processor ({IPAddress})", discoveredProcessorModelView.IPAddress);
                    }
                }, cancellationTokenSource.GetCancellationToken(), TaskContinuationOptions.OnlyOnRanToCompletion, scheduler);

                // Runs only if the task faults, and reports Failed without passing the discovered
                // processor. If the task ends Canceled, neither continuation runs.
                claimingTask.ContinueWith((status) =>
                {
                    CanUpdateBeCancelled = true;
                    Log.LogError(status.Exception);
                    UpdateProcessorStatus(ProcessorStatus.Failed);
                }, cancellationTokenSource.GetCancellationToken(), TaskContinuationOptions.OnlyOnFaulted, scheduler);
            }

            return claimingTask;
        }

        /// <summary>
        /// Claims over an already-open LAP client and, on success, pushes network settings over
        /// LEAP. The returned status is the result of that push, not of the claim alone.
        /// </summary>
        private ProcessorStatus ClaimProcessorOnLap(ProcessorLapClient lapClient, CancellationToken cancellationToken)
        {
            ProcessorStatus status = ProcessorStatus.Failed;

            if ((lapClient != null) && !cancellationToken.IsCancellationRequested)
            {
                if (lapClient.IsConnected)
                {
                    // The subsystem certificate is regenerated on every claim attempt, before
                    // SubSystemCertificate and the private key are read for the request.
                    AssignedProcessorSystemModelView.ProcessorSystem.GenerateSubSystemCertificateV2();

                    var loobCertificateClaimingResult = lapClient.ClaimProcessor(SubSystemCertificate, Processor.SubSystemPrivateKey, cancellationToken);

                    // Item1 is the success flag and Item2 the key stored as LoobKey. When the flag
                    // is false the status stays Failed and nothing on the model changes.
                    if (loobCertificateClaimingResult.Item1)
                    {
                        this.LoobKey = loobCertificateClaimingResult.Item2;

                        OnClaimingSucceeded();

                        Log.LogInformation("The Processor ({ProcessorName}) successfully claimed", FullPathWithoutRootArea);
                        // Settings go to the address the LAP client actually reached, not to this
                        // model's configured IPAddress.
                        status = UpdateNetworkSettings(lapClient.RemoteIpAddress, cancellationToken);
                    }
                }
                else if (lapClient.SSLConnectionStatus == SSLConnectionStatusTypes.NoUsableCertificateFound)
                {
                    // When no usable certificate was found, the root certificate is checked before
                    // the registry; if neither is missing, the status stays Failed.
                    if (LapConnectionHelper.IsRootCertificateMising())
                    {
                        status = ProcessorStatus.RootCertificateMissing;
                    }
                    else if (IsAlgorithmFunctionMissingInRegistry())
                    {
                        status = ProcessorStatus.RegistryKeyMissing;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Blocks the claim task until the dispatcher has applied these changes at Send priority.
        /// It must run while discoveredProcessorForClaiming is still set, which holds inside the
        /// claim task.
        /// </summary>
        private void OnClaimingSucceeded()
        {
            Dispatcher.Invoke(() =>
            {
                // With DHCP, the model takes the address the unit was discovered at; with a static
                // address, the model keeps its own IPAddress.
                if (DHCPEnabled)
                {
                    IPAddress = discoveredProcessorForClaiming.IPAddress;
                }

                ActivateDevice();
                discoveredProcessorForClaiming.ActivatedProcessorModelView = this;
                UpdateHardwareProperties(discoveredProcessorForClaiming);
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Pushes this model's IPv4 settings to the discovered MAC, then opens a new LAP connection
        /// at this model's IPAddress and claims over it. A failed push gives MulticastFailure
        /// without trying LAP.
        /// </summary>
        private ProcessorStatus ClaimProcessorOnMulticast(CancellationToken cancellationToken)
        {
            ProcessorStatus status;
            if (PushNetworkSettingsOnMulticast(discoveredProcessorForClaiming.MacAddress, cancellationToken) == true)
            {
                using var lapClient = LapConnectionHelper.CreateLAPConnection(IPAddress, VerifyLAPConnection, cancellationToken);
                status = ClaimProcessorOnLap(lapClient, cancellationToken);
            }
            else
            {
                status = ProcessorStatus.MulticastFailure;
            }
            return status;
        }

        /// <summary>
        /// Pushes the IPv4 part over multicast, then opens LEAP at the model's IPAddress for the
        /// IPL and proxy parts, passing null for the interface settings there. networkSettings must
        /// not be null, because its Ipv4Properties is read first.
        /// </summary>
        private ProcessorStatus UpdateNetworkSettingsOnMulticast(IplProperties iplProperties, NetworkInterfaceSettings networkSettings, NetworkProxySettings networkProxySettings, CancellationToken cancellationToken)
        {
            ProcessorStatus returnValue;

            if (PushNetworkSettingsOnMulticast(MacAddress, networkSettings.Ipv4Properties, cancellationToken) && !cancellationToken.IsCancellationRequested)
            {
                ProcessorLeapClient leapClient = null;

                try
                {
                    leapClient = CreateLeapConnection(IPAddress, cancellationToken);

                    if (iplProperties != null || networkProxySettings != null)
                    {
                        // Passed by ref so the callee can replace the client; the finally block
                        // disposes whichever instance the variable holds at that point.
                        returnValue = UpdateNetworkSettingsOnLeap(ref leapClient, iplProperties, null, networkProxySettings, cancellationToken);
                    }
                    else
                    {
                        // With nothing left to push, the result only says whether LEAP could
                        // connect.
                        returnValue = leapClient.IsConnected ? ProcessorStatus.UpToDate : ProcessorStatus.Failed;
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation propagates to the caller instead of becoming a status.
                    throw;
                }
                finally
                {
                    leapClient?.Dispose();
                }
            }
            else
            {
                returnValue = ProcessorStatus.MulticastFailure;
            }

            return returnValue;
        }

        private bool PushNetworkSettingsOnMulticast(string macAddress, CancellationToken cancellationToken)
        {
            return PushNetworkSettingsOnMulticast(macAddress, ipv4Properties: null, cancellationToken);
        }

        /// <summary>
        /// Returns true only when the push reported success. Other exceptions are logged and give
        /// false, while cancellation is rethrown.
        /// </summary>
        private bool PushNetworkSettingsOnMulticast(string macAddress, Ipv4Properties ipv4Properties, CancellationToken cancellationToken)
        {
            bool pushSucceeded = false;

            try
            {
                Log.LogInformation("Pushing network settings on multi-cast for processor: {MacAddress}", macAddress);

                if (!cancellationToken.IsCancellationRequested)
                {
                    // Sends from the configured local address for processor communications and
                    // signs with SignatureAlgorithm. The client is disposed after both the push
                    // and the wait.
                    using (var multicastLeapClient = new MulticastLeapClient(GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications, SignatureAlgorithm))
                    {
                        // Regenerated before the request is signed with
                        // Processor.SubSystemPrivateKey.
                        AssignedProcessorSystemModelView.ProcessorSystem.GenerateSubSystemCertificateV2();

                        if (multicastLeapClient.PushNetworkSettings(GetNetworkSettingsHttpLeapRequest(macAddress, ipv4Properties), Processor.SubSystemPrivateKey, cancellationToken))
                        {
                            // Cancellation after a successful push still throws, so the caller
                            // sees cancellation rather than success.
                            cancellationToken.ThrowIfCancellationRequested();
                            pushSucceeded = true;
                            // Blocks this thread for the network-restart wait before the caller
                            // attempts any new connection.
                            WaitForNetworkRestart(60000);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error while pushing network settings on multi-cast for processor: {MacAddress}", macAddress);
            }

            return pushSucceeded;
        }

        public NetworkSettingsHttpLeapRequest GetNetworkSettingsHttpLeapRequest(string macAddress)
        {
            return GetNetworkSettingsHttpLeapRequest(macAddress, ipv4Properties: null);
        }

        /// <summary>
        /// The MAC is lowercased, so a null MAC throws NullReferenceException. With no IPv4 given,
        /// GetIPProperties supplies the model's own settings. Timestamp is an ISO 8601 UTC string
        /// only for an activated processor and null otherwise.
        /// </summary>
        public NetworkSettingsHttpLeapRequest GetNetworkSettingsHttpLeapRequest(string macAddress, Ipv4Properties ipv4Properties)
        {
            var networkSettingsHttpLeapRequest = new NetworkSettingsHttpLeapRequest()
            {
                TargetMACAddress = macAddress.ToLower(),
                Ipv4Properties = ipv4Properties == null ? GetIPProperties() : ipv4Properties,
                IPv6Properties = GetIPv6Properties(),
                Timestamp = IsActivated ? DateTime.UtcNow.GetISO8601FormatString() : null
            };

            return networkSettingsHttpLeapRequest;
        }

        /// <summary>
        /// Opens LEAP to the given address and pushes all settings. It then disposes whichever
        /// client the ref call leaves behind, even if that call throws.
        /// </summary>
        private ProcessorStatus UpdateNetworkSettings(IPAddress iPAddress, CancellationToken cancellationToken)
        {
                ProcessorLeapClient leapClient = null;
                try
                {
                    leapClient = CreateLeapConnection(iPAddress, cancellationToken);
                    return UpdateNetworkSettings(ref leapClient, cancellationToken);
                }
                finally
                {
                    leapClient?.Dispose();
                }
        }

        /// <summary>
        /// Any exception from connecting or checking sets NetworkSettingsStatus to Unknown.
        /// </summary>
        public void UpdateNetworkSettingsMatchStatus()
        {
            ProcessorLeapClient leapClient = null;
            try
            {
                leapClient = CreateLeapConnection();
                UpdateNetworkSettingsMatchStatus(ref leapClient);
            }
            catch(Exception ex)
            {
                Log.LogError(ex);
                NetworkSettingsStatus = NetworkSettingsStatus.Unknown;
            }
            finally
            {
                leapClient?.Dispose();
            }
        }

        /// <summary>
        /// Checks IPL, IPv4, HTTPS proxy and NTP in that order, stops at the first result that is
        /// not true, and copies that entry into NetworkSettingsStatus; entries after it stay
        /// Unknown. Example: IPL true and IPv4 false converts those two, leaves proxy and NTP
        /// Unknown, and takes the status from the IPv4 entry.
        /// </summary>
        public Dictionary<string, NetworkSettingsStatus> UpdateNetworkSettingsMatchStatus(ref ProcessorLeapClient leapClient)
        {
            Dictionary<string, NetworkSettingsStatus> networkSettingsStatusDictionary = new()
            {
                {"IplProperties", NetworkSettingsStatus.Unknown},
                {"Ipv4Properties", NetworkSettingsStatus.Unknown},
                {"HttpsProxyProperties", NetworkSettingsStatus.Unknown},
                {"NtpServerProperties", NetworkSettingsStatus.Unknown}
            };

            try
            {

                // A client that is not connected leaves every entry Unknown.
                if (!leapClient.IsConnected)
                {
                    NetworkSettingsStatus = NetworkSettingsStatus.Unknown;
                    return networkSettingsStatusDictionary;
                }

                bool? iplPropertiesUpdated = leapClient.MatchIplProperties(GetIplProperties());
                networkSettingsStatusDictionary["IplProperties"] = iplPropertiesUpdated.ToNetworkSettingsStatus();
                // A null result (could not read) and a false result (mismatch) both end the check
                // here.
                if(iplPropertiesUpdated != true)
                {
                    NetworkSettingsStatus = networkSettingsStatusDictionary["IplProperties"];
                    return networkSettingsStatusDictionary;
                }

                bool? ipv4PropertiesUpdated = IsNetworkSettingsUpdated(leapClient);
                networkSettingsStatusDictionary["Ipv4Properties"] = ipv4PropertiesUpdated.ToNetworkSettingsStatus();
                if(ipv4PropertiesUpdated != true)
                {
                    NetworkSettingsStatus = networkSettingsStatusDictionary["Ipv4Properties"];
                    return networkSettingsStatusDictionary;
                }

                bool? httpsProxyPropertiesUpdated = DoesHttpsProxySettingsMatch(leapClient);
                networkSettingsStatusDictionary["HttpsProxyProperties"] = httpsProxyPropertiesUpdated.ToNetworkSettingsStatus();
                if (httpsProxyPropertiesUpdated != true)
                {
                    NetworkSettingsStatus = networkSettingsStatusDictionary["HttpsProxyProperties"];
                    return networkSettingsStatusDictionary;
                }

                // NTP is checked last, so its result decides the overall status only when all
                // earlier checks passed.
                bool ntpServerSettingsMatch = DoesNtpServerSettingsMatch(leapClient);
                networkSettingsStatusDictionary["NtpServerProperties"] = ntpServerSettingsMatch.ToNetworkSettingsStatus();
                NetworkSettingsStatus = networkSettingsStatusDictionary["NtpServerProperties"];
                return networkSettingsStatusDictionary;
            }
            catch(Exception ex)
            {
                // An error in any step keeps the entries already set, marks the overall status
                // Unknown and still returns the dictionary.
                Log.LogError(ex);
                NetworkSettingsStatus = NetworkSettingsStatus.Unknown;
                return networkSettingsStatusDictionary;
            }
        }

        /// <summary>
        /// Returns null when the unit gives no proxy settings; otherwise returns the result of
        /// Equals on the read and expected values.
        /// </summary>
        private bool? DoesHttpsProxySettingsMatch(ProcessorLeapClient leapClient)
        {
            var currentHttpsProxySettings = leapClient.ReadNetworkProxySettings();
            if (currentHttpsProxySettings == null)
            {
                return null;
            }
            var expectedHttpsProxySettings = GetHttpsProxyProperties();
            return currentHttpsProxySettings.Equals(expectedHttpsProxySettings);
        }

        /// <summary>
        /// Counts as matching, without reading the unit, when the feature flag is off or the system
        /// uses automatic configuration. A setting that cannot be read counts as a mismatch.
        /// </summary>
        private bool DoesNtpServerSettingsMatch(ProcessorLeapClient leapClient)
        {

            if (!FeatureFlagType.NTPServerSettingsConfiguration.IsFeatureFlagEnabled())
            {
                return true;
            }

            var expectedNtpServerSettings = AssignedProcessorSystemModelView.ProcessorSystem.NtpServerProperties; 

            if (expectedNtpServerSettings.ConfigurationType == NtpServerConfigurationType.Automatic)
            {
                return true;
            }

            var currentNtpServerSettings = leapClient.ReadNTPServerProperties();

            if (currentNtpServerSettings == null)
            {

                return false;
            }

            // Builds a comparable domain object from the unit's reply, parsing the configuration
            // type case-insensitively. An unrecognised name throws ArgumentException, which the
            // caller's catch turns into Unknown. Only the first static server's host is compared,
            // or an empty string when there are none.
            var devicereadNtpServerSetting = new Gulliver.DomainObjects.NtpServerProperties
            {
                ConfigurationType = Enum.Parse<NtpServerConfigurationType>(currentNtpServerSettings.ConfigurationType, ignoreCase: true),
                Hostname = currentNtpServerSettings.StaticNTPServers.Length > 0 ? currentNtpServerSettings.StaticNTPServers.First().Host : string.Empty
            };

            var response = devicereadNtpServerSetting.Equals(expectedNtpServerSettings);

            return response;
        }

        /// <summary>
        /// Pushes IPL, IPv4 and proxy settings, all taken from the current model; the callee may
        /// replace leapClient through ref.
        /// </summary>
        public ProcessorStatus UpdateNetworkSettings(ref ProcessorLeapClient leapClient, CancellationToken cancellationToken)
        {
            return UpdateNetworkSettingsOnLeap(ref leapClient, GetIplProperties(), new NetworkInterfaceSettings() {Ipv4Properties = GetIPProperties()}, GetNetworkProxySettings(), cancellationToken);
        }
    }
}
