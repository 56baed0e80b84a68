/*
 * Copies connection data from the LD+ source project onto the matching Quantum target objects,
 * using the as-built cache to turn each source ID into a target ID. Resolve walks enclosure
 * devices, every control station device type and then wireless processors. For each one,
 * GetConnectionDataForTargetDevice builds a DeviceInfoAndConnectionsResult, and
 * PreserveConnections hands it to the ReplaceDeviceContext singleton. PreserveLinkConnections then
 * recreates each ownerless source link whose devices all map to unlinked targets, copying its
 * TLink tree through the mutually recursive CopyTLink and CopyTLinkNode. Static TLink and Link
 * settings are changed while one link is copied and restored in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.AsBuilt;

namespace Belridor.Gulliver.DomainObjects
{
    // Resolver class mehthod Resolve( uint ) definition to proTession connections in Quantum for LdPlus 2D FP project
    public class ConnectionResolver : IResolver
    {
        /// <summary>
        /// Both providers are kept as their narrower interfaces, and the cache is chosen once per
        /// resolver by the source provider's Guid.
        /// </summary>
        private readonly IQuantumDomainObjectProvider targetProvider;
        private readonly ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;
        private readonly AsBuiltCache cache;
        public ConnectionResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            // The casts throw InvalidCastException when a provider does not implement the expected
            // interface, so the resolver can only be built from an LD+ and a Quantum provider.
            this.ldPlusDomainObjectProvider = (ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;
            this.cache = Singleton<AsBuiltCacheManager>.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }
        // Pass the parent ID and resolve all the connectable
        public void Resolve(uint sourceParentID)
        {
            // Each ID set is fetched from the cache, so only objects that the cache holds a
            // source-to-target mapping for are visited.
            ICollection<uint> sourceEnclosureIds = this.cache.GetAllSourceIds(ObjectType.EnclosureDevice);

            ICollection<uint> sourceWPIds = this.cache.GetAllSourceIds(ObjectType.WirelessProcessor);

            foreach (uint id in sourceEnclosureIds)
            {
                // A null DTO means the source could not supply the device with its connections,
                // and that ID is skipped.
                EnclosureDeviceDTO sourceInDTO = ldPlusDomainObjectProvider.GetEnclosureDeviceWithConnections(id);

                //Resolve the target Device with replica connection
                if (sourceInDTO != null)
                {
                    // The target is found by asking the cache for the target ID of the same object
                    // type, so source and target share an ObjectType.
                    ProjectDomainObjectBase targetOut = (ProjectDomainObjectBase)targetProvider.FetchDomainObject(ObjectType.EnclosureDevice, cache.GetTargetID(ObjectType.EnclosureDevice, sourceInDTO.Id));
                    this.PreserveConnections(sourceInDTO.ConnectionOwnerInfo, targetOut, sourceInDTO.IsStandAlone);
                }
            }
            // Control station devices are stored per concrete type, so each available type is
            // looked up separately, and its own type is used both for the cache lookup and for the
            // fetch.
            foreach (ObjectType objectType in ControlStationDevice.AvailableControlStationDeviceTypes)
            {
                ICollection<uint> sourceCsdids = this.cache.GetAllSourceIds(objectType);

                foreach (uint id in sourceCsdids)
                {
                    ControlStationDeviceDTO sourceInDTO = ldPlusDomainObjectProvider.GetControlStationDeviceWithConnections(id);

                    //Resolve the target Device with replica connection
                    if (sourceInDTO != null)
                    {
                        ProjectDomainObjectBase targetOut = (ProjectDomainObjectBase)targetProvider.FetchDomainObject(objectType, cache.GetTargetID(objectType, sourceInDTO.Id));
                        this.PreserveConnections(sourceInDTO.ConnectionOwnerInfo, targetOut, sourceInDTO.IsStandAlone);
                    }
                }
            }
            // Wireless processors come back as EnclosureDTO but are fetched on the target side as
            // ObjectType.WirelessProcessor.
            foreach (uint id in sourceWPIds)
            {
                EnclosureDTO sourceInDTO = ldPlusDomainObjectProvider.GetWirelessProcessorWithConnections(id);
                //Resolve the target Device with replica connection
                if (sourceInDTO != null)
                {
                    ProjectDomainObjectBase targetOut = (ProjectDomainObjectBase)targetProvider.FetchDomainObject(ObjectType.WirelessProcessor, cache.GetTargetID(ObjectType.WirelessProcessor, sourceInDTO.Id));
                    this.PreserveConnections(sourceInDTO.ConnectionOwnerInfo, targetOut, sourceInDTO.IsStandAlone);
                }
            }
            
            // Link copying runs only after every device has been handled, so the links see the
            // targets as they stand after the device pass.
            PreserveLinkConnections();
        }


        #region Preserve Device Connections

        /// <summary>
        /// Preserve all connection data of device on ldplus project to device in quantum project.
        /// </summary>
        /// <param name="deviceConnectionInfo">DeviceConnectionInfo on ld+ project.</param>
        /// <param name="targetDevice">TargetDevice on quantum project.</param>
        /// <param name="isSourceDeviceStandAlone">isSourceDeviceStandAlone.</param>
        private void PreserveConnections(DeviceConnectionInfo deviceConnectionInfo, ProjectDomainObjectBase targetDevice,bool isSourceDeviceStandAlone)
        {
            // The result is built first and then given to ReplaceDeviceContext in one call, so the
            // context receives the whole set for this device at once.
            var deviceInfoAndConnectionsResult = GetConnectionDataForTargetDevice(deviceConnectionInfo, targetDevice, isSourceDeviceStandAlone);
            Singleton<ReplaceDeviceContext>.Instance.SetDeviceInfoAndConnectionAfterReplace(targetDevice, deviceInfoAndConnectionsResult, new List<Link>());
        }

        private DeviceInfoAndConnectionsResult GetConnectionDataForTargetDevice(global::AsBuilt.DTO.DeviceConnectionInfo deviceConnectionInfo,ProjectDomainObjectBase targetDevice,bool isSourceDeviceStandAlone)
        {
            var deviceInfoAndConnectionsResult = new DeviceInfoAndConnectionsResult();
            // When the target was newly created and the source device was standalone, every source
            // connectable is carried over without the per-connectable check, and the name, colour,
            // zones, button groups and engravings are kept as well.
            var deviceIsNewAndStandAlone = targetDevice.IsNew & isSourceDeviceStandAlone;
            foreach (var ldConnectableInfo in deviceConnectionInfo.Connectables)
            {
                // The cast gives null when the fetched target is not an IConnectable, and such
                // entries add nothing to the result.
                var targetConnectable = targetProvider.FetchDomainObject(ldConnectableInfo.ObjectType, cache.GetTargetID(ldConnectableInfo.ObjectType, ldConnectableInfo.Id)) as IConnectable;

                if (deviceIsNewAndStandAlone || ShouldPreserveQuantumConnectionWithConnectable(targetConnectable, ldConnectableInfo,targetDevice))
                {
                    List<IConnectable> associatedConnectables = new List<IConnectable>();

                    if (targetConnectable != null)
                    {
                        // Only the target connection types whose Name appears in the source
                        // connectable's ConnectionTypesName list are kept. For example, with
                        // source names {"A"} and target types A and B, only A stays.
                        var targetConnectionTypes = targetConnectable.ConnectionTypes.Where(qC => ldConnectableInfo.ConnectionTypesName.Select(ldC => ldC).Contains(qC.Name)).ToList();
                        // The connectable is skipped when any kept type already has a connection
                        // and does not allow more than one, so an existing single connection is
                        // never doubled.
                        if (!targetConnectionTypes.Any(cT => targetConnectable.ConnectedTo(cT).Any() && !targetConnectable.CanAllowMultipleConnections(cT)))
                        {
                            foreach (DomainObjectInfo associatedConnectableInfo in ldConnectableInfo.AssociatedConnectables)
                            {
                                // Associated connectables are translated through the cache, and
                                // those with no target object are dropped rather than added as
                                // null.
                                var associatedConnectable = targetProvider.FetchDomainObject(associatedConnectableInfo.ObjectType, cache.GetTargetID(associatedConnectableInfo.ObjectType, associatedConnectableInfo.DomainObjectID));
                                if (associatedConnectable != null)
                                {
                                    associatedConnectables.Add(associatedConnectable as IConnectable);
                                }
                            }

                            var order = ldConnectableInfo.Order;
                            // The power booster model is resolved only when the source recorded
                            // one, and otherwise null is passed on.
                            var powerBoosterModelInfo = ldConnectableInfo.PowerBoosterModelInfoId.HasValue ? ModelInfoController.GetController().GetModelInfo(ldConnectableInfo.PowerBoosterModelInfoId.Value) : null;
                            deviceInfoAndConnectionsResult.Connectables.Add(new ConnectableInfo(targetConnectable, associatedConnectables, targetConnectionTypes, order, powerBoosterModelInfo));
                        }
                    }
                }
            }
            //Update Device Info
            if(deviceIsNewAndStandAlone)
            {
                // Each remotely assigned zone keeps its source key, and the zone is translated to
                // its target. The Add throws on a duplicate key, so the keys must be unique in the
                // source.
                foreach(var remotelyAssignedZone in deviceConnectionInfo.RemotelyAssignedZones)
                {
                    var associatedZone = targetProvider.FetchDomainObject(remotelyAssignedZone.Value.ObjectType, cache.GetTargetID(remotelyAssignedZone.Value.ObjectType, remotelyAssignedZone.Value.Id));
                    if (associatedZone != null)
                    {
                        deviceInfoAndConnectionsResult.RemotelyAssignedZones.Add(remotelyAssignedZone.Key, associatedZone as Zone);
                    }
                }
                deviceInfoAndConnectionsResult.DeviceInfo = new DeviceInfoToRetain
                {
                    DeviceName = deviceConnectionInfo.DeviceName,
                    ColorInfoID = deviceConnectionInfo.DeviceColorInfoId,
                };

                foreach (var deviceButtonGroupInfo in deviceConnectionInfo.DeviceButtonGroupInfo)
                {
                    // Button group entries are rebuilt as FloorPlan.DeviceButtonGroupInfo with the
                    // index and template ID unchanged.
                    deviceInfoAndConnectionsResult.DeviceButtonGroupInfos.Add(new FloorPlan.DeviceButtonGroupInfo(deviceButtonGroupInfo.ButtonGroupIndex, deviceButtonGroupInfo.StandAloneQSTemplateButtonGroupInfoID));
                }

                foreach (var engravingInfo in deviceConnectionInfo.EngravingInfos)
                {
                    // Every engraving field is copied one for one into a FloorPlan.EngravingInfo.
                    deviceInfoAndConnectionsResult.EngravingInfos.Add(new FloorPlan.EngravingInfo(engravingInfo.ButtonNum, engravingInfo.BackLightLevel,
                                                                                                  engravingInfo.Text1, engravingInfo.Text2, engravingInfo.IconCharacter,
                                                                                                  engravingInfo.ButtonEngravingOption, engravingInfo.EngravingIconPosition, engravingInfo.EngravingType));
                }                
            }  
            
            // Area associations are carried over for a new standalone device, and also for any
            // device when AsBuiltUtility.IsQuantumVersionLessThan3_4 returns true.
            if (deviceIsNewAndStandAlone || AsBuiltUtility.IsQuantumVersionLessThan3_4())
            {
                foreach (var remoteAreaAssociation in deviceConnectionInfo.RemoteAreaAssociations)
                {
                    // The cache lookup uses the association's own ObjectType, but the fetch always
                    // asks for an Area, and a fetched object that is not an Area is skipped.
                    var associatedArea =  targetProvider.FetchDomainObject(ObjectType.Area, cache.GetTargetID(remoteAreaAssociation.ObjectType, remoteAreaAssociation.DomainObjectID)) as Area;
                    if (associatedArea != null)
                    {
                        deviceInfoAndConnectionsResult.RemoteAreaAssociations.Add(associatedArea);
                    }
                }
            }

            if(deviceConnectionInfo.EngravingSuggestionInfoId != null)
            {
                // The engraving suggestion is set on DeviceInfo, which is only created inside the
                // new-and-standalone branch above.
                deviceInfoAndConnectionsResult.DeviceInfo.EngravingSuggestionInfo = EngravingSuggestionInfo.Fetch(deviceConnectionInfo.EngravingSuggestionInfoId.Value);
            }
            
            return deviceInfoAndConnectionsResult;
        }

        /// <summary>
        /// Validates whether a quantum connection(targetConnectable) with a connectable can be established or not .
        /// </summary>
        /// <param name="targetConnectable">Target connectable whose connection status is to be validated</param>
        /// <param name="connectableDTO">Info of the source operational connectable.Will be having connection details</param>
        /// <param name="targetDevice">Quantum device</param>
        /// <returns></returns>
        private bool ShouldPreserveQuantumConnectionWithConnectable(IConnectable targetConnectable, ConnectableDTO connectableDTO, ProjectDomainObjectBase targetDevice)
        {
            //Preventing ZoneControlUI multiple switch leg connection during migration
            var targetControlStationDevice = targetDevice as ControlStationDevice;
            // The QSG rules apply only when the target is a control station device whose model
            // type reports IsQsg.
            if (targetControlStationDevice != null && targetControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsQsg())
            {
                if (connectableDTO.IsWirelessSensor)
                {
                    // For a QSG wireless sensor the connection is always kept, whatever the rest
                    // of the data says.
                    return true; //In case of QSG wireless sensor, only one connection can be made, but the source might contain ambiguous data which needs to be handled
                }
                if (connectableDTO.AssociatedZoneHasMultipleSwitchLegs)
                {
                    // Order picks the ZoneControlUI by position. For example, Order 2 selects the
                    // third one, and ElementAtOrDefault gives null when fewer exist.
                    var targetSSI = targetControlStationDevice.GetZoneControlUIs().ElementAtOrDefault(connectableDTO.Order);
                    // The connection is kept only when that ZoneControlUI exists and has no zone
                    // assigned yet.
                    if (targetSSI != null && targetSSI.AssignedZone == null)
                    {
                        //When the target associated zone deosnt have a multiple switch leg support, preserve the connection data in the source
                        return true;
                    }
                }
            }

            var sourcePowerBooster = connectableDTO.PowerBoosterModelInfoId != null ? ModelInfoController.GetController().GetModelInfo(connectableDTO.PowerBoosterModelInfoId.Value) : null;
            var targetDeviceConnectionInfo = new ConnectionInfo(targetDevice);
            // The last case keeps a connection whose source had a power booster model listed in
            // the ReverseMigrationManager mapping, but only while the target device is not yet
            // connected to this target connectable.
            if (targetConnectable != null && 
                sourcePowerBooster != null &&
                Singleton<ReverseMigrationManager>.Instance.IsModelInfoExistsInMapping(sourcePowerBooster.Id) &&
                !targetDeviceConnectionInfo.GetAllConnectedObjects().Distinct().Any(connectable => connectable == targetConnectable))
            {
                return true;
            }

            // In every other case the existing Quantum connection state is left alone, and the
            // connectable is not added.
            return false;
        }
        #endregion PReserve Device Connections

        #region Preserve Link Connections

        /// <summary>
        /// Processes the links that are not assigned to any owner,creates new links in quantum which are exact copy of ldplus links.
        /// </summary>
        private void PreserveLinkConnections()
        {
            // Each ownerless link is processed on its own, so one failing link does not stop the
            // rest.
            foreach (var ownerlessLinkDTO in this.ldPlusDomainObjectProvider.GetOwnerlessLinks())
            {
                try
                {
                    // Only PreValidationException is caught here, and any other exception leaves
                    // the loop and Resolve.
                    ProcessSingleLinkConnection(ownerlessLinkDTO);
                }
                catch (PreValidationException)
                {
                    //If assigning dimming devices to a dimming link of different interface fails with exception, ignore it
                    continue;
                }
            }
        }
        private void ProcessSingleLinkConnection(LinkDTO sourceLinkInfo)
        {
            // The projection is lazy, so GetTargetDevice runs again each time sourceDevices is
            // enumerated below.
            var sourceDevices = sourceLinkInfo.DevicesOnLink.Select(deviceInfo => new { SourceDeviceID = deviceInfo.DomainObjectID, TargetDevice = GetTargetDevice(deviceInfo.ObjectType, deviceInfo.DomainObjectID) });
            // A link is recreated only when it has devices, every one of them maps to a target
            // device, and none of those targets is already on any link.
            if (sourceDevices.Any() &&
                sourceDevices.Count(item => item.TargetDevice != null) == sourceLinkInfo.DevicesOnLink.Count &&
                sourceDevices.All(item => item.TargetDevice != null && !item.TargetDevice.GetLinksAssignedTo().Any()))
            {
                // Source links without a TLink are not recreated.
                if (sourceLinkInfo.TLink != null)
                {
                    // The static assignment mode is switched to manual device-level assignment
                    // while the link is built. The finally block restores it even when an
                    // exception, such as the PreValidationException caught by the caller, leaves
                    // this method.
                    var originalTLinkSetting = TLink.LinkAssignmentType;
                    TLink.LinkAssignmentType = DomainObjects.LinkAssignmentType.DeviceLevelManualAssignment;

                    Link newLink = null;
                    try
                    {
                        //Create a link with same type 
                        newLink = Project.Fetch().GetDomains()[0].AddNewLink(ModelInfoController.GetController().GetLinkInfo(sourceLinkInfo.LinkType));

                        if (sourceLinkInfo.LinkType == LinkType.HiddenLink)
                        {
                            // A hidden link is tied to the area of the first device's target, and
                            // it is reassigned only when its area differs.
                            var targetDeviceArea = (Area)sourceDevices.First().TargetDevice.GetAncestorObject(ObjectType.Area);

                            if (newLink.AssociatedArea != targetDeviceArea)
                            {
                                targetDeviceArea.AssignLink(newLink);
                            }
                        }

                        //Assign the devices to the newly added link
                        Link.SuppressLinkEvents = true;
                        // Reordering and link events stay off while devices are added one by one,
                        // and both are switched back on in finally.
                        newLink.SkipReordering = true;


                        // The TLink tree is copied before the devices are assigned to the new
                        // link.
                        CopyTLink(sourceLinkInfo.TLink, newLink.TLink);
                        uint sourceDeviceID = 0;
                        foreach (var device in sourceDevices)
                        {
                            sourceDeviceID = device.SourceDeviceID;
                            var targetDevice = device.TargetDevice;

                            if (targetDevice != null)
                            {
                                // A device is assigned only if it is not already on a link of the
                                // same type.
                                if (targetDevice.GetLinksAssignedTo().Count(link => link.LinkInfo.LinkType == newLink.LinkInfo.LinkType) == 0)
                                {
                                    newLink.AssignDeviceInternal(targetDevice);
                                }

                                // The power supply output is found from the source device's
                                // assignment, not from the target's current state.
                                var targetPowerSupply = GetTargetPowerSupply(targetDevice.ObjectType, sourceDeviceID);

                                // A target device is assigned to its power supply output only
                                // once, and the output's parent device joins the new link first if
                                // it has no links yet.
                                if (targetPowerSupply != null && !targetPowerSupply.GetAssignedPowerDrawnDevices().Contains(targetDevice))
                                {

                                    var powerSupplytargetDevice = targetPowerSupply.BelridorParent as DomainDeviceBase;
                                    if (powerSupplytargetDevice.GetLinksAssignedTo().Count() == 0)
                                    {
                                        newLink.AssignDeviceInternal(powerSupplytargetDevice);
                                    }
                                    // AssignItemInternal is called after the parent may have been
                                    // assigned, so the power-drawn device is attached to an output
                                    // whose parent is already on the link.
                                    targetPowerSupply.AssignItemInternal(targetDevice);
                                }
                            }
                        }
                    }
                    finally
                    {
                        TLink.LinkAssignmentType = originalTLinkSetting;
                        Link.SuppressLinkEvents = false;
                        if (newLink != null)
                        {
                            newLink.SkipReordering = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The result is null when the source device has no power supply output, when the output's
        /// parent has no target, or when no target output has the same OutputNumber.
        /// </summary>
        private PowerSupplyOutput GetTargetPowerSupply(ObjectType objectType, uint sourceDeviceID)
        {
            PowerSupplyOutput targetPowerSupply = null;
            PowerSupplyOutputDTO sourcePowerSupply = ldPlusDomainObjectProvider.GetPowerSupplyOutputAssignedTo(objectType, sourceDeviceID);
            if (sourcePowerSupply != null)
            {
                DomainDeviceBase targetParentDevice = GetTargetDevice(sourcePowerSupply.ParentInfo.ObjectType, sourcePowerSupply.ParentInfo.DomainObjectID);
                if (targetParentDevice != null)
                {
                    // Outputs are matched by OutputNumber on the translated parent. For example,
                    // source output 3 maps to the target parent's output numbered 3.
                    targetPowerSupply = targetParentDevice.ObservablePowerSupplyOutputs.FirstOrDefault(pso => pso.OutputNumber == sourcePowerSupply.OutputNumber);
                }
            }
            return targetPowerSupply;
        }

        private DomainDeviceBase GetTargetDevice(ObjectType objectType, uint sourceId)
        {
            // The result is null when the fetched object is not a DomainDeviceBase.
            var targetObject = targetProvider.FetchDomainObject(objectType, cache.GetTargetID(objectType, sourceId)) as DomainDeviceBase;
            return targetObject;
        }

        private void CopyTLink(TLinkDTO sourceTLink, TLink targetTLink)
        {
            // Each source child node is copied into the same target TLink, and the recursion
            // carries on through CopyTLinkNode until every node at every depth has been copied.
            foreach (var sourceTLinkNode in ldPlusDomainObjectProvider.GetChildTLinkNodes(sourceTLink.Id))
            {
                CopyTLinkNode(sourceTLinkNode, targetTLink);
            }
        }

        private void CopyTLinkNode(TLinkNodeDTO sourceTLinkNode, TLink targetTLink)
        {
            TLinkNode currentTargetTLinkNode = null;
            if (sourceTLinkNode.Device != null)
            {
                var currentTargetParentDevice = GetTargetDevice(sourceTLinkNode.Device.ObjectType, sourceTLinkNode.Device.DomainObjectID);
                // An existing TLink node for the device is reused, and a new one is added to this
                // TLink only when none exists.
                currentTargetTLinkNode = TLinkNode.GetTLinkNodeOfDevice(currentTargetParentDevice, null);
                if (currentTargetTLinkNode == null)
                {
                    currentTargetTLinkNode = targetTLink.AddNewTLinkNode(currentTargetParentDevice);
                }
            }
            // Child TLinks are first paired with their target TLinks and copied only after the
            // loop, so the whole level is mapped before going deeper.
            Dictionary<TLinkDTO, TLink> sourceTargetTLinkMapping = new Dictionary<TLinkDTO, TLink>();
            var sourceChildTLinks = ldPlusDomainObjectProvider.GetChildTLinks(sourceTLinkNode.Id);
            int i = 0;
            foreach (var sourceChildTLink in sourceChildTLinks)
            {
                // A power supply TLink does not look up a node and keeps the node chosen in the
                // previous step or at the top of this method.
                if (!sourceChildTLink.IsPowerSupplyTLink)
                {
                    var targetDevice = GetTargetDevice(sourceChildTLink.FirstConnectedDevice.ObjectType, sourceChildTLink.FirstConnectedDevice.DomainObjectID);
                    currentTargetTLinkNode = TLinkNode.GetTLinkNodeOfDevice(targetDevice, null);
                    // When the device's node lies inside a TLink that itself hangs under a
                    // TLinkNode, the walk goes up node to TLink to TLinkNode and uses that parent
                    // node as the branch point.
                    if (currentTargetTLinkNode != null && currentTargetTLinkNode.BelridorParent.BelridorParent is TLinkNode)
                    {
                        currentTargetTLinkNode = ((TLink)currentTargetTLinkNode.BelridorParent).BelridorParent as TLinkNode;
                    }
                    else if (sourceTLinkNode.HasGraphicalObject)
                    {
                        // A node that has a graphical object gets a new node with a graphical
                        // object, appended at the end of this TLink on the device's default floor.
                        currentTargetTLinkNode = targetTLink.AddNewTLinkNodeAndAssociatedGraphicalObjectInternal(targetTLink.ObservableChildTLinkNodes.Count, targetDevice.DefaultParentFloor);
                    }
                    else
                    {
                        // Otherwise a plain node is appended, named with the localized Branch
                        // string.
                        currentTargetTLinkNode = targetTLink.AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Branch), targetTLink.ObservableChildTLinkNodes.Count, null);
                    }
                }

                // The i-th source child TLink is paired with the i-th child TLink of the chosen
                // target node, so both sides must list children in the same order.
                sourceTargetTLinkMapping.Add(sourceChildTLink, currentTargetTLinkNode.GetChildTLinks()[i]);
                i++;
            }

            // Each pair is then copied recursively, and the recursion ends at nodes that have no
            // child TLinks.
            sourceTargetTLinkMapping.ForEach(item => CopyTLink(item.Key, item.Value));
        }
        #endregion
    }
}
