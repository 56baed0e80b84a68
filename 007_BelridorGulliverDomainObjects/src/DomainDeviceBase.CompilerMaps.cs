/*
 * Supplies the device-level behaviour shared by all project devices: registering the device with
 * the compiler's processor, display-name, device-type and component maps, tearing down its
 * schedule links, power-supply link and identifiers on delete, and pairing cloned child objects
 * with their source children so associations can be rebuilt after a copy. The power supply output
 * feeding the device is held in a lazily loaded field that the association framework reads and
 * writes through callbacks; assigning an output can move the device's communications link node
 * onto the supply's link. Options, switch leg controllers, ballast interfaces and load interfaces
 * are changed through command objects, which call back into the internal methods here.
 */
#region Using Directives

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using Belridor.Gulliver.TelsaTra;

#endregion Using Directives

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Belridor.Gulliver.DomainObjects.DomainDeviceBase
    /// Represents an entity in the Gulliver.DomainObjects domain object model
    /// that is device, which includes repeater, all switches, all keypad
    /// </summary>
    public abstract partial class DomainDeviceBase:
        AssignableObjectBase,
        IAssociationObject<DomainDeviceBase, PowerSupplyOutput>
    {
        #region CompileProcessorsToTransferTo

        /// <summary>
        /// This function will identify the list of processor to which this object 
        /// will get transfer.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Read once into a local so the null check and both map calls use the same processor.
            // A device with no controlling processor gets no processor mapping, but its display
            // name and device type are still registered below.
            Processor controlProcessor = ControllingProcessor;
            if (controlProcessor != null)
            {
                // A processor that belongs to no processor system is registered by the device Id
                // alone; otherwise the device is mapped to that processor.
                if (controlProcessor.ProcessorSystemAssignedTo == null)
                {
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
                }
                else
                {
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, controlProcessor);
                }
            }
            // Every device gets a display-name entry whether or not it has a controlling
            // processor.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceDisplayNameMap.Add(this, DisplayName);
            // Enclosure devices always record their enclosure type against the model info Id, cast
            // to a byte for the compiler's map.
            if(this is EnclosureDevice)
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ModelInfoIdToDeviceTypeMap.Add(ModelInfo.Id, (byte)ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType);
            }

            // Among control stations, only the ControlInterface type records its type in the same
            // map.
            if (this is ControlStationDevice && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ControlInterface)
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ModelInfoIdToDeviceTypeMap.Add(ModelInfo.Id, (byte)ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType);
            }
        }

        /// <summary>
        /// Adds the device's component and preset counts to the compiler's component map, keyed by
        /// the Id of the link its controlling-processor link node is assigned to. Derived classes
        /// can override this.
        /// </summary>
        internal virtual void AddToDeviceComponentMap()
        {
            // Starts false so that a device without a controlling processor is never added.
            bool addToDeviceComponentMap = false;
            if(ControllingProcessor != null)
            {
                addToDeviceComponentMap = true;
            }

            // The temperature-integration, control-processor and VCRX enclosure types are left out
            // even when they have a controlling processor.
            if (this is EnclosureDevice)
            {
                if (ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TempIntegration
                || ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ControlProcessor
                || ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.VCRX)
                {
                    addToDeviceComponentMap = false;
                }
            }
            
            if(addToDeviceComponentMap)
            {
                // Stays 0 when the model defines no device limits. For example, an enclosure with
                // 8 components and no limits info is added with 8 components and 0 presets.
                uint numberOfPresets = 0;
                // Control-station info takes priority over enclosure info. A model with neither is
                // never added, even when the flag is true.
                if (ModelInfo.ControlStationDeviceInfo != null)
                {
                    if (ModelInfo.ControlStationDeviceInfo.DeviceLimitsInfo != null)
                    {
                        numberOfPresets = ModelInfo.ControlStationDeviceInfo.DeviceLimitsInfo.NumberOfPresets;
                    }

                    // Dereferences LinkNodeOnControllingProcessor.LinkAssignedTo, so a device that
                    // reaches this point is expected to have that link node assigned to a link.
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceComponentMap.Add(this, ModelInfo.ControlStationDeviceInfo.NumberOfComponents, numberOfPresets, LinkNodeOnControllingProcessor.LinkAssignedTo.Id);
                }
                else if (ModelInfo.EnclosureDeviceInfo != null)
                {
                    if (ModelInfo.EnclosureDeviceInfo.DeviceLimitsInfo != null)
                    {
                        numberOfPresets = ModelInfo.EnclosureDeviceInfo.DeviceLimitsInfo.NumberOfPresets;
                    }

                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceComponentMap.Add(this, ModelInfo.EnclosureDeviceInfo.NumberOfComponents, numberOfPresets, LinkNodeOnControllingProcessor.LinkAssignedTo.Id);
                }
            }
        }
        #endregion

        #region DeleteUndelete

        /// <summary>
        /// Removes everything that refers to this device before the base deletion runs, then clears
        /// its power supply assignment and refreshes the owning area. The area is looked up first,
        /// before base.DeleteInternal runs, and used only at the end.
        /// </summary>
        protected override void DeleteInternal()
        {
            Area area = GetAncestorObject(ObjectType.Area) as Area;
            
            // When the feeding output belongs to a device-specific plug-in power supply, that
            // supply's own parent is deleted too. This is the object two levels up from the
            // output.
            if (PowerSupplyOutputAssignedTo != null && (PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase).IsDeviceSpecificPluginPowerSupply)
            {
                PowerSupplyOutputAssignedTo.BelridorParent.BelridorParent.Delete();
            }

            // Copies the associations into a separate list first, because deleting each
            // association can change the collection that would otherwise be enumerated.
            List<TimeclockAssignableObjectAssociation> timeclockAssignableObjectAssociationsListClone = new List<TimeclockAssignableObjectAssociation>();
            timeclockAssignableObjectAssociationsListClone.AddRange(TimeclockAssignableObjectAssociations.GetContents());
            foreach (TimeclockAssignableObjectAssociation timeclockAssignableObjectAssociation in timeclockAssignableObjectAssociationsListClone)
            {
                timeclockAssignableObjectAssociation.Delete();
            }

            // The GUID and BACnet registrations are released before base.DeleteInternal runs. The
            // BACnet release happens only when the device holds a BACnet Id.
            GuidManager.Instance.HandleDeviceDelete(this);

            if (HasBACNetId)
            {
                BACNetIdManager.GetManager().RemoveBACNetAssignableObject(Id);
            }
            base.DeleteInternal();
            
            // Reads the backing field directly, so no lazy load is triggered. Clearing through the
            // setter raises the property change and updates the shades information on the old
            // output.
            if (LazyLoadedPowerSupplyOutputAssignedTo != null)
            {
                SetPowerSupplyOutputAssignedTo(null);
            }
            
            if (area != null)
                area.RefreshRemoteDevices();
        }

        /// <summary>
        /// Copies associations only for these five child collections: sensor connections, power
        /// supply outputs, switch leg controllers, link nodes and buttons. It relies on the
        /// clone-to-source mappings being in the clipboard cache already.
        /// </summary>
        internal override void CloneAssociations()
        {
            ChildSensorConnections.CloneAssociations();
            ChildPowerSupplyOutputs.CloneAssociations();
            ChildSwitchLegControllers.CloneAssociations();
            ChildLinkNodes.CloneAssociations();
            ChildButtons.CloneAssociations();
        }

        /// <summary>
        /// This is to add mapping to cache of Child objects during cloning to handle associations
        /// in the non hierarchical object like ChildSensorConnection
        /// </summary>
        /// <param name="parent">DomainObjectBase</param>
        protected virtual void AddMappingForClonedChilds(DomainObjectBase parent)
        {   
            // The parent is the device being copied from. The cast throws InvalidCastException if
            // that object is not a DomainDeviceBase.
            DomainDeviceBase deviceToCloneFrom = (DomainDeviceBase)parent;

            // Each clone child is paired with the source child at the same index. This assumes the
            // clone and the source have the same number of children, in the same order.
            for (int buttonGroupIndex = 0; buttonGroupIndex < ChildButtonGroups.Count; buttonGroupIndex++)
            {
                ClipboardContext.Instance.Cache.Add(ChildButtonGroups[buttonGroupIndex], deviceToCloneFrom.ChildButtonGroups[buttonGroupIndex]);
            }

            for (int keypadButtonIndex = 0; keypadButtonIndex < ChildButtons.Count; keypadButtonIndex++)
            {
                ClipboardContext.Instance.Cache.Add(ChildButtons[keypadButtonIndex], deviceToCloneFrom.ChildButtons[keypadButtonIndex]);
            }
            
            // Link nodes are paired only after both lists are sorted by LinkNodeInfo.Id, so the
            // pairing does not depend on the order of the collections. For example, clone nodes
            // with Ids 3 and 1 are matched with source nodes 1 and 3 in sorted order.
            List<LinkNode> childLinkNodes = ChildLinkNodes.OrderBy(ln => ln.LinkNodeInfo.Id).ToList();
            List<LinkNode> referenceLinkNodes = deviceToCloneFrom.ChildLinkNodes.OrderBy(ln => ln.LinkNodeInfo.Id).ToList();
            for (int linkNodeIndex = 0; linkNodeIndex < childLinkNodes.Count; linkNodeIndex++)
            {
                ClipboardContext.Instance.Cache.Add(childLinkNodes[linkNodeIndex], referenceLinkNodes[linkNodeIndex]);
            }

            for (int sensorConnectionIndex = 0; sensorConnectionIndex < ChildSensorConnections.Count; sensorConnectionIndex++)
            {
                ClipboardContext.Instance.Cache.Add(ChildSensorConnections[sensorConnectionIndex], deviceToCloneFrom.ChildSensorConnections[sensorConnectionIndex]);
            }

            for (int powerSupplyOutputIndex = 0; powerSupplyOutputIndex < ChildPowerSupplyOutputs.Count; powerSupplyOutputIndex++)
            {
                ClipboardContext.Instance.Cache.Add(ChildPowerSupplyOutputs[powerSupplyOutputIndex], deviceToCloneFrom.ChildPowerSupplyOutputs[powerSupplyOutputIndex]);
            }

            for (int switchLegControllerIndex = 0; switchLegControllerIndex < ChildSwitchLegControllers.Count; switchLegControllerIndex++)
            {
                ClipboardContext.Instance.Cache.Add(ChildSwitchLegControllers[switchLegControllerIndex], deviceToCloneFrom.ChildSwitchLegControllers[switchLegControllerIndex]);
            }
            
            for (int zoneControlUIIndex = 0; zoneControlUIIndex < ChildZoneControlUIs.Count; zoneControlUIIndex++)
            {
                ClipboardContext.Instance.Cache.Add(ChildZoneControlUIs[zoneControlUIIndex], deviceToCloneFrom.ChildZoneControlUIs[zoneControlUIIndex]);
            }

            for (int ledIndex = 0; ledIndex < ChildLeds.Count; ledIndex++)
            {
                ClipboardContext.Instance.Cache.Add(ChildLeds[ledIndex], deviceToCloneFrom.ChildLeds[ledIndex]);
            }

            // Sensor associations are matched on SensorAssociationNumber rather than by position.
            // First throws InvalidOperationException if the source device has no association with
            // that number.
            for (int i = 0; i < ChildDeviceSensorAssociations.Count; i++)
            {
                DeviceSensorAssociation buttonSensorAssociation = deviceToCloneFrom.ChildDeviceSensorAssociations.First(deviceSensorAss => deviceSensorAss.DeviceSensorAssociationInfo.SensorAssociationNumber == ChildDeviceSensorAssociations[i].DeviceSensorAssociationInfo.SensorAssociationNumber);
                ClipboardContext.Instance.Cache.Add(ChildDeviceSensorAssociations[i], buttonSensorAssociation);
            }

            for (int integrationPortIndex = 0; integrationPortIndex < ChildIntegrationPorts.Count; integrationPortIndex++)
            {
                ClipboardContext.Instance.Cache.Add(ChildIntegrationPorts[integrationPortIndex], deviceToCloneFrom.ChildIntegrationPorts[integrationPortIndex]);
            }

            // Has to run after the link-node loop above, because it looks up each owned node's
            // source node in the cache to find the source link. Only ballast links and
            // canvas-connection links are mapped this way.
            foreach (LinkNode childLinkNode in ChildLinkNodes)
            {
                if (childLinkNode.LinkNodeInfo.IsLinkOwner == true)
                {
                    if (childLinkNode.LinkType.IsLinkTypeBallast() || childLinkNode.LinkType.IsCanvasConnectionSupported())
                    {
                        // Prevents a second Add for the same link when several owned nodes on this
                        // device point to it.
                        if (!ClipboardContext.Instance.Cache.ContainsKey(childLinkNode.LinkAssignedTo))
                        {
                            ClipboardContext.Instance.Cache.Add(childLinkNode.LinkAssignedTo, ((LinkNode)ClipboardContext.Instance.Cache[childLinkNode]).LinkAssignedTo);
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Gets the ModelNumber String which is the combination of the main model number
        /// and the model Type string
        /// </summary>
        /// <returns>string</returns>
        protected virtual string GetFullBelridorModelNumber()
        {
            return String.Empty;
        }
        
        #endregion DeleteUndelete

        #region SourceControlType 
        /// <summary>
        /// This read only property gets the source ControlType of current
        /// DomainObject, if the source Control type of the current DomainObject
        /// is significant, for e.g; some lighting devices and control device have
        /// different DomainObject types inspite of having the same source ControlType
        /// 
        /// Note: This is overridden by the derived classes
        /// </summary>
        public override ControlType ControlType
        {
            get
            {
                // Derived from the model info using the object type, so two domain types with the
                // same model can report different control types.
                return ModelInfo.GetControlTypeForDevice(this.ObjectType);
            }
        }
        #endregion SourceControlType

        #region AssignmentMethods
        /// <summary>
        /// This read only property gets the list of Available Parameters for this
        /// control type and assignment command group that are previously available
        /// in the design
        /// </summary>
        /// <param name="assignmentCommandGroup">AssignmentCommandGroup: Assignment Group for Parameter</param>
        /// <returns> ReadOnlyCollection of ParameterValueDisplayObject</returns>
        public override ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(
            AssignmentCommandGroup assignmentCommandGroup)
        {
            // Default parameters are looked up only for the contact-closure and binary
            // remote-device control types listed below.
            List<ParameterValueDisplayObject> parameterDisplayList = new List<ParameterValueDisplayObject>();
            if ((ControlType == ControlType.ContactClosureNo) ||
                (ControlType == ControlType.ContactClosureNc) ||
                (ControlType == ControlType.ContactClosureNormallyOpen) ||
                (ControlType == ControlType.ContactClosureNormallyClosed) ||
                (ControlType == ControlType.ContactClosureMomentaryPositive) ||
                (ControlType == ControlType.Binary1Or2RemoteDevice) ||
                (ControlType == ControlType.Binary3Or4RemoteDevice) ||
                (ControlType == ControlType.Binary5Or6RemoteDevice) ||
                (ControlType == ControlType.Binary7Or8RemoteDevice) ||
                (ControlType == ControlType.Binary9Or10RemoteDevice) ||
                (ControlType == ControlType.Binary11Or12RemoteDevice))
            {
                parameterDisplayList = ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType, assignmentCommandGroup);
            }
            
            return parameterDisplayList.AsReadOnly();
        }
        
        #endregion AssignmentMethods

        #region IAssociationObject
        /// <summary>
        /// This method sets the callback on TLazyLoadAssociation
        /// </summary>
        /// <param name="callbackMethods">AssociationCallbackMethods redefine New delegates</param>
        public void SetAssociationCallback(AssociationCallbackMethods<DomainDeviceBase, PowerSupplyOutput> callbackMethods)
        {
            // Gives the association framework its getter, setter, unassign and lazy-load
            // callbacks. The unassign delegate is chosen when this method is called: it is the
            // output assigned at that moment, or the framework's null delegate if no output is
            // assigned.
            callbackMethods.SetCallbackMethods(
                    GetPowerSupplyOutputAssignedTo,
                    SetPowerSupplyOutputAssignedTo,
                    (LazyLoadedPowerSupplyOutputAssignedTo == null) ? callbackMethods.NullUnassignDelegate : LazyLoadedPowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice,
                    LoadPowerSupplyOutputAssignedTo
                );
        }
        /// <summary>
        /// AssignPowerSupplyOutputAssignedTo
        /// </summary>
        /// <returns></returns>
        private PowerSupplyOutput GetPowerSupplyOutputAssignedTo()
        {
            // Returns the backing field as it stands, without loading anything.
            return LazyLoadedPowerSupplyOutputAssignedTo;
        }

        /// <summary>
        /// SetPowerSupplyOutputAssignedTo. to raise event if existing and new are different
        /// </summary>
        /// <param name="newPowerSupplyOutputAssignedTo"></param>
        private void SetPowerSupplyOutputAssignedTo(PowerSupplyOutput newPowerSupplyOutputAssignedTo)
        {
            // Link rearrangement, the shades update on the old output and the property-change
            // event run only when the value actually changes. Because the old and new values
            // differ, the new output cannot be null inside the old-is-null branch.
            if (LazyLoadedPowerSupplyOutputAssignedTo != newPowerSupplyOutputAssignedTo)
            {
                PowerSupplyOutput oldPowerSupplyOutputAssignedTo = LazyLoadedPowerSupplyOutputAssignedTo;
                LazyLoadedPowerSupplyOutputAssignedTo = newPowerSupplyOutputAssignedTo;
                
                // Link rearrangement happens only on a first assignment, when there was no output
                // before. Replacing one output with another, or clearing it, only updates the
                // shades information on the old output.
                if (oldPowerSupplyOutputAssignedTo == null)
                {
                    DomainDeviceBase ParentDeviceToPowerSupplyOutput = LazyLoadedPowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase;
                    if (ParentDeviceToPowerSupplyOutput.ModelInfo.EnclosureDeviceInfo != null
                            && !ParentDeviceToPowerSupplyOutput.IsDeviceSpecificPluginPowerSupply)
                    {
                        {
                            // For this supply type, the device's communications link node is moved
                            // to the link used by the supply device. If the supply device has no
                            // such link, the node is unassigned.
                            if (ParentDeviceToPowerSupplyOutput.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EliteDevPowerSupply)
                            {
                                if (LinkToCommunicationsMasterDevice != ParentDeviceToPowerSupplyOutput.LinkToCommunicationsMasterDevice)
                                {
                                    if (ParentDeviceToPowerSupplyOutput.LinkToCommunicationsMasterDevice != null)
                                    {
                                        if (LinkToCommunicationsMasterDevice != null)
                                        {
                                            // Link events are suppressed only when there is a
                                            // current link to unassign from. They are always
                                            // switched back on after the node is assigned.
                                            Link.SuppressLinkEvents = true;// Stop raising events while we UnassignLinkNode from one and Assign to Other.
                                            LinkToCommunicationsMasterDevice.UnassignLinkNode(LinkNodeToCommunicationsMasterDevice);
                                        }
                                        ParentDeviceToPowerSupplyOutput.LinkToCommunicationsMasterDevice.AssignLinkNode(LinkNodeToCommunicationsMasterDevice);
                                        Link.SuppressLinkEvents = false;
                                    }
                                    else
                                    {
                                        LinkToCommunicationsMasterDevice.UnassignLinkNode(LinkNodeToCommunicationsMasterDevice);
                                    }
                                }
                            }
                            else if (ParentDeviceToPowerSupplyOutput.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowerPakDevPowerSupply)
                            {
                                // For this supply type, the target link is the one held by the
                                // supply's first power supply link association. If the supply has
                                // no such association, the device's node is unassigned from its
                                // current link.
                                if(ParentDeviceToPowerSupplyOutput.ChildPowerSupplyLinkAssociations.Count > 0 )
                                {
                                    Link LinkOnPowerSupply = ParentDeviceToPowerSupplyOutput.ChildPowerSupplyLinkAssociations[0].LinkAssignedTo;
                                    if (LinkOnPowerSupply != LinkToCommunicationsMasterDevice)
                                    {
                                        if (LinkToCommunicationsMasterDevice != null)
                                        {
                                            Link.SuppressLinkEvents = true;// Stop raising events while we UnassignLinkNode from one and Assign to Other.
                                            LinkToCommunicationsMasterDevice.UnassignLinkNode(LinkNodeToCommunicationsMasterDevice);
                                        }

                                        LinkOnPowerSupply.AssignLinkNode(LinkNodeToCommunicationsMasterDevice);
                                        Link.SuppressLinkEvents = false;
                                    }
                                }
                                else
                                {
                                    if (LinkToCommunicationsMasterDevice != null)
                                    {
                                        LinkToCommunicationsMasterDevice.UnassignLinkNode(LinkNodeToCommunicationsMasterDevice);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    oldPowerSupplyOutputAssignedTo.UpdateShadesInformation(this);
                }

                RaisePropertyChangeAndMarkDirty("PowerSupplyOutputAssignedTo");
            }

            // Runs on every call with a non-null output, even when that output was already
            // assigned, so the supply's data and shades are refreshed anyway.
            if (newPowerSupplyOutputAssignedTo != null)
            {
                newPowerSupplyOutputAssignedTo.RefreshPowerSupplyData(this);
                newPowerSupplyOutputAssignedTo.UpdateShadesInformation(this);
            }
        }

        /// <summary>
        /// LoadPowerSupplyOutputAssignedTo.
        /// </summary>
        /// <param name="newPowerSupplyOutputAssignedTo">PowerSupplyOutput: </param>
        private void LoadPowerSupplyOutputAssignedTo(PowerSupplyOutput newPowerSupplyOutputAssignedTo)
        {
            // Stores the value only, with no link changes, events or dirty marking. This is the
            // path used when the association is loaded rather than edited.
            if (LazyLoadedPowerSupplyOutputAssignedTo != newPowerSupplyOutputAssignedTo)
            {
                LazyLoadedPowerSupplyOutputAssignedTo = newPowerSupplyOutputAssignedTo;
            }
        }
        #endregion IAssociationObject

        #region Power supply related Commands

        /// <summary>
        /// Runs the assignment as a command and returns the last power supply link association on
        /// the returned device. This assumes the command adds the new association at the end of the
        /// collection.
        /// </summary>
        public PowerSupplyLinkAssociation AddNewPowerSupplyLinkAssociation(Link link)
        {
            DomainDeviceBase device = (DomainDeviceBase)new AssignPowerSupplyDeviceAndReArrange(this, link).Execute();
            return device.ChildPowerSupplyLinkAssociations[device.ChildPowerSupplyLinkAssociations.Count - 1];
        }

        #endregion Power supply related Commands

        #region AvailableOption
        /// <summary>
        /// The internal overloads add the option directly and then call the OnAvailableOptionAdd
        /// hook. Overloads that take an index insert the option at that position instead of
        /// appending it.
        /// </summary>
        internal AvailableOption AddNewChildInternalAvailableOption(ModelInfo availableOptionalInfo)
        {
            AvailableOption availableOption = ChildAvailableOptions.AddNewAvailableOption(availableOptionalInfo);
            OnAvailableOptionAdd(availableOption);
            return availableOption;
        }

        internal AvailableOption AddNewChildInternalAvailableOption(string childName, ModelInfo availableOptionalInfo)
        {
            AvailableOption availableOption = ChildAvailableOptions.AddNewAvailableOption(childName, availableOptionalInfo);
            OnAvailableOptionAdd(availableOption);
            return availableOption;
        }

        internal AvailableOption AddNewChildInternalAvailableOption(int index, ModelInfo availableOptionalInfo)
        {
            AvailableOption availableOption = ChildAvailableOptions.InsertNewAvailableOption(index, availableOptionalInfo);
            OnAvailableOptionAdd(availableOption);
            return availableOption;
        }

        internal AvailableOption AddNewChildInternalAvailableOption(int index, string childName, ModelInfo availableOptionalInfo)
        {
            AvailableOption availableOption = ChildAvailableOptions.InsertNewAvailableOption(index, childName, availableOptionalInfo);
            OnAvailableOptionAdd(availableOption);
            return availableOption;

        }

        /// <summary>
        /// Empty in this class. It is a hook that derived devices override to react when an option
        /// is added.
        /// </summary>
        internal virtual void OnAvailableOptionAdd(AvailableOption availableOption)
        {
        }

        internal virtual void OnAvailableOptionDelete(AvailableOption availableOption)
        {
        }

        /// <summary>
        /// MoveAvailableOption
        /// </summary>
        /// <param name="index">int</param>
        /// <param name="child">AvailableOption</param>
        public void MoveAvailableOption(int index, AvailableOption child)
        {
            ICommand command = new MoveChildCommand(this, child, index);
            command.Execute();
        }

        public AvailableOption AddNewAvailableOption(ModelInfo availableOptionalModelInfo)
        {
            // Public adds go through AddNewAvailableOptionCommand. Overloads without an index
            // return the last child, which assumes the command appends the new option.
            DomainDeviceBase device = (DomainDeviceBase)(new AddNewAvailableOptionCommand(this, availableOptionalModelInfo)).Execute();
            return device.ChildAvailableOptions[device.ChildAvailableOptions.Count - 1];
        }

        public AvailableOption AddNewAvailableOption(string name, ModelInfo availableOptionalModelInfo)
        {
            DomainDeviceBase device = (DomainDeviceBase)new AddNewAvailableOptionCommand(this, name, availableOptionalModelInfo).Execute();
            return device.ChildAvailableOptions[device.ChildAvailableOptions.Count - 1];
        }

        public AvailableOption AddNewAvailableOption(int index, ModelInfo availableOptionalModelInfo)
        {
            // Overloads with an index return the child at that index, where the command inserted
            // it.
            return ((DomainDeviceBase)new AddNewAvailableOptionCommand(this, index, availableOptionalModelInfo).Execute()).ChildAvailableOptions[index];
        }

        public AvailableOption AddNewAvailableOption(int index, string name, ModelInfo availableOptionalModelInfo)
        {
            return ((DomainDeviceBase)new AddNewAvailableOptionCommand(this, index, name, availableOptionalModelInfo).Execute()).ChildAvailableOptions[index];
        }
        #endregion AvailableOption

        #region SwitchLegController
        /// <summary>
        /// Adds a new switch leg controller(HVAC unit)
        /// </summary>
        /// <returns>New SwitchLegController</returns>
        public SwitchLegController AddNewHVACSwitchLegController()
        {
            return AddNewSwitchLegControllerInternal(ObjectType.HVACSwitchLegController);
        }

        /// <summary>
        /// Adds a new switch leg controller
        /// </summary>
        /// <returns>New SwitchLegController</returns>
        public SwitchLegController AddNewSwitchLegController()
        {
            return AddNewSwitchLegControllerInternal(ObjectType.SwitchLegController);
        }

        /// <summary>
        /// Shared by the HVAC and plain switch leg controller adds. It accesses
        /// ModelInfo.EnclosureDeviceInfo directly, so it expects an enclosure model, and it throws
        /// NotSupportedException with a localized message for other interface types.
        /// </summary>
        private SwitchLegController AddNewSwitchLegControllerInternal(ObjectType switchLegControllerType)
        {
            // Adding a switch leg controller should be allowed only for bacnet and hvac gateway device types
            if(ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.HVACInterface
                && !ModelInfo.IsFakeBacNetHvacController()
                && ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.BACnetInterface)
            {
                throw new NotSupportedException(stringManager.GetExceptionString(18937));
            }
            // Adds the child through a command and returns the last switch leg controller, which
            // assumes the new one is added at the end.
            return ((EnclosureDevice)new AddNewChildCommand(this, switchLegControllerType).Execute()).ChildSwitchLegControllers[ChildSwitchLegControllers.Count - 1];
        }
        #endregion SwitchLegController

        /// <summary>
        /// The public entry point wraps the change in a command, which performs the work through
        /// UpdateBallastInterfaceForDeviceInternal.
        /// </summary>
        public void UpdateBallastInterfaceForDevice(Zone zone, ModelInfo interfaceModelInfo)
        {
            var command = new UpdateBallastInterfaceForDeviceCommand(this, zone, interfaceModelInfo);
            command.Execute();
        }

        /// <summary>
        /// Sets the zone's ballast interface. When the zone's load is split across several switch
        /// legs, it also trims any legs that are no longer needed and spreads the zone's fixtures
        /// across the remaining legs.
        /// </summary>
        internal void UpdateBallastInterfaceForDeviceInternal(Zone zone, ModelInfo interfaceModelInfo)
        {
            // Starts at 0 and receives a real value only in the split case, which is the only
            // place it is used.
            double? maxPowerOfBallastInterface = 0;
            double? maxDriversLimit = null;
            double loadBoost = zone.LoadType.GetLoadBoost();
            uint availableFixture = zone.TotalFixtureQuantity;

            var ballastinfo = zone.GetAssignedSwitchLegs().SelectMany(swl => swl.BallastInfo).Distinct();
            // True when the legs use more than one distinct ballast and at least one of those
            // ballasts has a driver limit. Such zones are never treated as split.
            var multipleDrivers = ballastinfo.Count() > 1 && ballastinfo.Any(driver => driver.BallastInfo.HasDriverLimit);

            // A split requires all of the following: more than one leg, a single wattage shared by
            // every leg, a known load type, an interface model, exactly one voltage, no mix of
            // driver-limited ballasts, and a commercial fluorescent interface.
            bool isSplitAcrossInterfaces = zone.GetAssignedSwitchLegs().Count() > 1 &&
             zone.GetAssignedSwitchLegs().SelectMany(swl => swl.Wattage).Distinct().Count() == 1 &&
            zone.LoadType != LoadType.Unknown &&
            interfaceModelInfo != null &&
            zone.Voltage.Count == 1 &&
            !multipleDrivers &&
            (interfaceModelInfo.EnclosureDeviceInfo.InterfaceTypeForEnclosure == InterfaceType.CommercialFluorescent);

            if (isSplitAcrossInterfaces)
            {
                maxPowerOfBallastInterface = interfaceModelInfo.GetMaximumPower(zone.Voltage[0], PowerUnitType.Load);
                // The driver limit is taken from the first distinct ballast. It stays null when
                // the legs carry no ballast info.
                maxDriversLimit = ballastinfo.Any() ? interfaceModelInfo.GetMaximumDrivers(zone.Voltage[0], ballastinfo.First()) : null;

                int suffecientInterfacesNeeded = BallastInterfaceDataManager.Instance.CalculateNumberOfJunctionBoxBallastInterfacesRequired(
                                                                        zone.TotalWattage, 
                                                                        zone.TotalFixtureQuantity,
                                                                        maxPowerOfBallastInterface,
                                                                        maxDriversLimit);
                // If Ballast is changed to affect the number of ballast interface, deleting excess of it.
                for (int index = zone.GetAssignedSwitchLegs().Count() - 1; index >= suffecientInterfacesNeeded; index--)
                {
                    zone.GetAssignedSwitchLegs().ElementAt(index).Delete();
                }
            }
            // Applied whether or not the zone is split.
            zone.SetBallastInterface(interfaceModelInfo);

            //changing the Number of Fixtures Property on Fixture loads of SwitchLegs.
            if (isSplitAcrossInterfaces)
            {
                uint fixturesToStay = availableFixture;
                // Fixtures per interface is the maximum power divided by the product of leg
                // wattage and load boost, truncated to a whole number. For example, 1000 / (50 ×
                // 1.0) gives 20. A wattage of 0 avoids the division and lets a single interface
                // hold all the fixtures.
                uint fixturesInOneInterface = zone.GetAssignedSwitchLegs().FirstOrDefault().Wattage.FirstOrDefault() == 0 ? availableFixture :
                    Convert.ToUInt32(Math.Truncate(maxPowerOfBallastInterface.Value / ((zone.GetAssignedSwitchLegs().FirstOrDefault().Wattage.FirstOrDefault()) * loadBoost)));
                // A positive driver limit caps the per-interface count. For example, a driver
                // limit of 16 lowers 20 to 16.
                if (maxDriversLimit.HasValue && maxDriversLimit > 0)
                {
                    fixturesInOneInterface = (uint)Math.Min(fixturesInOneInterface, maxDriversLimit.Value);
                }
                // Legs are filled in order, each taking a full share while enough fixtures remain.
                // For example, 45 fixtures at 20 per interface give 20, then 20, then 5.
                foreach (SwitchLeg SLegsInZone in zone.GetAssignedSwitchLegs())
                {
                    if (fixturesToStay < fixturesInOneInterface)
                    {
                        SLegsInZone.ChildFixtureAssignments[0].SetProperty("NumberOfFixtures", fixturesToStay);
                    }
                    else
                    {
                        SLegsInZone.ChildFixtureAssignments[0].SetProperty("NumberOfFixtures", fixturesInOneInterface);
                        fixturesToStay = fixturesToStay - fixturesInOneInterface;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the load-interface change for the given output number in a command and runs it
        /// immediately.
        /// </summary>
        public void UpdateLoadInterfaceForDevice(uint outputNumber, ModelInfo newModelInfo, ModelInfo loadInterface, int loadInterfaceQty)
        {
            var command = new UpdateLoadInterfaceForDeviceCommand(outputNumber, this, newModelInfo, loadInterface, loadInterfaceQty);
            command.Execute();
        }
    }
}
